/*
 * User control whose mouse-down handler clears the verify comfort selections held by its view
 * model.
 */
using System.Windows.Input;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public partial class VerifyComfortFittingGraph : UserControl
    {
        public VerifyComfortFittingGraph()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any other DataContext, null included, leaves the selections as they are.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if(DataContext is FittingGraphViewModel)
            {
                ((FittingGraphViewModel)DataContext).VerifyComfort.ClearAllSelectedIndices();
            }
            
        }
    }
}
