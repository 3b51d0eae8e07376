/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    public partial class ClearRealEarMeasurementView : UserControl
    {
        public ClearRealEarMeasurementView()
        {
            InitializeComponent();
        }
    }
}
