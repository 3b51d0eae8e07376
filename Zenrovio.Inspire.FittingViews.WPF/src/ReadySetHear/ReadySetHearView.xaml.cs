/*
 * Code-behind for the ReadySetHear view; its constructor only loads the XAML-defined components.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.ReadySetHear
{
    public partial class ReadySetHearView
    {
        public ReadySetHearView()
        {
            InitializeComponent();
        }
    }
}
