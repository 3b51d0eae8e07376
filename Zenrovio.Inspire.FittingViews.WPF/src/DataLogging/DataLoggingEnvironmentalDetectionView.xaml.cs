/*
 * Code-behind for the environmental detection view: it loads its XAML layout and is exported to
 * MEF under its own type.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging {
    [Export(typeof (DataLoggingEnvironmentalDetectionView))]
    public partial class DataLoggingEnvironmentalDetectionView : UserControl {

        public DataLoggingEnvironmentalDetectionView() {
            InitializeComponent();
        }
    }
}
