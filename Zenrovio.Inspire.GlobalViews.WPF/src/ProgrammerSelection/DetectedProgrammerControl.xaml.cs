/*
 * Code-behind for the tile of one detected programmer: a left-button release toggles the bound
 * view model's selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    /// <summary>
    /// Interaction logic for DetectedProgrammerControl.xaml
    /// </summary>
    public partial class DetectedProgrammerControl : System.Windows.Controls.UserControl
    {
        public DetectedProgrammerControl()
        {
            InitializeComponent();
        }


        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is DetectedProgrammerViewModel)
            {
                var viewModel = (DetectedProgrammerViewModel)this.DataContext;

                // An available programmer flips between selected and unselected; an unavailable
                // one is forced to unselected. A DataContext of any other type is ignored.
                if (viewModel.AvailableForUse)
                    viewModel.IsSelected = !viewModel.IsSelected;
                else
                    viewModel.IsSelected = false;
            }
        }


    }
}
