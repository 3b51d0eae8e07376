/*
 * Code-behind for the input levels bar chart panel user control; the constructor only builds the
 * components declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Interaction logic for InputLevelsBarChartPanel
    /// </summary>
    public partial class InputLevelsBarChartPanel : UserControl
    {
        public InputLevelsBarChartPanel()
        {
            InitializeComponent();
        }
    }
}
