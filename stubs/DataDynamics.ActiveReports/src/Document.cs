// Stand-in for the commercial ActiveReports reporting library, which no registry serves: the document a report run
// lays out, its pages and their margins.
using System.Collections.Generic;
using System.Drawing;

namespace DataDynamics.ActiveReports.Document
{
    public enum PageOrientation { Default, Portrait, Landscape }

    public class Margins
    {
        public Margins() : this(1f, 1f, 1f, 1f) { }

        public Margins(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
    }

    public class Page
    {
        private static readonly Bitmap measureSurface = new Bitmap(1, 1);

        public Font Font { get; set; } = new Font("Arial", 10f);

        /// <summary>Height in inches taken by the sections formatted on this page.</summary>
        public float Height { get; internal set; }

        /// <summary>Size of the text in the page's font, in inches.</summary>
        public SizeF MeasureText(string text)
        {
            lock (measureSurface)
            {
                using (Graphics graphics = Graphics.FromImage(measureSurface))
                {
                    graphics.PageUnit = GraphicsUnit.Inch;
                    return graphics.MeasureString(text ?? string.Empty, Font, PointF.Empty, StringFormat.GenericTypographic);
                }
            }
        }
    }

    public class PagesCollection : List<Page>
    {
    }

    public class Document
    {
        public PagesCollection Pages { get; } = new PagesCollection();
    }
}
