/*
 * Code-behind for a capture display menu. Clicking a color rectangle opens a Windows Forms color
 * picker that starts on the capture's curve color. The chosen color is written back only when the
 * dialog returns OK.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    public partial class CaptureDisplayMenu : UserControl
    {
        public CaptureDisplayMenu()
        {
            InitializeComponent();
        }

        private void OnColorRectangleButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is expected to be the capture whose curve color is
            // being edited.
            var composite = (sender as FrameworkElement).DataContext as RealTimeCaptureCompositeData;
            var colorDialog = new System.Windows.Forms.ColorDialog
            {
                Color = composite.CurveColor
            };

            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                composite.CurveColor = colorDialog.Color;
            }
        }
    }
}
