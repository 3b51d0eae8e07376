using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// Provides a grid context comprised of labels and radio or checkboxes that can form groups. Multiple grids can be created each with grouped controls
    /// and labels. Controls can be either radio buttons or checkboxes, but not both controls on the same option grid.
    /// <remarks>Grids are created as groups of vertical or horizontal panels. Each Panel is a group Container an can be manipulated using SetGroupEnable()
    /// method. NoteL Columns is really the number of radio or checkbox controls in a group. Similarly, Rows is the number of groups.</remarks>
    /// </summary>
    public class OptionGrid : Control
    {
        int _ControlHeight = 15;
        int _ControlWidth = 13;
        int _Columns = 3;
        int _Rows = 3;

        OptionOrientation _Orientation;
        GroupingPropertiesCollection _GroupPropertiesList = new GroupingPropertiesCollection();
        RowLabelCollection _RowLabelList = new RowLabelCollection();

        Panel[] m_groupPanels = null;
        GridControlType _CurrentControlType = GridControlType.Radio;


        /// <summary>
        /// Subscribes to both collections before the first build so that later Add or AddRange
        /// calls rebuild the grid; the first build uses the default 3 by 3 layout.
        /// </summary>
        public OptionGrid()
        {
            RowLabelList.ValueChanged += new EventHandler(RowLabelList_ValueChanged);
            GroupingPropertyList.ValueChanged += new EventHandler(GroupingPropertyList_ValueChanged);
            CreateAndUpdateGrid();
        }

        void RowLabelList_ValueChanged(object sender, EventArgs e)
        {
            CreateAndUpdateGrid();
        }

        void GroupingPropertyList_ValueChanged(object sender, EventArgs e)
        {
            CreateAndUpdateGrid();
        }

        /// <summary>
        /// Vertical = Columns are created as columns first and rows are columns of radio buttons/controls,
        /// Horizontal = Columns are created and rows are created, but labels are only created under vertical type of the Orientation property selection
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Gets and sets orienation of elements in the option grid")]
        [Category("Option Grid")]
        public OptionOrientation Orientation
        {
            get { return _Orientation; }
            set
            {
                _Orientation = value;
                CreateAndUpdateGrid();
            }
        }

        /// <summary>
        /// Creates a generic control based on the selected Control Type for the option grid
        /// </summary>
        /// <returns>A generic control</returns>
        Control CreateControlForCell()
        {
            Control ctrl = null;
            switch(ControlType)
            {
                case GridControlType.Radio:
                    ctrl = new RadioButton();
                    RadioButton rb = (RadioButton)ctrl;
                    rb.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
                    rb.BackColor = Color.Transparent;
                    rb.CheckAlign = ContentAlignment.MiddleCenter;
                    break;

                case GridControlType.CheckBox:
                    ctrl = new CheckBox();
                    CheckBox cb = (CheckBox)ctrl;
                    cb.CheckedChanged += new EventHandler(checkBox_CheckedChanged);
                    cb.BackColor = Color.Transparent;
                    cb.CheckAlign = ContentAlignment.MiddleCenter;
                    break;

                default:
                    break;
            }
            return ctrl;
        }

        /// <summary>
        /// Creates and Updates the physicial grid layout based on the properties of the Option Grid class. Users should not call this as it is 
        /// called by the Option Grid constructor/creation method and is called automatically from property changes on Option Grid.
        /// </summary>
        void CreateAndUpdateGrid()
        {
            // Every call throws away all child panels, controls and labels and builds them again,
            // so any checked state or Enabled setting made through SetGroupEnable is lost on each
            // property change.
            SuspendLayout();
            this.Controls.Clear();

            int columns = 0;
            int rows = 0;

            // In Horizontal mode the two counts are swapped, so "columns" here is always the
            // number of group panels and "rows" the number of controls in each panel. With
            // Columns=4 and Rows=2, Horizontal gives 2 panels of 4 controls.
            switch(Orientation)
            {
                case OptionOrientation.Vertical:
                    columns = _Columns;
                    rows = _Rows;
                    break;

                case OptionOrientation.Horizontal:
                    columns = _Rows;        // for Horizontal, Columns = rows and Rows = Columns, because we flip the panel creation 90 degrees
                    rows = _Columns;

                    break;
            }

            if (m_groupPanels != null)
            {
                if (m_groupPanels.Length > 0)
                {
                    m_groupPanels = null;
                }
            }
            // There is one array slot per group panel. GetGroupIndexFromPanel searches this array,
            // so a panel's index is its slot, not its position in Controls.
            m_groupPanels = new Panel[columns];

            int leftBorderIncrement = 0;


            // The loop runs from the last group to the first because docked controls added later
            // dock outside earlier ones. Adding the last group first leaves group 0 at the left
            // (Vertical) or the top (Horizontal).
            for(int col = (columns - 1); col >= 0; col --)
            {
                //create group panel for border if group exists
                Panel currentPanel = new Panel();
                currentPanel.SuspendLayout();
                m_groupPanels[col] = currentPanel;
                currentPanel.Paint += new PaintEventHandler(currentPanel_Paint);

                // A group without a GroupingProperties entry gets a 1 pixel border. Panel size
                // adds the border on both sides: ControlWidth 13 with width 2 gives a panel 17
                // wide.
                int groupBorderWidth = 1;
                if (this.GroupingPropertyList.Count > col)
                {
                    groupBorderWidth = this.GroupingPropertyList[col].GroupBorderWidth; 
                }

                switch (Orientation)
                {
                    case OptionOrientation.Vertical:
                        // The panel height uses _Rows even when rows was taken from _Columns,
                        // which only matters in Horizontal mode. In Vertical mode rows equals
                        // _Rows, so 3 rows of 15 with border 1 gives a height of 47.
                        currentPanel.Size = new Size(ControlWidth + groupBorderWidth * 2, _Rows * ControlHeight + groupBorderWidth * 2);
                        currentPanel.Dock = DockStyle.Left;
                        break;

                    case OptionOrientation.Horizontal:
                        currentPanel.Size = new Size(_Columns * ControlWidth + groupBorderWidth * 2, ControlHeight + groupBorderWidth * 2);
                        currentPanel.Dock = DockStyle.Top;
                        break;
                }

                // As with the panels, the controls are added in reverse so that the first one
                // created ends up as the last docked. The first control in the panel's Controls
                // collection is therefore the bottom or right-most one.
                for (int row = (rows -1); row >= 0; row--)
                {
                    //create controls
                    Control currentControl = CreateControlForCell();

                    switch(Orientation)
                    {
                        case OptionOrientation.Vertical:
                            currentControl.Dock = DockStyle.Top;
                            currentControl.Height = ControlHeight;
                            break;

                        case OptionOrientation.Horizontal:
                            currentControl.Dock = DockStyle.Left;
                            currentControl.Width = ControlWidth;
                            break;
                    }
                    currentPanel.Controls.Add(currentControl);
                }
                currentPanel.ResumeLayout();
                //add the panel with the controls  to the main layout last so it stacks properly
                this.Controls.Add(currentPanel);
            }

            // Labels are created only in Vertical mode. They stack down the left edge, one per
            // RowLabel, each ControlHeight tall, and start below the top border of group 0.
            if (Orientation == OptionOrientation.Vertical && RowLabelList.Count > 0)
            {
                // The labels sit in a column added after the panels, so it docks outside them at
                // the left edge and no panel covers a label. It is not a Panel, so it is never
                // counted as a group.
                Control labelColumn = new Control();
                labelColumn.Dock = DockStyle.Left;
                labelColumn.Width = 200;
                this.Controls.Add(labelColumn);

                int yPositionLastHeight = 0;
                for (int colPositionRef = 0; colPositionRef < RowLabelList.Count; colPositionRef++)
                {
                    int groupBorderWidth = 1;
                    if (this.GroupingPropertyList.Count > colPositionRef)
                    {
                        groupBorderWidth = this.GroupingPropertyList[colPositionRef].GroupBorderWidth;

                        // Only group 0's border width sets the starting offset. With width 2 the
                        // labels sit at y = 2, 17, 32 for ControlHeight 15.
                        if (colPositionRef == 0)
                        {
                            yPositionLastHeight = groupBorderWidth;
                        }
                    }

                    // The labels are not docked; they sit at absolute positions in the label
                    // column. leftBorderIncrement is never changed and stays 0.
                    Label lbl = new AntiAliasLabel();
                    lbl.Top = yPositionLastHeight;
                    lbl.Left = leftBorderIncrement;

                    lbl.Text = RowLabelList[colPositionRef].RowLabelText;
                    lbl.Font = RowLabelList[colPositionRef].RowLabelFont;
                    // The fixed width of 200 fills the label column.
                    lbl.Width = 200;
                    lbl.Height = ControlHeight;

                    lbl.Anchor = AnchorStyles.Top | AnchorStyles.Left;

                    yPositionLastHeight += lbl.Height;

                    labelColumn.Controls.Add(lbl);
                }
            }

            ResumeLayout();
        }

        /// <summary>
        /// A List of Grouping Properties that the Option Grid context should use for each vertical panel of radio buttons or checkboxes (i.e. each group)
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Gets and sets collection of group properties to use in the option grid")]
        [Category("Option Grid")]
        public GroupingPropertiesCollection GroupingPropertyList
        {
            get
            {
                if (_GroupPropertiesList == null)
                    _GroupPropertiesList = new GroupingPropertiesCollection();
                return _GroupPropertiesList;
            }
        }

        /// <summary>
        /// A List of labels that the Option Grid context should create for each horizontal panel of radio buttons or checkboxes (i.e. each wrap across column)
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Gets and sets collection of row labels to use in the option grid")]
        [Category("Option Grid")]
        public RowLabelCollection RowLabelList
        {
            get
            {
                if (_RowLabelList == null)
                    _RowLabelList = new RowLabelCollection();
                return _RowLabelList;
            }
        }

        /// <summary>
        /// Height of each Radio button/checkbox
        /// </summary>
        [Description("Gets and sets height of the controls in a cell of the option grid")]
        [Category("Option Grid")]
        [DefaultValue(15)]
        public int ControlHeight
        {
            get { return _ControlHeight; }
            set
            {
                _ControlHeight = value;
                CreateAndUpdateGrid();
            }
        }

        /// <summary>
        /// Width of each Radio button/checkbox
        /// </summary>
        [Description("Gets and sets width of the controls in a cell of the option grid")]
        [Category("Option Grid")]
        [DefaultValue(13)]
        public int ControlWidth
        {
            get { return _ControlWidth; }
            set
            {
                _ControlWidth = value;
                CreateAndUpdateGrid();
            }
        }

        /// <summary>
        /// The number of columns of controls on and in a grid. The columns correspond to a group's member (or called 'number of options') for each group.
        /// </summary>
        [Description("Gets and sets the number of columns in the option grid")]
        [Category("Option Grid")]
        [DefaultValue(3)]
        public int Columns
        {
            get { return _Columns; }
            set
            {
                _Columns = value;
                CreateAndUpdateGrid();
            }
        }

        /// <summary>
        /// The number of rows of controls in a grid. The rows correspond to the number of groups on and in a grid
        /// </summary>
        [Description("Gets and sets the number of rows in the option grid")]
        [Category("Option Grid")]
        [DefaultValue(3)]
        public int Rows
        {
            get { return _Rows; }
            set
            {
                _Rows = value;
                CreateAndUpdateGrid();
            }
        }

        /// <summary>
        /// The type of control to display in the option grid.  Currently supported : Radio, CheckBox
        /// </summary>
        [Description("Gets and sets the types of controls in the option grid")]
        [Category("Option Grid")]
        [DefaultValue(GridControlType.Radio)]
        public GridControlType ControlType
        {
            get { return _CurrentControlType; }
            set
            {
                _CurrentControlType = value;
                CreateAndUpdateGrid();
            }
        }

        void currentPanel_Paint(object sender, PaintEventArgs e)
        {
            if (sender == null) return;

            if (m_groupPanels == null) return;
            // With no grouping entries nothing is drawn, so groups have no visible border at all.
            if (GroupingPropertyList.Count == 0) return;

            Panel currentPanel = (Panel)sender;

            if (currentPanel == null) return;


            bool bFound = false;
            int panelIndex = GetGroupIndexFromPanel(currentPanel, ref bFound);

            // A group whose index is beyond the grouping list gets no border, even though layout
            // reserved a 1 pixel margin for it.
            if (bFound && panelIndex < GroupingPropertyList.Count)
            {

                Rectangle borderRect = currentPanel.ClientRectangle;

                // Shrinking the rectangle by 1 keeps the right and bottom edges inside the client
                // area, because DrawRectangle covers Width+1 by Height+1 pixels.
                borderRect.Inflate(-1, -1);

                using (Pen borderPen = new Pen(GroupingPropertyList[panelIndex].GroupBorderColor, GroupingPropertyList[panelIndex].GroupBorderWidth))
                {
                    // The rounded path is built and disposed but never drawn; the border is a
                    // plain rectangle.
                    using (GraphicsPath path = GetArcGraphicsPath(borderRect, (AnchorStyles.Bottom | AnchorStyles.Top), currentPanel.Width / 2))
                    {
                        e.Graphics.DrawRectangle(borderPen, borderRect);
                    }
                }
            }
        }

        /// <summary>
        /// Draws an arc at corners of a rectangle with a centerline or line in the middle on any/all sides
        /// </summary>
        /// <param name="borderRectangle">Rectangle to draw the Graphics path</param>
        /// <param name="arcLocations">Corners that should have different segment sizes when drawing the arcs</param>
        /// <param name="arcSize">The radius of the arcs to be drawn at the corners</param>
        /// <returns>Graphics path that has rounded corners and a centerline</returns>
        public static GraphicsPath GetArcGraphicsPath(Rectangle borderRectangle, AnchorStyles arcLocations, int arcSize)
        {
            GraphicsPath path = new GraphicsPath();

            Rectangle arc_TopLeft = new Rectangle(borderRectangle.Left, borderRectangle.Top, arcSize * 2, arcSize * 2);
            Rectangle arc_TopRight = new Rectangle(borderRectangle.Right - (arcSize * 2), borderRectangle.Top, arcSize * 2, arcSize * 2);
            Rectangle arc_LowerLeft = new Rectangle(borderRectangle.Left, borderRectangle.Bottom - (arcSize * 2), arcSize * 2, arcSize * 2);
            Rectangle arc_LowerRight = new Rectangle(borderRectangle.Right - (arcSize * 2), borderRectangle.Bottom - (arcSize * 2), arcSize * 2, arcSize * 2);

            Point Pt_ctrLeftTopLeft = new Point(borderRectangle.Left, borderRectangle.Top + arcSize);
            Point Pt_ctrTopLeft = new Point(borderRectangle.Left + arcSize, borderRectangle.Top);
            Point Pt_ctrTopRight = new Point(borderRectangle.Right - arcSize, borderRectangle.Top);
            Point Pt_ctrTopRight2 = new Point(borderRectangle.Right, borderRectangle.Top + arcSize);
            Point Pt_ctrLowerRight = new Point(borderRectangle.Right, borderRectangle.Bottom - arcSize);
            Point Pt_ctrLowerRight2 = new Point(borderRectangle.Right - arcSize, borderRectangle.Bottom);
            Point Pt_ctrLowerLeft = new Point(borderRectangle.Left + arcSize, borderRectangle.Bottom);
            Point Pt_ctrLowerLeft2 = new Point(borderRectangle.Left, borderRectangle.Bottom - arcSize);

            Point topLeft = new Point(borderRectangle.Left, borderRectangle.Top);
            Point topRight = new Point(borderRectangle.Right, borderRectangle.Top);
            Point lowerRight = new Point(borderRectangle.Right, borderRectangle.Bottom);
            Point lowerLeft = new Point(borderRectangle.Left, borderRectangle.Bottom);

            switch (arcLocations)
            {
                case (AnchorStyles.None) :
                    path.AddLine(topLeft, topRight);
                    path.AddLine(topRight, lowerRight);
                    path.AddLine(lowerRight, lowerLeft);          // bottom border
                    path.AddLine(lowerLeft, topLeft);
                    break;

                case (AnchorStyles.Top | AnchorStyles.Left):
                    path.AddArc(arc_TopLeft, 180, 90);
                    path.AddLine(Pt_ctrTopLeft, topRight);
                    path.AddLine(topRight, lowerRight);
                    path.AddLine(lowerRight, lowerLeft);          // bottom border
                    path.AddLine(lowerLeft, Pt_ctrLeftTopLeft);
                    break;
                
                case (AnchorStyles.Top | AnchorStyles.Right):
                    path.AddLine(topLeft, Pt_ctrTopRight);
                    path.AddArc(arc_TopRight, 270, 90);
                    path.AddLine(Pt_ctrTopRight2, lowerRight);     // right border
                    path.AddLine(lowerRight, lowerLeft);          // bottom border
                    path.AddLine(lowerLeft, topLeft);
                    break;

                case (AnchorStyles.Bottom | AnchorStyles.Left):
                    path.AddLine(topLeft, topRight);
                    path.AddLine(topRight, lowerRight);     // right border
                    path.AddLine(lowerRight, Pt_ctrLowerLeft);          // bottom border
                    path.AddArc(arc_LowerLeft, 90, 90);
                    path.AddLine(Pt_ctrLowerLeft2, topLeft);
                    break;

                case (AnchorStyles.Bottom | AnchorStyles.Right):
                    path.AddLine(topLeft, topRight);
                    path.AddLine(topRight, Pt_ctrLowerRight);     // right border
                    path.AddArc(arc_LowerRight, 360, 90);
                    path.AddLine(Pt_ctrLowerRight2, lowerLeft);          // bottom border
                    path.AddLine(lowerLeft, topLeft);
                    break;

                case (AnchorStyles.Top):
                    path.AddArc(arc_TopLeft, 180, 90);
                    path.AddLine(Pt_ctrTopLeft, Pt_ctrTopRight);
                    path.AddArc(arc_TopRight, 270, 90);
                    path.AddLine(Pt_ctrTopRight2, lowerRight);     // right border
                    path.AddLine(lowerRight, lowerLeft);          // bottom border
                    path.AddLine(lowerLeft, Pt_ctrLeftTopLeft);
                    break;

                case (AnchorStyles.Bottom):
                    path.AddLine(topLeft, topRight);
                    path.AddLine(topRight, Pt_ctrLowerRight);     // right border
                    path.AddArc(arc_LowerRight, 360, 90);
                    path.AddLine(Pt_ctrLowerRight2, Pt_ctrLowerLeft);          // bottom border
                    path.AddArc(arc_LowerLeft, 90, 90);
                    path.AddLine(Pt_ctrLowerLeft2, topLeft);
                    break;

                case (AnchorStyles.Right) :
                    path.AddLine(topLeft, Pt_ctrTopRight);
                    path.AddArc(arc_TopRight, 270, 90);
                    path.AddLine(Pt_ctrTopRight2, Pt_ctrLowerRight);     // right border
                    path.AddArc(arc_LowerRight, 360, 90);
                    path.AddLine(Pt_ctrLowerRight2, lowerLeft);          // bottom border
                    path.AddLine(lowerLeft, topLeft);
                    break;

                case (AnchorStyles.Left):
                    path.AddArc(arc_TopLeft, 180, 90);
                    path.AddLine(Pt_ctrTopLeft, topRight);
                    path.AddLine(topRight, lowerRight);
                    path.AddLine(lowerRight, Pt_ctrLowerLeft);          // bottom border
                    path.AddArc(arc_LowerLeft, 90, 90);
                    path.AddLine(Pt_ctrLowerLeft2, Pt_ctrLeftTopLeft);
                    break;

                default:

                    path.AddArc(arc_TopLeft, 180, 90);
                    path.AddLine(Pt_ctrTopLeft, Pt_ctrTopRight);
                    path.AddArc(arc_TopRight, 270, 90);
                    path.AddLine(Pt_ctrTopRight2, Pt_ctrLowerRight);     // right border
                    path.AddArc(arc_LowerRight, 360, 90);
                    path.AddLine(Pt_ctrLowerRight2, Pt_ctrLowerLeft);          // bottom border
                    path.AddArc(arc_LowerLeft, 90, 90);
                    path.AddLine(Pt_ctrLowerLeft2, Pt_ctrLeftTopLeft);
                    break;
            }

            return path;
        }

        /// <summary>
        /// Counts only Panel children in Controls order, skipping labels. Because the panels were
        /// added last group first, index 0 here is the panel of the last group, which is the
        /// reverse of the m_groupPanels slots.
        /// </summary>
        private Panel GetPanelFromGroupIndex(int groupIndex, ref bool bFound)
        {
            int count = -1;
            bFound = false;
            foreach(Control ctrl in this.Controls)
            {
                if (ctrl is Panel)
                {
                    count++;
                    if (count == m_groupPanels.Length - 1 - groupIndex)
                    {
                        bFound = true;
                        return (Panel)ctrl;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when no panel exists at the index.
        /// </summary>
        public Control GetGroupControl(int groupIndex)
        {
            bool bFound = false;
            Panel grpPanel = GetPanelFromGroupIndex(groupIndex, ref bFound);
            return grpPanel;
        }

        /// <summary>
        /// Returns the slot index with bFound set to true on a match. Without a match it returns
        /// Length-1 with bFound false, so callers must check bFound.
        /// </summary>
        private int GetGroupIndexFromPanel(Panel groupPanel, ref bool bFound)
        {
            int i = -1;
            bFound = false;
            foreach(Panel grpPanel in m_groupPanels)
            {
                if (grpPanel.Equals(groupPanel))
                {
                    bFound = true;
                    ++i;
                    break;
                }

                ++i;
            }

            return i;
        }

        /// <summary>
        /// Event for when radio button values or checkbox values change in the option grid. Control MUST really know what type of control is being created
        /// and how many controls are in each group of controls.
        /// </summary>
        /// <param name="sender">Control that has been checked or unchecked</param>
        private void HandleControlValueChange(object sender)
        {
            Control ctrl = (Control)sender;

            bool bFound = false;
            int groupIndex = GetGroupIndexFromPanel((Panel)ctrl.Parent, ref bFound);

            if (bFound)
            {
                if (GroupValueChanged != null)
                {
                    GroupValueChanged(groupIndex);
                }
            }
        }

        public delegate void GroupValueChangedEventHandler(int groupIndex);
        public event GroupValueChangedEventHandler GroupValueChanged;

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                if (ctrl.Tag != null)
                {
                    // The "NoEvent" tag suppresses GroupValueChanged during programmatic changes
                    // made by SetGroupEnable and ItemValue.Value. Any other Tag must be a string
                    // or this cast throws.
                    if ( ((string)ctrl.Tag).Equals("NoEvent"))
                    {
                        return;
                    }
                }
            }

            HandleControlValueChange(sender);
        }


        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                if (ctrl.Tag != null)
                {
                    if (((string)ctrl.Tag).Equals("NoEvent"))
                    {
                        return;
                    }
                }
            }

            HandleControlValueChange(sender);
        }

        /// <summary>
        /// Returns an array of item values which can be either true (checked) or false (not checked). 
        /// </summary>
        /// <param name="groupIndex">Group Index of item values being checked</param>
        /// <returns>If controls are radio buttons array of item values in a group are boolean checked/unchecked values. If index not found, none are checked.
        /// If controls are checkboxes, array of item values are boolean checked/unchecked values. If index not found, none are checked.</returns>
        public ItemValue[] GetItemValues(int groupIndex)
        {
            // The item count follows the swapped layout: each panel holds _Rows controls in
            // Vertical mode and _Columns in Horizontal mode.
            int itemCount = -1;
            switch (Orientation)
            {
                case OptionOrientation.Vertical :
                    itemCount = _Rows;
                    break;

                case OptionOrientation.Horizontal :
                    itemCount = _Columns;
                    break;

                default :
                    break;
            }



            ItemValue[] currentValues = new ItemValue[itemCount];

            bool bFound = false;
            Panel grpPanel = GetPanelFromGroupIndex(groupIndex, ref bFound);

            // Returns null, not an all-false array, when the group index does not match a panel.
            // Items follow the panel's Controls order, which is the reverse of creation order.
            if (bFound)
            {
                int index = 0;
                foreach (Control ctrl in grpPanel.Controls)
                {
                    currentValues[index] = new ItemValue(ctrl, index);
                    index ++;
                }
                return currentValues;
            }

            return null;
        }

        /// <summary>
        /// Enables or disables each item or control in a given group of controls on the option grid
        /// </summary>
        /// <param name="groupIndex">Group of controls to enable or disable</param>
        /// <param name="enabled">true enables the controls, false disables and unchecks radio buttons</param>
        public void SetGroupEnable(int groupIndex, bool enabled)
        {
            bool bFound = false;

            Panel grpPanel = GetPanelFromGroupIndex(groupIndex, ref bFound);
            if (bFound)
            {
                int index = 0;
                foreach (Control ctrl in grpPanel.Controls)
                {
                    ctrl.Enabled = enabled;
                    if (ctrl is RadioButton)
                    {
                        // Disabling a group unchecks its radio buttons. The tag stops
                        // GroupValueChanged from being raised, then it is cleared to null.
                        if (!ctrl.Enabled)
                        {
                            RadioButton radioBtn = ctrl as RadioButton;
                            radioBtn.Tag = "NoEvent";
                            radioBtn.Checked = false;
                            radioBtn.Tag = null;
                        }
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Option Grid orientation - Default is Vertical
        /// </summary>
        public enum OptionOrientation
        {
            /// <summary>
            /// Vertical displays groups stacked verticall with each group displayed top down
            /// </summary>
            Vertical,

            /// <summary>
            /// Horiztonal displays each group as a column of labels with subsequent groups stacked clockwise to the right of this column
            /// </summary>
            Horizontal
        };

        /// <summary>
        /// Support option grids of either Radio or Checkbox types - default is Radio
        /// </summary>
        public enum GridControlType
        {
            Radio,
            CheckBox
        }
    }
}
