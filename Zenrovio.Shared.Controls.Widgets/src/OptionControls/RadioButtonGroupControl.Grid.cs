// The radio-button grid of RadioButtonGroup (for Zenrovio.Inspire.Main's real-ear, hearing-aid test and receiver panels), laid out as its
// sibling CheckBoxGroup lays out its check boxes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets.OptionControls {
    /// <summary>
    /// The rows (a label each) and columns (one exclusive set of radio buttons each) of the group: the buttons of a column sit
    /// in one panel, so checking one unchecks the others of that column only.
    /// </summary>
    public partial class RadioButtonGroup : ISupportInitialize {
        /// <summary>
        /// Width of every column panel. The 15-pixel buttons are centred in it, so each sits (17 -
        /// 15) / 2 = 1 pixel from the panel's left edge.
        /// </summary>
        private const int RadioButtonColumnWidth = 17;
        /// <summary>
        /// Buttons are made RadioButtonHeight + 2 = 15 pixels square, and a row is never shorter
        /// than that, even when the text is smaller.
        /// </summary>
        private const int RadioButtonHeight = 13;
        private readonly RadioButtonRows radioButtonRows = new RadioButtonRows();
        private readonly RadioButtonColumns radioButtonColumns = new RadioButtonColumns();
        /// <summary>
        /// One panel per column, in column order. Each panel holds one button per row in row order,
        /// and both the indexer and OnLayout rely on Controls[row] being the button of that row.
        /// </summary>
        private readonly List<RoundedCornerPanel> columnPanels = new List<RoundedCornerPanel>();
        /// <summary>
        /// One label per row, in row order, rebuilt together with the panels.
        /// </summary>
        private readonly List<Label> rowLabels = new List<Label>();
        /// <summary>
        /// True between BeginInit and EndInit. While it is set, collection changes do not rebuild
        /// the grid and OnLayout does nothing.
        /// </summary>
        private bool initializing;
        private Cursor radioButtonCursor = Cursors.Hand;
        private FlatStyle radioButtonFlatStyle = FlatStyle.Flat;
        private bool radioButtonTextAntiAlias;
        private bool radioButtonTextAutoSize;
        private Cursor radioButtonTextCursor = Cursors.Hand;
        private Size radioButtonTextForcedSize = Size.Empty;
        /// <summary>
        /// Sample text whose measured size every row label gets when neither a forced size nor
        /// auto-size applies.
        /// </summary>
        private string radioButtonTextSizeString = "radioButton";
        private bool radioButtonColumnShowRoundedCornerBorder;
        private ContentAlignment alignment = ContentAlignment.MiddleCenter;

        public event RadioButtonCheckedEventHandler RadioButtonChecked;

        public event RadioButtonLabelClickedEventHandler RadioButtonLabelClicked;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RadioButtonRows RadioButtonRows {
            get {
                return radioButtonRows;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RadioButtonColumns RadioButtonColumns {
            get {
                return radioButtonColumns;
            }
        }

        /// <summary>The radio button of a row in a column.</summary>
        public RadioButton this[int row, int column] {
            get {
                // The bounds are checked against the row and column collections, not against the
                // panel list.
                if( row < 0 || row >= radioButtonRows.Count || column < 0 || column >= radioButtonColumns.Count ) {
                    throw new IndexOutOfRangeException();
                }
                // Works because RebuildGrid adds a column's buttons to its panel in row order.
                return (RadioButton)columnPanels[column].Controls[row];
            }
        }

        public bool LabelVisible {
            get { return label.Visible; }
            // Relayout is needed because the label's height moves the grid down, and its width can
            // set the group's width.
            set { label.Visible = value; PerformLayout(); }
        }

        public Cursor RadioButtonCursor {
            get { return radioButtonCursor; }
            // RefreshButtons reapplies the setting to every button, then refreshes the labels and
            // lays out again.
            set { radioButtonCursor = value; RefreshButtons(); }
        }

        public FlatStyle RadioButtonFlatStyle {
            get { return radioButtonFlatStyle; }
            set { radioButtonFlatStyle = value; RefreshButtons(); }
        }

        public bool RadioButtonColumnShowRoundedCornerBorder {
            get { return radioButtonColumnShowRoundedCornerBorder; }
            set { radioButtonColumnShowRoundedCornerBorder = value; RefreshButtons(); }
        }

        public bool RadioButtonTextAntiAlias {
            get { return radioButtonTextAntiAlias; }
            set { radioButtonTextAntiAlias = value; RefreshRowLabels(); }
        }

        public bool RadioButtonTextAutoSize {
            get { return radioButtonTextAutoSize; }
            // Switches MeasureRowText between measuring the sample string and measuring every
            // row's own text.
            set { radioButtonTextAutoSize = value; PerformLayout(); }
        }

        public Cursor RadioButtonTextCursor {
            get { return radioButtonTextCursor; }
            set { radioButtonTextCursor = value; RefreshRowLabels(); }
        }

        /// <summary>Size.Empty measures the labels; any other size is given to every row label.</summary>
        public Size RadioButtonTextForcedSize {
            get { return radioButtonTextForcedSize; }
            set { radioButtonTextForcedSize = value; PerformLayout(); }
        }

        /// <summary>Underlines a row label while the mouse is over it.</summary>
        public bool RadioButtonTextShowUnderline { get; set; } = true;

        /// <summary>The text measured for every row label when the labels are not auto-sized.</summary>
        public string RadioButtonTextSizeString {
            get { return radioButtonTextSizeString; }
            set { radioButtonTextSizeString = value; PerformLayout(); }
        }

        public ContentAlignment Alignment {
            get { return alignment; }
            set { alignment = value; PerformLayout(); }
        }

        public bool ToolTipsActive {
            get { return toolTip.Active; }
            set { toolTip.Active = value; }
        }

        /// <summary>
        /// Inserting, removing, replacing or clearing rows or columns rebuilds the whole grid,
        /// which drops any checked state. A Changed event only reapplies texts or colours. A
        /// column's VisibleChanged refreshes the labels, because a row's activity depends on which
        /// columns are visible, and then lays out again.
        /// </summary>
        private void HookCollections() {
            radioButtonRows.InsertCompleted += OnRowsOrColumnsChanged;
            radioButtonRows.RemoveCompleted += OnRowsOrColumnsChanged;
            radioButtonRows.SetCompleted += OnRowsOrColumnsChanged;
            radioButtonRows.ClearCompleted += OnRowsOrColumnsChanged;
            radioButtonRows.Changed += (sender, e) => RefreshRowLabels();
            radioButtonColumns.InsertCompleted += OnRowsOrColumnsChanged;
            radioButtonColumns.RemoveCompleted += OnRowsOrColumnsChanged;
            radioButtonColumns.SetCompleted += OnRowsOrColumnsChanged;
            radioButtonColumns.ClearCompleted += OnRowsOrColumnsChanged;
            radioButtonColumns.Changed += (sender, e) => RefreshButtons();
            radioButtonColumns.VisibleChanged += (sender, e) => { RefreshRowLabels(); PerformLayout(); };
        }

        public void BeginInit() {
            initializing = true;
        }

        /// <summary>
        /// The grid is rebuilt exactly once here, so rows and columns added during initialization
        /// produce a single rebuild.
        /// </summary>
        public void EndInit() {
            initializing = false;
            RebuildGrid();
        }

        private void OnRowsOrColumnsChanged(object sender, EventArgs e) {
            if( !initializing ) {
                RebuildGrid();
            }
        }

        /// <summary>Makes the buttons and row labels anew (all enabled and unchecked) for the current rows and columns.</summary>
        private void RebuildGrid() {
            SuspendLayout();
            foreach( Control control in columnPanels ) {
                Controls.Remove(control);
                control.Dispose();
            }
            foreach( Label rowLabel in rowLabels ) {
                // The label's tooltip entry is cleared before the label is disposed.
                toolTip.SetToolTip(rowLabel, null);
                Controls.Remove(rowLabel);
                rowLabel.Dispose();
            }
            columnPanels.Clear();
            rowLabels.Clear();
            for( int column = 0; column < radioButtonColumns.Count; column++ ) {
                RoundedCornerPanel columnPanel = new RoundedCornerPanel();
                for( int row = 0; row < radioButtonRows.Count; row++ ) {
                    RadioButton radioButton = new RadioButton();
                    // X holds the column and Y the row. radioButton_CheckedChanged reads the point
                    // back and passes (row, column) in the event args.
                    radioButton.Tag = new Point(column, row);
                    radioButton.Size = new Size(RadioButtonHeight + 2, RadioButtonHeight + 2);
                    radioButton.CheckedChanged += radioButton_CheckedChanged;
                    // A button's Enabled state decides whether its row is active, so the labels
                    // follow it.
                    radioButton.EnabledChanged += (sender, e) => RefreshRowLabels();
                    columnPanel.Controls.Add(radioButton);
                }
                columnPanels.Add(columnPanel);
                Controls.Add(columnPanel);
            }
            for( int row = 0; row < radioButtonRows.Count; row++ ) {
                Label rowLabel = new Label();
                // Row lets the click and mouse handlers map a label back to its row.
                rowLabel.Row = row;
                rowLabel.TextAlign = ContentAlignment.MiddleLeft;
                rowLabel.Click += rowLabel_Click;
                // The underline appears only when underlining is on and the row is active.
                rowLabel.MouseEnter += (sender, e) => SetUnderline((Label)sender, RadioButtonTextShowUnderline && IsRowActive(((Label)sender).Row));
                rowLabel.MouseLeave += (sender, e) => SetUnderline((Label)sender, false);
                rowLabels.Add(rowLabel);
                Controls.Add(rowLabel);
            }
            // RefreshButtons applies colours and cursors, refreshes the labels and requests
            // layout. ResumeLayout(true) then runs the pending layout.
            RefreshButtons();
            ResumeLayout(true);
        }

        private void RefreshButtons() {
            for( int column = 0; column < columnPanels.Count; column++ ) {
                foreach( RadioButton radioButton in columnPanels[column].Controls ) {
                    // The column's colour serves both as the buttons' fore colour and as its
                    // panel's border colour.
                    radioButton.ForeColor = radioButtonColumns[column].Color;
                    radioButton.Cursor = radioButtonCursor;
                    radioButton.FlatStyle = radioButtonFlatStyle;
                }
                columnPanels[column].ShowBorder = radioButtonColumnShowRoundedCornerBorder;
                columnPanels[column].BorderColor = radioButtonColumns[column].Color;
            }
            RefreshRowLabels();
            PerformLayout();
        }

        /// <summary>A row label is active (clickable, in the text colour) while a visible column holds an enabled button of its row.</summary>
        private bool IsRowActive(int row) {
            // Example: with column 0 hidden and column 1's button of row 2 disabled, row 2 is
            // inactive in a two-column group.
            for( int column = 0; column < columnPanels.Count; column++ ) {
                if( radioButtonColumns[column].Visible && columnPanels[column].Controls[row].Enabled ) {
                    return true;
                }
            }
            return false;
        }

        private void RefreshRowLabels() {
            // Bounded by both the label list and the row collection, so a call made before a
            // pending rebuild cannot index past either one.
            for( int row = 0; row < rowLabels.Count && row < radioButtonRows.Count; row++ ) {
                Label rowLabel = rowLabels[row];
                // When the whole group is disabled, every label is drawn and behaves as inactive.
                bool active = Enabled && IsRowActive(row);
                rowLabel.Text = radioButtonRows[row].Text;
                rowLabel.Image = radioButtonRows[row].Image;
                rowLabel.Font = RadioButtonTextFont;
                rowLabel.AntiAlias = radioButtonTextAntiAlias;
                rowLabel.DisabledTextColor = RadioButtonTextDisabledColor;
                rowLabel.ForeColor = active ? RadioButtonTextColor : RadioButtonTextDisabledColor;
                rowLabel.Cursor = active ? radioButtonTextCursor : Cursors.Default;
                // An inactive row gets an empty tooltip, so the tooltip is hidden rather than left
                // stale.
                toolTip.SetToolTip(rowLabel, active ? radioButtonRows[row].ToolTip : string.Empty);
            }
        }

        /// <summary>
        /// A forced size wins. Without auto-size, the sample string is measured (null counts as
        /// empty). With auto-size, the result is the widest and the tallest of all row texts, which
        /// are not necessarily from the same row. Zero rows with auto-size gives Size.Empty.
        /// </summary>
        private Size MeasureRowText() {
            if( radioButtonTextForcedSize != Size.Empty ) {
                return radioButtonTextForcedSize;
            }
            if( !radioButtonTextAutoSize ) {
                return TextRenderer.MeasureText(radioButtonTextSizeString ?? string.Empty, RadioButtonTextFont);
            }
            Size size = Size.Empty;
            for( int row = 0; row < radioButtonRows.Count; row++ ) {
                Size rowSize = TextRenderer.MeasureText(radioButtonRows[row].Text, RadioButtonTextFont);
                size = new Size(Math.Max(size.Width, rowSize.Width), Math.Max(size.Height, rowSize.Height));
            }
            return size;
        }

        /// <summary>Label on top (when visible), then the visible columns side by side, then the row labels; the group takes the size of its content.</summary>
        protected override void OnLayout(LayoutEventArgs e) {
            base.OnLayout(e);
            // Layout indexes the panels, the labels and both collections together, so it waits
            // until a rebuild has made their counts match.
            if( initializing || columnPanels.Count != radioButtonColumns.Count || rowLabels.Count != radioButtonRows.Count ) {
                return;
            }
            Size textSize = MeasureRowText();
            // Example: text 20 pixels high gives rows 20 high; text 10 high still gives 15.
            int rowHeight = Math.Max(RadioButtonHeight + 2, textSize.Height);
            int top = label.Visible ? label.Height : 0;
            int[] rowTops = new int[radioButtonRows.Count];
            int height = 0;
            for( int row = 0; row < rowTops.Length; row++ ) {
                rowTops[row] = height;
                // A row's padding is the gap below it, and the last row's padding is never used.
                // Example: three rows 15 high with paddings 4, 6 and 9 give tops 0, 19 and 40 and
                // a height of 55.
                height += rowHeight + (row < rowTops.Length - 1 ? radioButtonRows[row].Padding : 0);
            }
            int left = 0;
            for( int column = 0; column < columnPanels.Count; column++ ) {
                RoundedCornerPanel columnPanel = columnPanels[column];
                columnPanel.Visible = radioButtonColumns[column].Visible;
                // A hidden column takes no space, and its padding is skipped as well.
                if( !columnPanel.Visible ) {
                    continue;
                }
                columnPanel.Bounds = new Rectangle(left, top, RadioButtonColumnWidth, height);
                for( int row = 0; row < rowTops.Length; row++ ) {
                    Control radioButton = columnPanel.Controls[row];
                    // Each button is centred in its column and in its row band. A 15-pixel button
                    // in a 20-pixel row sits 2 pixels below the row top.
                    radioButton.Location = new Point((RadioButtonColumnWidth - radioButton.Width) / 2, rowTops[row] + (rowHeight - radioButton.Height) / 2);
                }
                // A column's padding is the gap after it, so the last visible column's padding
                // also pushes the labels to the right.
                left += RadioButtonColumnWidth + radioButtonColumns[column].Padding;
            }
            for( int row = 0; row < rowLabels.Count; row++ ) {
                // All labels share one x position right of the last visible column, and all take
                // the measured text width.
                rowLabels[row].Bounds = new Rectangle(left, top + rowTops[row], textSize.Width, rowHeight);
            }
            // With no rows and no columns, the group keeps its current size.
            if( columnPanels.Count + rowLabels.Count > 0 ) {
                // The width is the larger of the label's width and the grid plus the text. The
                // height adds the label's height when it is shown.
                Size desired = new Size(Math.Max(label.Visible ? label.Width : 0, left + textSize.Width), top + height);
                if( Size != desired ) {
                    Size = desired;
                }
            }
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e) {
            RadioButton radioButton = (RadioButton)sender;
            // Checking a button also unchecks the other button in its column, which raises
            // CheckedChanged too. Only the button that became checked raises RadioButtonChecked.
            if( radioButton.Checked ) {
                Point position = (Point)radioButton.Tag;
                // The stored point is (column, row), so Y is passed first as the row.
                RadioButtonChecked?.Invoke(this, new RadioButtonCheckedEventArgs(position.Y, position.X));
            }
        }

        private void rowLabel_Click(object sender, EventArgs e) {
            Label rowLabel = (Label)sender;
            // Clicks on inactive rows raise nothing.
            if( IsRowActive(rowLabel.Row) ) {
                RadioButtonLabelClicked?.Invoke(this, new RadioButtonLabelClickedEventArgs(rowLabel.Row));
            }
        }

        private static void SetUnderline(Label rowLabel, bool underline) {
            // Only the underline bit changes, so bold, italic and other styles are kept.
            FontStyle style = underline ? rowLabel.Font.Style | FontStyle.Underline : rowLabel.Font.Style & ~FontStyle.Underline;
            if( style != rowLabel.Font.Style ) {
                // A Font's style cannot be changed in place, so a new Font is built, and only when
                // the style actually differs.
                rowLabel.Font = new Font(rowLabel.Font, style);
            }
        }
    }
}
