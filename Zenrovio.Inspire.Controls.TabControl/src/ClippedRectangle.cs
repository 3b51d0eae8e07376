using System.Drawing;

namespace Zenrovio.Inspire.Controls.TabControl
{
	/// <summary>
	/// Corner points of a rectangle, with the upper-left corner cut off for Chamfer, listed in
	/// order for use as a polygon.
	/// </summary>
	internal class ClippedRectangle
	{
		private Point[] points;

		public ClippedRectangle(Rectangle rect, ClipStyle clip, int clipSize)
		{
			switch (clip)
			{
				case ClipStyle.Chamfer:
					points = new Point[]
					{
						new Point(rect.Left, rect.Top + clipSize),
						new Point(rect.Left, rect.Bottom),
						new Point(rect.Right, rect.Bottom),
						new Point(rect.Right, rect.Top),
						new Point(rect.Left + clipSize, rect.Top)
					};
					break;
				// Arc outlines are built by TabControl.GetArcGraphicsPath; Arc leaves the array null.
				case ClipStyle.None:
					points = new Point[]
					{
						new Point(rect.Left, rect.Top),
						new Point(rect.Left, rect.Bottom),
						new Point(rect.Right, rect.Bottom),
						new Point(rect.Right, rect.Top)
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
