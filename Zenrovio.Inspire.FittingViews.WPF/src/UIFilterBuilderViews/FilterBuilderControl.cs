using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.UIFilterBuilderViews
{
    /// <summary>
    /// The hearing-aid test's filter builder: presents its filter-builder view model as its content.
    /// </summary>
    public class FilterBuilderControl : ContentControl
    {
        public static readonly DependencyProperty FilterBuilderViewModelProperty = DependencyProperty.Register(
            "FilterBuilderViewModel", typeof(object), typeof(FilterBuilderControl),
            new FrameworkPropertyMetadata(null, (d, e) => ((ContentControl)d).Content = e.NewValue));

        public object FilterBuilderViewModel
        {
            get { return GetValue(FilterBuilderViewModelProperty); }
            set { SetValue(FilterBuilderViewModelProperty, value); }
        }
    }
}
