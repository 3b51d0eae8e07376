/*
 * Computes the corner points of the polygon that ClippedPanel uses as its region. An UpperLeft or
 * UpperRight style yields five points with the chosen corner replaced by two points clipSize away
 * from it; None yields the plain four corners. Any other ClipStyle value leaves Points null.
 */
using System.Drawing;

namespace Zenrovio.Shared.Controls.Widgets
{
    public class ClippedRectangle
    {
        private Point[] points;

        public ClippedRectangle(Rectangle rect, ClipStyle clip, int clipSize)
        {
            switch (clip)
            {
                case ClipStyle.UpperLeft:
                    // For rect (0, 0, 100, 50) and clipSize 10, the points are (0,10), (0,50),
                    // (100,50), (100,0), (10,0); closing the polygon from (10,0) back to (0,10)
                    // forms the diagonal cut.
                    points = new Point[]
                    {
                        new Point(rect.Left, rect.Top + clipSize),
                        new Point(rect.Left, rect.Bottom),
                        new Point(rect.Right, rect.Bottom),
                        new Point(rect.Right, rect.Top),
                        new Point(rect.Left + clipSize, rect.Top)
                    };
                    break;
                case ClipStyle.UpperRight:
                    // For the same rect, the points are (0,0), (0,50), (100,50), (100,10), (90,0),
                    // so the cut runs from (100,10) to (90,0).
                    points = new Point[]
                    {
                        new Point(rect.Left, rect.Top),
                        new Point(rect.Left, rect.Bottom),
                        new Point(rect.Right, rect.Bottom),
                        new Point(rect.Right, rect.Top + clipSize),
                        new Point(rect.Right - clipSize, rect.Top)
                    };
                    break;
                case ClipStyle.None:
                    points = new Point[]
                    {
                        new Point(rect.Left, rect.Top),
                        new Point(rect.Left, rect.Bottom),
                        new Point(rect.Right, rect.Bottom),
                        new Point(rect.Right, rect.Top),
                    };
                    break;
            }
        }

        public Point[] Points
        {
            get { return this.points; }
        }
    }
}
