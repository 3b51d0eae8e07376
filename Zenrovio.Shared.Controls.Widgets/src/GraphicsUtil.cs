using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// Helpers for drawing rounded outlines around groups of child controls.
    /// </summary>
    public static class GraphicsUtil
    {
        /// <summary>
        /// Returns the rectangle on which a border of the given width is drawn around the
        /// controls, in their parent's coordinates. The union of the controls' bounds is grown by
        /// the padding, which is the outer edge, and then brought in by the border width so the
        /// whole pen stays inside that edge. With no controls the union is an empty rectangle at
        /// the origin.
        /// </summary>
        public static Rectangle GetOutliningRectangle(int borderWidth, Padding padding, params Control[] controls)
        {
            Rectangle union = Rectangle.Empty;
            for (int i = 0; i < controls.Length; i++)
            {
                union = (i == 0) ? controls[i].Bounds : Rectangle.Union(union, controls[i].Bounds);
            }

            return Rectangle.FromLTRB(
                union.Left - padding.Left + borderWidth,
                union.Top - padding.Top + borderWidth,
                union.Right + padding.Right - borderWidth,
                union.Bottom + padding.Bottom - borderWidth);
        }

        /// <summary>
        /// Returns a rectangle path whose corners on the given sides are rounded with the given
        /// radius: Top rounds both top corners, Top | Left only the top left one, and Top | Bottom
        /// or all four sides round every corner (see OptionGrid.GetArcGraphicsPath).
        /// </summary>
        public static GraphicsPath GetRoundedRectangleGraphicsPath(Rectangle rectangle, AnchorStyles roundedSides, int radius)
        {
            return OptionGrid.GetArcGraphicsPath(rectangle, roundedSides, radius);
        }
    }
}
