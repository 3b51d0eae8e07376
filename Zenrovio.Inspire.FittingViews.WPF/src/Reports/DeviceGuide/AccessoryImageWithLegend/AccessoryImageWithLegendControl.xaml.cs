/*
 * Code-behind for the accessory image and legend control; the constructor only loads its XAML
 * content.
 */
using System.Windows.Controls;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend
{
    public partial class AccessoryImageWithLegendControl
    {
        public AccessoryImageWithLegendControl()
        {
            InitializeComponent();
        }
    }
}
