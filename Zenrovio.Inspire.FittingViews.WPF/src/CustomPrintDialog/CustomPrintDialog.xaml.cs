/*
 * Code-behind whose constructor only builds the XAML-defined content through InitializeComponent.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog
{

    public partial class CustomPrintDialog
    {

        public CustomPrintDialog()
        {
            this.InitializeComponent();
        }
    }
}
