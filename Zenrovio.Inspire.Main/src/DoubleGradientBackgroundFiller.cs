// The double gradient background of Zenrovio.Inspire.Main's WinForms panels (CommonDrawingFunctions, the receiver update dialog and info
// panel).
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Fills a path with two vertical gradients over the given bounds: the edge colour at the top and bottom edges,
    /// the centre colour along the middle.
    /// </summary>
    public class DoubleGradientBackgroundFiller
    {
        private readonly Rectangle _bounds;
        private readonly Color _edgeColor;
        private readonly Color _centerColor;

        public DoubleGradientBackgroundFiller(Rectangle bounds, Color edgeColor, Color centerColor)
        {
            _bounds = bounds;
            _edgeColor = edgeColor;
            _centerColor = centerColor;
        }

        public void PaintBackground(PaintEventArgs e, GraphicsPath backgroundPath)
        {
            if (_bounds.Width <= 0 || _bounds.Height <= 0)
            {
                return;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(_bounds, _edgeColor, _edgeColor, LinearGradientMode.Vertical))
            {
                ColorBlend blend = new ColorBlend(3);
                blend.Colors = new[] { _edgeColor, _centerColor, _edgeColor };
                blend.Positions = new[] { 0f, 0.5f, 1f };
                brush.InterpolationColors = blend;
                e.Graphics.FillPath(brush, backgroundPath);
            }
        }
    }
}
