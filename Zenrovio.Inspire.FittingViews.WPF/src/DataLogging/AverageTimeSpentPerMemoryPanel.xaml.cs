/*
 * Code-behind for the average-time-per-memory panel; it only loads the layout defined in XAML.
 */
#region

using System.Windows.Controls;

#endregion

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging {
    public partial class AverageTimeSpentPerMemoryPanel : UserControl {
        #region Constructors

        public AverageTimeSpentPerMemoryPanel() {
            InitializeComponent();
        }

        #endregion
    }
}
