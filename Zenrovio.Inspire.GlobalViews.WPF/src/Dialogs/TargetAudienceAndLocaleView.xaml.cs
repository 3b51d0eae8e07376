using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    /// <summary>
    /// Represents the view to select the Target Audience and Locale
    /// </summary>
    public partial class TargetAudienceAndLocaleView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of <see cref="TargetAudienceAndLocaleView"/> class.
        /// </summary>
        public TargetAudienceAndLocaleView()
        {
            // Must run before the handler below, since the handler addresses layoutRoot, which
            // only exists once the XAML has been loaded.
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                // The cast throws if DataContext is set to any other type, so this view
                // only works with this view model. A cleared DataContext is skipped.
                TargetAudienceAndLocaleViewModel viewModel = (TargetAudienceAndLocaleViewModel)DataContext;
                if (viewModel == null)
                {
                    return;
                }
                // The visual state is applied only when the DataContext changes; later State
                // changes are not pushed to the element state from here.
                VisualStateManager.GoToElementState(layoutRoot, viewModel.State, false);
            };
        }
    }
}
