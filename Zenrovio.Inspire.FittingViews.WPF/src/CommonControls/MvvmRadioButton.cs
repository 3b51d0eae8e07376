using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace Zenrovio.Inspire.FittingViews.WPF.CommonControls
{
    public class MvvmRadioButton : System.Windows.Controls.RadioButton
    {
        /// <summary>
        /// Left empty so a click never flips IsChecked locally; the checked state comes only from
        /// the bound view model.
        /// </summary>
        protected override void OnToggle()
        {
            // override default RadioButton toggle behavior...the IsChecked
            // property is data-bound via a marker-interface so that it properly
            // supports MVVM development
        }


        /// <summary>
        /// Does not call the base, so no Checked event is raised.
        /// </summary>
        protected override void OnChecked(RoutedEventArgs e)
        {
            // override RadioButton.OnChecked to not fire the event
        }
    }
}
