/*
 * Code-behind for the memory section control. Its constructor only calls InitializeComponent to
 * build the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for MemorySectionControl.xaml
    /// </summary>
    public partial class MemorySectionControl : UserControl
    {
        public MemorySectionControl()
        {
            InitializeComponent();
        }
    }
}
