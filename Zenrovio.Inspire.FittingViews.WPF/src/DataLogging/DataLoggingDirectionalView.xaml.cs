/*
 * Code-behind for the directional data logging view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging {
    public partial class DataLoggingDirectionalView : UserControl {
        public DataLoggingDirectionalView() {
            InitializeComponent();
        }
    }
}
