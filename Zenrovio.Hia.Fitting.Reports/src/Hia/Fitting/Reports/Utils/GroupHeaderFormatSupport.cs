/*
 * Stacks the visible rows of controls in an ActiveReports group header and resizes the header to
 * fit. Each row groups controls and sets their Visible flag when built. The adapter holds the
 * header, a start offset and the rows. SizeToFit places each visible row below the previous one,
 * then sets the header height to the total when CanShrink or CanGrow allows it.
 */
using System;

namespace Zenrovio.Hia.Fitting.Reports.Utils
{
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.Document;
    using System.Drawing;

    internal class GroupHeaderFormatRow
    {
        private readonly bool visible;
        private readonly ARControl[] controls;

        private GroupHeaderFormatRow()
        {
        }

        /// <summary>
        /// Visibility is applied to the controls here, once; later changes to a control's Visible
        /// do not change this row's Visible, which SizeToFit reads.
        /// </summary>
        public GroupHeaderFormatRow(Boolean visible, params ARControl[] controls)
        {
            this.visible = visible;
            this.controls = controls;
            foreach (ARControl c in controls)
            {
                c.Visible = visible;
            }
        }

        public ARControl[] Controls
        {
            get { return controls; }
        }

        public Boolean Visible
        {
            get { return visible; }
        }

        /// <summary>
        /// Only the Y of location is used; every control keeps its own X, so the row moves
        /// vertically as a block.
        /// </summary>
        public void SetLocation(PointF location)
        {
            foreach (ARControl c in controls)
            {
                c.Location = new PointF(c.Location.X, location.Y);
            }
        }

        /// <summary>
        /// Returns the location of the leftmost control, keeping the first one on a tie, or
        /// PointF.Empty when there are no controls.
        /// </summary>
        public PointF Location
        {
            get
            {
                if (controls == null || controls.Length == 0)
                {
                    return PointF.Empty;
                }

                ARControl control = null;

                foreach (ARControl c in controls)
                {
                    if (control == null)
                    {
                        control = c;
                    }
                    else
                    {
                        if (control.Location.X > c.Location.X)
                        {
                            control = c;
                        }
                    }
                }

                return control.Location;
            }
        }

        public RectangleF Bounds
        {
            get
            {
                if (controls == null)
                {
                    return new RectangleF();
                }

                RectangleF bounds = RectangleF.Empty;

                foreach (ARControl c in controls)
                {
                    bounds = Union(bounds, c.Bounds);
                }

                return bounds;
            }
        }

        private static RectangleF Union(RectangleF a, RectangleF b)
        {
            float x = Math.Min(a.X, b.X);
            float w = a.Width + b.Width;
            float y = Math.Min(a.Y, b.Y);
            float h = Math.Max(a.Height, b.Height);

            return new RectangleF(x, y, w, h);
        }
    }

    internal class GroupHeaderFormatAdapter
    {
        private GroupHeader header;
        private readonly GroupHeaderFormatRow[] rows;
        private PointF offset;

        private GroupHeaderFormatAdapter()
        {
        }

        public GroupHeaderFormatAdapter(GroupHeader header, params GroupHeaderFormatRow[] rows)
            : this(header, PointF.Empty, rows)
        {
        }

        public GroupHeaderFormatAdapter(GroupHeader header, PointF offset, params GroupHeaderFormatRow[] rows)
        {
            this.header = header;
            this.offset = offset;
            this.rows = rows;
        }

        public PointF Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        /// <summary>
        /// Rows are placed from offset.Y downward in array order; hidden rows take no space and are
        /// not moved.
        /// </summary>
        public void SizeToFit()
        {
            PointF pt = offset;
            float y = offset.Y;
            foreach (GroupHeaderFormatRow r in rows)
            {
                if (r.Visible)
                {
                    pt = new PointF(pt.X, y);
                    r.SetLocation(pt);
                    // Bounds keeps the largest control height, so each row advances y by its
                    // tallest control.
                    y += r.Bounds.Height;
                }
            }

            // Example: offset.Y 0.1 and two visible rows of height 0.2 and 0.3 give y 0.6; a
            // header of height 1.0 becomes 0.6 only if CanShrink is set.
            if ((header.Height > y && header.CanShrink) ||
                (header.Height < y && header.CanGrow))
            {
                header.Height = y;
            }
        }
    }
}
