// The code-behind of the DSL options view (Zenrovio.Inspire.Main's DSL options director and AutoPath wizard).
namespace Zenrovio.Inspire.FittingViews.WPF.DSLIOOptions
{
    using System.Windows.Controls;

    public partial class DSLIOOptionsView : UserControl
    {
        public DSLIOOptionsView()
        {
            InitializeComponent();
        }
    }
}
