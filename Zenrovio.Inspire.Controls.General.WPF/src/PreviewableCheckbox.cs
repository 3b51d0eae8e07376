using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// A checkbox that also carries whether its state is being previewed (IsPreviewed), kept apart
    /// from IsChecked.
    /// </summary>
    public class PreviewableCheckbox : CheckBox
    {
        public static readonly DependencyProperty IsPreviewedProperty =
            DependencyProperty.Register("IsPreviewed", typeof(bool), typeof(PreviewableCheckbox), new FrameworkPropertyMetadata(false));

        public bool IsPreviewed
        {
            get { return (bool)GetValue(IsPreviewedProperty); }
            set { SetValue(IsPreviewedProperty, value); }
        }
    }
}
