// The program's grid layout manager for Windows Forms panels (used by Zenrovio.Inspire.Main).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.LayoutMgr
{
    /// <summary>
    /// Places the controls of a <see cref="LayoutControl"/>.
    /// </summary>
    public abstract class LayoutManager
    {
        public abstract Size MinimumLayoutSize { get; }

        internal LayoutControl Owner { get; set; }

        /// <summary>The control whose children this manager places.</summary>
        public LayoutControl Control
        {
            get { return Owner; }
        }

        internal abstract void ControlAdded(Control control);

        internal abstract void ControlRemoved(Control control);

        public abstract void Layout(Control container);
    }

    /// <summary>
    /// A grid of rows and columns. Controls take the next free cell in row order as they are added (GoTo moves that
    /// cursor); each sits in its cell by its cell style. Row heights and column widths follow the layout style of
    /// their dimension and any resize mode set for a single row or column.
    /// </summary>
    public class GridLayout : LayoutManager
    {
        public enum LayoutStyle
        {
            Fixed, Explicit, IndividualCell, NaturalSize, AutoSize, Dynamic, Variable, Min, Minimum, MinMax,
            AutoFitToChildrenWidth, AutoFitToChildrenHeight, Fill, FillAvailable, Proportional, EqualSize, EvenSpacing,
            LastCellFills, FirstCellFills
        }

        public enum HAlign { Left, LeftJustified, Near, Leading, Center, Right, RightJustified, Trailing }

        public enum VAlign { Top, Near, Center, Middle, Bottom, Fill }

        public enum ResizeMode
        {
            Auto, Preferred, PreferredSize, Free, Fixed, Exact, MinimumMaximum, PreferredMinimumMaximum, FractionalSpace, Stretch
        }

        public class CellStyle
        {
            public CellStyle(HAlign horizontal, VAlign vertical)
            {
                Horizontal = horizontal;
                Vertical = vertical;
            }

            public HAlign Horizontal { get; set; }
            public VAlign Vertical { get; set; }
        }

        /// <summary>Outer padding and the spacing between cells, in pixels.</summary>
        public class TableStyles
        {
            public int LeftPadding { get; set; }
            public int TopPadding { get; set; }
            public int RightPadding { get; set; }
            public int BottomPadding { get; set; }
            public int HorizontalCellSpacing { get; set; }
            public int VerticalCellSpacing { get; set; }
        }

        private class Placement
        {
            public int Row;
            public int Column;
            public int RowSpan = 1;
            public CellStyle Style;
        }

        private readonly Dictionary<Control, Placement> _placements = new Dictionary<Control, Placement>();
        private readonly Dictionary<int, Tuple<ResizeMode, uint>> _columnModes = new Dictionary<int, Tuple<ResizeMode, uint>>();
        private readonly Dictionary<int, Tuple<ResizeMode, uint>> _rowModes = new Dictionary<int, Tuple<ResizeMode, uint>>();
        private int _nextRow;
        private int _nextColumn;

        public GridLayout(int rows, int columns)
            : this(rows, columns, LayoutStyle.NaturalSize, LayoutStyle.NaturalSize)
        {
        }

        public GridLayout(int rows, int columns, LayoutStyle rowStyle, LayoutStyle columnStyle)
        {
            // Keeping at least one row and column means the size arrays are never empty and the
            // spacing count (n - 1) is never negative.
            Rows = Math.Max(1, rows);
            Columns = Math.Max(1, columns);
            RowStyle = rowStyle;
            ColumnStyle = columnStyle;
        }

        public int Rows { get; private set; }
        public int Columns { get; private set; }
        public LayoutStyle RowStyle { get; set; }
        public LayoutStyle ColumnStyle { get; set; }
        public TableStyles TableStyle { get; } = new TableStyles();
        public CellStyle DefaultCellStyle { get; set; } = new CellStyle(HAlign.Left, VAlign.Top);

        /// <summary>When true, the owning control takes the minimum layout size.</summary>
        public bool AutoSize { get; set; }

        /// <summary>The cell that the next added control takes.</summary>
        public void GoTo(int row, int column)
        {
            _nextRow = row;
            _nextColumn = column;
        }

        public void SetCellStyle(Control control, HAlign horizontal, VAlign vertical)
        {
            Placement placement;
            if (control != null && _placements.TryGetValue(control, out placement))
            {
                placement.Style = new CellStyle(horizontal, vertical);
                Owner?.PerformLayout();
            }
        }

        public void SetRowSpan(Control control, int rows)
        {
            Placement placement;
            if (control != null && _placements.TryGetValue(control, out placement))
            {
                placement.RowSpan = Math.Max(1, rows);
                Owner?.PerformLayout();
            }
        }

        public void SetColumnResizeMode(int column, ResizeMode mode, uint size = 0)
        {
            _columnModes[column] = Tuple.Create(mode, size);
        }

        public void SetRowResizeMode(int row, ResizeMode mode, uint size = 0)
        {
            _rowModes[row] = Tuple.Create(mode, size);
        }

        internal override void ControlAdded(Control control)
        {
            // Adding the same control again keeps its cell and leaves the cursor where it is.
            if (_placements.ContainsKey(control))
            {
                return;
            }
            _placements[control] = new Placement { Row = _nextRow, Column = _nextColumn };
            _nextColumn++;
            if (_nextColumn >= Columns)
            {
                _nextColumn = 0;
                _nextRow++;
            }
            // Rows grows only once there are more controls than cells. In a 2x2 grid the fifth
            // control lands at (2,0) and Rows becomes 3. A control sent past the grid by GoTo gets
            // no row and is skipped in layout.
            if (_nextRow >= Rows && _placements.Count > Rows * Columns)
            {
                Rows = _nextRow + 1;
            }
        }

        internal override void ControlRemoved(Control control)
        {
            // Removal does not move the cursor or shrink Rows, so the freed cell is not reused.
            _placements.Remove(control);
        }

        private static Size Preferred(Control control)
        {
            // Example: a 80x20 control with a 3 px margin on every side asks for 86x26.
            Size preferred = control.AutoSize ? control.GetPreferredSize(Size.Empty) : control.Size;
            return new Size(Math.Max(preferred.Width, control.MinimumSize.Width) + control.Margin.Horizontal,
                Math.Max(preferred.Height, control.MinimumSize.Height) + control.Margin.Vertical);
        }

        private int[] PreferredSizes(bool rows)
        {
            var sizes = new int[rows ? Rows : Columns];
            // Hidden controls do not count toward sizes, but Layout still gives them bounds.
            foreach (var pair in _placements.Where(p => p.Key.Visible))
            {
                int index = rows ? pair.Value.Row : pair.Value.Column;
                if (index >= sizes.Length)
                {
                    continue;
                }
                Size size = Preferred(pair.Key);
                int span = rows ? pair.Value.RowSpan : 1;
                // A spanning control asks only its first row for height / span. For example, 60 px
                // over 3 rows asks 20 px of that row and nothing of the others.
                sizes[index] = Math.Max(sizes[index], (rows ? size.Height : size.Width) / span);
            }
            var modes = rows ? _rowModes : _columnModes;
            for (int i = 0; i < sizes.Length; i++)
            {
                Tuple<ResizeMode, uint> mode;
                if (modes.TryGetValue(i, out mode))
                {
                    switch (mode.Item1)
                    {
                        case ResizeMode.Fixed:
                        case ResizeMode.Exact:
                            // A Fixed or Exact mode with size 0 keeps the content size.
                            sizes[i] = mode.Item2 > 0 ? (int)mode.Item2 : sizes[i];
                            break;
                        case ResizeMode.MinimumMaximum:
                        case ResizeMode.PreferredMinimumMaximum:
                        case ResizeMode.FractionalSpace:
                        case ResizeMode.Stretch:
                            // For these modes the given size acts as a minimum. Auto, Preferred,
                            // PreferredSize and Free leave the content size unchanged.
                            sizes[i] = Math.Max(sizes[i], (int)mode.Item2);
                            break;
                    }
                }
            }
            return sizes;
        }

        public override Size MinimumLayoutSize
        {
            get
            {
                // n cells have n - 1 gaps between them. Three 50 px columns with padding 5 + 5 and
                // spacing 4 need 150 + 10 + 8 = 168 px.
                int[] widths = PreferredSizes(false), heights = PreferredSizes(true);
                return new Size(
                    widths.Sum() + TableStyle.LeftPadding + TableStyle.RightPadding + TableStyle.HorizontalCellSpacing * (Columns - 1),
                    heights.Sum() + TableStyle.TopPadding + TableStyle.BottomPadding + TableStyle.VerticalCellSpacing * (Rows - 1));
            }
        }

        /// <summary>
        /// Shares out <paramref name="available"/> pixels along one dimension: every row or column gets its preferred
        /// size, and the rest goes to the stretching ones (all of them for the fill styles, the last or first for the
        /// "cell fills" styles, those whose resize mode stretches).
        /// </summary>
        private int[] Distribute(bool rows, int available)
        {
            int[] sizes = PreferredSizes(rows);
            LayoutStyle style = rows ? RowStyle : ColumnStyle;
            var modes = rows ? _rowModes : _columnModes;
            int spare = available - sizes.Sum();
            // Without spare room every row or column keeps its preferred size, even when the total
            // overflows the area.
            if (spare <= 0 || sizes.Length == 0)
            {
                return sizes;
            }
            var stretching = new List<int>();
            for (int i = 0; i < sizes.Length; i++)
            {
                Tuple<ResizeMode, uint> mode;
                // A stretching resize mode on any single row or column overrides the layout style.
                // The style only applies when none stretch.
                if (modes.TryGetValue(i, out mode) && (mode.Item1 == ResizeMode.Stretch || mode.Item1 == ResizeMode.FractionalSpace || mode.Item1 == ResizeMode.Free))
                {
                    stretching.Add(i);
                }
            }
            if (stretching.Count == 0)
            {
                switch (style)
                {
                    case LayoutStyle.Fill:
                    case LayoutStyle.FillAvailable:
                    case LayoutStyle.EqualSize:
                    case LayoutStyle.EvenSpacing:
                        stretching.AddRange(Enumerable.Range(0, sizes.Length));
                        break;
                    case LayoutStyle.Proportional:
                        int total = Math.Max(1, sizes.Sum());
                        // Spare room is shared in proportion to preferred size, or equally when
                        // all sizes are 0. For sizes 100 and 300 with 40 spare, the result is 110
                        // and 330. Truncated remainders go unused.
                        int[] result = sizes.Select(s => s + (int)((long)spare * (sizes.Sum() == 0 ? 1 : s) / (sizes.Sum() == 0 ? sizes.Length : total))).ToArray();
                        return result;
                    case LayoutStyle.LastCellFills:
                        stretching.Add(sizes.Length - 1);
                        break;
                    case LayoutStyle.FirstCellFills:
                        stretching.Add(0);
                        break;
                }
            }
            foreach (int i in stretching)
            {
                // Integer division leaves the remainder unassigned. For example, 10 px over 3
                // columns gives 3 each, and 1 px stays empty.
                sizes[i] += spare / stretching.Count;
            }
            return sizes;
        }

        public override void Layout(Control container)
        {
            Rectangle area = container.DisplayRectangle;
            // Padding and gaps are removed first. If the result is negative, spare is negative and
            // sizes stay preferred.
            int innerWidth = area.Width - TableStyle.LeftPadding - TableStyle.RightPadding - TableStyle.HorizontalCellSpacing * (Columns - 1);
            int innerHeight = area.Height - TableStyle.TopPadding - TableStyle.BottomPadding - TableStyle.VerticalCellSpacing * (Rows - 1);
            int[] widths = Distribute(false, innerWidth);
            int[] heights = Distribute(true, innerHeight);
            foreach (var pair in _placements)
            {
                Control control = pair.Key;
                Placement placement = pair.Value;
                if (placement.Row >= heights.Length || placement.Column >= widths.Length)
                {
                    continue;
                }
                int x = area.Left + TableStyle.LeftPadding + widths.Take(placement.Column).Sum() + TableStyle.HorizontalCellSpacing * placement.Column;
                int y = area.Top + TableStyle.TopPadding + heights.Take(placement.Row).Sum() + TableStyle.VerticalCellSpacing * placement.Row;
                int cellWidth = widths[placement.Column];
                // A span is cut off at the last row.
                int lastRow = Math.Min(heights.Length, placement.Row + placement.RowSpan);
                // A span also covers the gaps inside it. Rows of 30 and 40 with spacing 5 give a
                // 75 px cell.
                int cellHeight = heights.Skip(placement.Row).Take(lastRow - placement.Row).Sum() + TableStyle.VerticalCellSpacing * (lastRow - placement.Row - 1);
                CellStyle style = placement.Style ?? DefaultCellStyle;
                Size size = Preferred(control);
                // Width is never more than the cell. Only height can fill, through VAlign.Fill.
                int width = Math.Min(cellWidth, size.Width) - control.Margin.Horizontal;
                int height = (style.Vertical == VAlign.Fill ? cellHeight : Math.Min(cellHeight, size.Height)) - control.Margin.Vertical;
                int left = x + control.Margin.Left;
                switch (style.Horizontal)
                {
                    case HAlign.Center:
                        // Centering ignores the margins, while left alignment honours Margin.Left.
                        left = x + (cellWidth - width) / 2;
                        break;
                    case HAlign.Right:
                    case HAlign.RightJustified:
                    case HAlign.Trailing:
                        left = x + cellWidth - width - control.Margin.Right;
                        break;
                }
                int top = y + control.Margin.Top;
                switch (style.Vertical)
                {
                    case VAlign.Center:
                    case VAlign.Middle:
                        top = y + (cellHeight - height) / 2;
                        break;
                    case VAlign.Bottom:
                        top = y + cellHeight - height - control.Margin.Bottom;
                        break;
                }
                // The size is clamped to 0 when the margins are larger than the cell.
                control.SetBounds(left, top, Math.Max(0, width), Math.Max(0, height));
            }
        }
    }

    /// <summary>
    /// A panel whose children its layout manager places; with an auto-sizing grid it takes the grid's minimum size.
    /// </summary>
    public class LayoutControl : Panel
    {
        public LayoutControl(LayoutManager manager)
        {
            Manager = manager;
            // Owner lets SetCellStyle and SetRowSpan trigger a new layout.
            manager.Owner = this;
        }

        public LayoutManager Manager { get; }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // The manager records the cell before base raises ControlAdded, so handlers already
            // find a placement.
            Manager.ControlAdded(e.Control);
            base.OnControlAdded(e);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            Manager.ControlRemoved(e.Control);
            base.OnControlRemoved(e);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            var grid = Manager as GridLayout;
            // A docked control gets its size from its parent, so auto-size applies only when Dock
            // is None.
            if (grid != null && grid.AutoSize && Dock == DockStyle.None)
            {
                // The size is set before placing the children, so Layout works on the new
                // DisplayRectangle.
                Size = grid.MinimumLayoutSize;
            }
            Manager.Layout(this);
        }
    }
}
