/*
 * User control for the side buttons. The parameterless constructor leaves the data context to be
 * inherited or set later, while the other binds it to the given fitting view model.
 */
namespace Zenrovio.Inspire.Main.CommonControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using Zenrovio.Inspire.FittingViews.WPF;



    /// <summary>
    /// Interaction logic for BasicSideButtons.xaml
    /// </summary>
    public partial class BasicSideButtons : UserControl
    {
        public BasicSideButtons()
        {
            InitializeComponent();
        }

        public BasicSideButtons(FittingViewModel viewModel)
        {
            InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
