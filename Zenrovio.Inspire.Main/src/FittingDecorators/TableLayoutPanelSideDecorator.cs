using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Shared.Controls.Widgets;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Zenrovio.Inspire.Main.FittingDecorators
{
    /// <summary>
    /// Decorator that draws line around a TableLayoutPanel if there are multiple sides present.
    /// </summary>
    public class TableLayoutPanelSideDecorator : FittingControllerBase
    {
        /// <summary>
        /// Corner radius of the outline.
        /// </summary>
        private int _arcRadius = 15;

        /// <summary>
        /// Indicates if an outline should be drawn around the header row.
        /// </summary>
        private bool _hasHeaderRow;

        /// <summary>
        /// Padding to add around the rows.
        /// </summary>
        private Padding _margin;

        /// <summary>
        /// Indicates which side(s) should be drawn on table layout panel.
        /// </summary>
        private Side _side = Side.Both;

        /// <summary>
        /// The left-most column index of the right-side group.
        /// </summary>
        private int _rightSideLeftColumn;

        /// <summary>
        /// The right-most column index of the right-side group.
        /// </summary>
        private int _rightSideRightColumn;

        /// <summary>
        /// The left-most column index of the left-side group.
        /// </summary>
        private int _leftSideLeftColumn;

        /// <summary>
        /// The right-most column index of the left-side group.
        /// </summary>
        private int _leftSideRightColumn;

        /// <summary>
        /// The table to decorate with side (L-R) outlines.
        /// </summary>
        private TableLayoutPanel _tableLayoutPanel;


        /// <summary>
        /// Indicates that the margins have been aligned.
        /// </summary>
        private bool marginsInitialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableLayoutPanelSideDecorator"/> class.
        /// </summary>
        public TableLayoutPanelSideDecorator(IContainer container)
            : base(container)
        { }

        /// <summary>
        /// Gets or sets a value indicating whether to add  top row (header).
        /// </summary>
        public bool HasHeaderRow
        {
            get { return _hasHeaderRow; }
            set { _hasHeaderRow = value; }
        }

        /// <summary>
        /// Gets or sets the margin to wrap each row in.
        /// </summary>
        public Padding Margin
        {
            get { return _margin; }
            set { _margin = value; }
        }

        /// <summary>
        /// Gets or sets the right side left column.
        /// </summary>
        public int RightSideLeftColumn
        {
            get { return _rightSideLeftColumn; }
            set { _rightSideLeftColumn = value; }
        }

        /// <summary>
        /// Gets or sets the right side right column.
        /// </summary>
        public int RightSideRightColumn
        {
            get { return _rightSideRightColumn; }
            set { _rightSideRightColumn = value; }
        }

        /// <summary>
        /// Gets or sets the left side left column.
        /// </summary>
        public int LeftSideLeftColumn
        {
            get { return _leftSideLeftColumn; }
            set { _leftSideLeftColumn = value; }
        }

        /// <summary>
        /// Gets or sets the left side right column.
        /// </summary>
        public int LeftSideRightColumn
        {
            get { return _leftSideRightColumn; }
            set { _leftSideRightColumn = value; }
        }

        /// <summary>
        /// Gets or sets the radius of the round rectangle.
        /// </summary>
        public int ArcRadius
        {
            get { return _arcRadius; }
            set { _arcRadius = value; }
        }

        /// <summary>
        /// Gets or sets the TableLayoutPanle to decorate.
        /// </summary>
        public TableLayoutPanel TableLayoutPanel
        {
            get { return _tableLayoutPanel; }
            set
            {
                _tableLayoutPanel = value;
                // Each assignment adds another Paint handler, so setting the panel twice draws the
                // outlines twice.
                TableLayoutPanel.Paint += tableLayoutPanel_Paint;
            }
        }

        /// <summary>
        /// Gets or sets the sides to decorate with - Left / Right.
        /// </summary>
        public Side Side
        {
            get { return _side; }
            set
            {
                _side = value;
                if (TableLayoutPanel != null)
                {
                    // Forces a repaint so the outline matches the new side straight away.
                    TableLayoutPanel.Invalidate();
                }
            }
        }

        /// <summary>
        /// Updates dependent state values.
        /// </summary>
        /// <param name="state">The current state.</param>
        /// <param name="mainController">The parent controller.</param>
        public override void Update(FittingModel state, InspireFittingController mainController)
        {
            base.Update(state, mainController);
            // Follows the fitting's current side, so only the outline for the active ear or ears
            // is drawn.
            Side = state.CurrentSide;
        }

        /// <summary>
        /// Gives every body cell a margin of 3, except the outer edges of each side group, which
        /// use Margin, so the outline has room around the group. Nothing is changed when there is
        /// no header row.
        /// </summary>
        private void InitializeMargins()
        {
            if (!HasHeaderRow)
            {
                return;
            }

            // Row 0 is the header, so margins start at row 1.
            for (int i = 1; i < TableLayoutPanel.RowCount; i++)
            {
                for (int n = 0; n < TableLayoutPanel.ColumnCount; n++)
                {
                    int left = 3;
                    int right = 3;
                    int top = 3;
                    int bottom = 3;

                    if (n == RightSideLeftColumn || n == LeftSideLeftColumn)
                    {
                        left = Margin.Left;
                    }

                    if (n == RightSideRightColumn || n == LeftSideRightColumn)
                    {
                        right = Margin.Right;
                    }

                    // The first and last body rows can be the same row; for example, with RowCount
                    // 2, row 1 gets both Margin.Top and Margin.Bottom.
                    if (i == 1)
                    {
                        top = Margin.Top;
                    }

                    if (i == TableLayoutPanel.RowCount - 1)
                    {
                        bottom = Margin.Bottom;
                    }

                    Control cell = TableLayoutPanel.GetControlFromPosition(n, i);
                    if (cell != null)
                    {
                        cell.Margin = new Padding(left, top, right, bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Handles paint requests for the panel.
        /// Paints outlines when the Left or Right or Both Sides are in use.
        /// </summary>
        private void tableLayoutPanel_Paint(object sender, PaintEventArgs e)
        {
            // With a header row and only one row there is no body to outline; an empty panel has
            // no cells to measure.
            if (((HasHeaderRow && TableLayoutPanel.RowCount <= 1)) || TableLayoutPanel.Controls.Count == 0)
            {
                return;
            }

            if (!marginsInitialized)
            {
                // Layout is suspended while the cell margins change so the table is not re-laid
                // out once per cell; the margins are set only on the first paint.
                using (LayoutSentry layoutSentry = new LayoutSentry(TableLayoutPanel, true))
                {
                    InitializeMargins();
                }
                marginsInitialized = true;
            }

            // With a header, the outline starts at the bottom of cell (0,0), so that cell must
            // exist. Without a header, top becomes Margin.Top - Margin.Top = 0.
            int top = HasHeaderRow ? TableLayoutPanel.GetControlFromPosition(0, 0).Bottom : Margin.Top;
            // The bottom is kept 2 pixels above the client edge; without a header Margin.Bottom is
            // then added back.
            int bottom = TableLayoutPanel.ClientRectangle.Bottom - 2;
            if (!HasHeaderRow)
            {
                top -= Margin.Top;
                bottom += Margin.Bottom;
            }

            if (Side == Side.Both || Side == Side.Right)
            {
                // Both edge cells in row 0 must exist, because their Left and Right give the
                // horizontal extent of the outline.
                if (TableLayoutPanel.GetControlFromPosition(RightSideLeftColumn, 0) != null && TableLayoutPanel.GetControlFromPosition(RightSideRightColumn, 0) != null)
                {
                    int paintLeft = TableLayoutPanel.GetControlFromPosition(RightSideLeftColumn, 0).Left;
                    int paintRight = TableLayoutPanel.GetControlFromPosition(RightSideRightColumn, 0).Right;
                    if (!HasHeaderRow)
                    {
                        // Without a header, the outline is widened by the margin on each side, for
                        // example Left 100 - Margin.Left 5 = 95.
                        paintLeft -= Margin.Left;
                        paintRight += Margin.Right;
                    }

                    Color colour = ThemeDataManager.Instance.GetThemeColor(ThemeColor.RightSideBoundingColour);
                    DrawPath(e.Graphics, colour, top, paintLeft, bottom, paintRight, ArcRadius);
                }
            }

            if (Side == Side.Both || Side == Side.Left)
            {
                if (TableLayoutPanel.GetControlFromPosition(LeftSideLeftColumn, 0) != null && TableLayoutPanel.GetControlFromPosition(LeftSideRightColumn, 0) != null)
                {
                    int paintLeft = TableLayoutPanel.GetControlFromPosition(LeftSideLeftColumn, 0).Left;
                    int paintRight = TableLayoutPanel.GetControlFromPosition(LeftSideRightColumn, 0).Right;
                    if (!HasHeaderRow)
                    {
                        paintLeft -= Margin.Left;
                        paintRight += Margin.Right;
                    }

                    Color colour = ThemeDataManager.Instance.GetThemeColor(ThemeColor.LeftSideBoundingColour);
                    DrawPath(e.Graphics, colour, top, paintLeft, bottom, paintRight, ArcRadius);
                }
            }
        }

        /// <summary>
        /// Strokes path to outline panels that can be treated as a group.
        /// </summary>
        /// <param name="g">Drawing surface.</param>
        /// <param name="color">Color of outline.</param>
        /// <param name="top">Top of the table.</param>
        /// <param name="left">Left-most coordinate to use in outline.</param>
        /// <param name="bottom">Bottom of the table.</param>
        /// <param name="right">Right-most of the group of panels.</param>
        /// <param name="arcRadius">Corner radius of the round the rectangle.</param>
        private static void DrawPath(Graphics g, Color color, int top, int left, int bottom, int right, int arcRadius)
        {
            // The width and height come from the edge coordinates; for example, left 10 and right
            // 110 give a width of 100.
            Rectangle borderArea = new Rectangle(left, top, right - left, bottom - top);
            using (GraphicsPath gp = GraphicsUtil.GetRoundedRectangleGraphicsPath(borderArea, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, arcRadius))
            {
                using (Pen borderPen = new Pen(color, 1))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.DrawPath(borderPen, gp);
                }
            }
        }
    }
}
