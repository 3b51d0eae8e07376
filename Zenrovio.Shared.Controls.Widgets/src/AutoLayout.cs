namespace Zenrovio.Shared.Controls.Widgets
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// An implementation of <see cref="LayoutEngine"/> that provides the same automatic layout functionality that the old PowerPacks
    /// ArtLayoutManager did through extended properties. In addition to the Container and Item properties that this
    /// layout engine supports, it also includes support for <see cref="ControlLayoutInformation"/> for more advanced container-dependent
    /// layout options.
    /// </summary>
    [ProvideProperty("LayoutMode", typeof(Control))]
    [ProvideProperty("LeftPadding", typeof(Control))]
    [ProvideProperty("RightPadding", typeof(Control))]
    [ProvideProperty("TopPadding", typeof(Control))]
    [ProvideProperty("BottomPadding", typeof(Control))]
    [ProvideProperty("PerColumnRightPadding", typeof(Control))]
    [ProvideProperty("SizeMode", typeof(Control))]
    [ProvideProperty("LeftMargin", typeof(Control))]
    [ProvideProperty("RightMargin", typeof(Control))]
    [ProvideProperty("TopMargin", typeof(Control))]
    [ProvideProperty("BottomMargin", typeof(Control))]
    [ProvideProperty("Row", typeof(Control))]
    [ProvideProperty("Column", typeof(Control))]
    public class AutoLayout : LayoutEngine
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoLayout"/> class.
        /// </summary>
        public AutoLayout()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoLayout"/> class.
        /// </summary>
        /// <param name="container">The <see cref="IContainer"/> that will own the layout engine instance.</param>
        public AutoLayout(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Returns the value of the extended property LeftPadding for the specified control.
        /// </summary>
        /// <param name="container">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Container")]
        [DefaultValue(0)]
        public int GetLeftPadding(Control container)
        {
            return ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).leftPadding;
        }

        /// <summary>
        /// Sets the value of the extended property LeftPadding for the specified control.
        /// </summary>
        /// <param name="container">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetLeftPadding(Control container, int value)
        {
            ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).leftPadding = value;
            container.PerformLayout(container, "LeftPadding");
        }

        /// <summary>
        /// Returns the value of the extended property RightPadding for the specified control.
        /// </summary>
        /// <param name="container">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Container")]
        [DefaultValue(0)]
        public int GetRightPadding(Control container)
        {
            return ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).rightPadding;
        }

        /// <summary>
        /// Sets the value of the extended property RightPadding for the specified control.
        /// </summary>
        /// <param name="container">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetRightPadding(Control container, int value)
        {
            ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).rightPadding = value;
            container.PerformLayout(container, "RightPadding");
        }

        /// <summary>
        /// Returns the value of the extended property TopPadding for the specified control.
        /// </summary>
        /// <param name="container">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Container")]
        [DefaultValue(0)]
        public int GetTopPadding(Control container)
        {
            return ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).topPadding;
        }

        /// <summary>
        /// Sets the value of the extended property TopPadding for the specified control.
        /// </summary>
        /// <param name="container">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetTopPadding(Control container, int value)
        {
            ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).topPadding = value;
            container.PerformLayout(container, "TopPadding");
        }

        /// <summary>
        /// Returns the value of the extended property BottomPadding for the specified control.
        /// </summary>
        /// <param name="container">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Container")]
        [DefaultValue(0)]
        public int GetBottomPadding(Control container)
        {
            return ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).bottomPadding;
        }

        /// <summary>
        /// Sets the value of the extended property BottomPadding for the specified control.
        /// </summary>
        /// <param name="container">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetBottomPadding(Control container, int value)
        {
            ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).bottomPadding = value;
            container.PerformLayout(container, "BottomPadding");
        }

        /// <summary>
        /// Returns the value of the extended property PerColumnRightPadding for the specified control.
        /// </summary>
        /// <param name="container">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Container")]
        [DefaultValue(0)]
        public int GetPerColumnRightPadding(Control container)
        {
            return ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).perColumnRightPadding;
        }

        /// <summary>
        /// Sets the value of the extended property PerColumnRightPadding for the specified control.
        /// </summary>
        /// <param name="container">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetPerColumnRightPadding(Control container, int value)
        {
            ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).perColumnRightPadding = value;
            container.PerformLayout(container, "PerColumnRightPadding");
        }

        /// <summary>
        /// Returns the value of the extended property LayoutMode for the specified control.
        /// </summary>
        /// <param name="container">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Container")]
        [DefaultValue(ContainerLayoutMode.None)]
        public ContainerLayoutMode GetLayoutMode(Control container)
        {
            return ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).layoutMode;
        }

        /// <summary>
        /// Sets the value of the extended property LayoutMode for the specified control.
        /// </summary>
        /// <param name="container">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetLayoutMode(Control container, ContainerLayoutMode value)
        {
            ((AutoLayoutContainerProperties)this.GetContainerProperties(container)).layoutMode = value;
            container.PerformLayout(container, "LayoutMode");
        }

        /// <summary>
        /// Returns the value of the extended property SizeMode for the specified control.
        /// </summary>
        /// <param name="item">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Item")]
        [DefaultValue(ItemSizeMode.FixedSize)]
        public ItemSizeMode GetSizeMode(Control item)
        {
            return ((AutoLayoutItemProperties)this.GetItemProperties(item)).sizeMode;
        }

        /// <summary>
        /// Sets the value of the extended property SizeMode for the specified control.
        /// </summary>
        /// <param name="item">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetSizeMode(Control item, ItemSizeMode value)
        {
            ((AutoLayoutItemProperties)this.GetItemProperties(item)).sizeMode = value;
            if (item.Parent != null)
            {
                item.Parent.PerformLayout(item, "SizeMode");
            }
        }

        /// <summary>
        /// Returns the value of the extended property LeftMargin for the specified control.
        /// </summary>
        /// <param name="control">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Item")]
        [DefaultValue(0)]
        public int GetLeftMargin(Control control)
        {
            return ((AutoLayoutItemProperties)this.GetItemProperties(control)).leftMargin;
        }

        /// <summary>
        /// Sets the value of the extended property LeftMargin for the specified control.
        /// </summary>
        /// <param name="control">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetLeftMargin(Control control, int value)
        {
            ((AutoLayoutItemProperties)this.GetItemProperties(control)).leftMargin = value;
            if (control.Parent != null)
            {
                control.Parent.PerformLayout(control, "LeftMargin");
            }
        }

        /// <summary>
        /// Returns the value of the extended property Row for the specified control.
        /// </summary>
        /// <param name="control">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Item")]
        [DefaultValue(-1)]
        public int GetRow(Control control)
        {
            return ((AutoLayoutItemProperties)this.GetItemProperties(control)).row;
        }

        /// <summary>
        /// Returns the value of the extended property Column for the specified control.
        /// </summary>
        /// <param name="control">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Item")]
        [DefaultValue(-1)]
        public int GetColumn(Control control)
        {
            return ((AutoLayoutItemProperties)this.GetItemProperties(control)).column;
        }

        /// <summary>
        /// Sets the value of the extended property Row for the specified control.
        /// </summary>
        /// <param name="control">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetRow(Control control, int value)
        {
            ((AutoLayoutItemProperties)this.GetItemProperties(control)).row = value;
            if (control.Parent != null)
            {
                control.Parent.PerformLayout(control, "Row");
            }
        }

        /// <summary>
        /// Sets the value of the extended property Column for the specified control.
        /// </summary>
        /// <param name="control">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetColumn(Control control, int value)
        {
            ((AutoLayoutItemProperties)this.GetItemProperties(control)).column = value;
            if (control.Parent != null)
            {
                control.Parent.PerformLayout(control, "Column");
            }
        }

        /// <summary>
        /// Returns the value of the extended property RightMargin for the specified control.
        /// </summary>
        /// <param name="control">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Item")]
        [DefaultValue(0)]
        public int GetRightMargin(Control control)
        {
            return ((AutoLayoutItemProperties)this.GetItemProperties(control)).rightMargin;
        }

        /// <summary>
        /// Sets the value of the extended property RightMargin for the specified control.
        /// </summary>
        /// <param name="control">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetRightMargin(Control control, int value)
        {
            ((AutoLayoutItemProperties)this.GetItemProperties(control)).rightMargin = value;
            if (control.Parent != null)
            {
                control.Parent.PerformLayout(control, "RightMargin");
            }
        }

        /// <summary>
        /// Returns the value of the extended property TopMargin for the specified control.
        /// </summary>
        /// <param name="control">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Item")]
        [DefaultValue(0)]
        public int GetTopMargin(Control control)
        {
            return ((AutoLayoutItemProperties)this.GetItemProperties(control)).topMargin;
        }

        /// <summary>
        /// Sets the value of the extended property TopMargin for the specified control.
        /// </summary>
        /// <param name="control">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetTopMargin(Control control, int value)
        {
            ((AutoLayoutItemProperties)this.GetItemProperties(control)).topMargin = value;
            if (control.Parent != null)
            {
                control.Parent.PerformLayout(control, "TopMargin");
            }
        }

        /// <summary>
        /// Returns the value of the extended property BottomMargin for the specified control.
        /// </summary>
        /// <param name="control">The control whose property is to be returned.</param>
        /// <returns>The value of the extended property.</returns>
        [Category("Layout Item")]
        [DefaultValue(0)]
        public int GetBottomMargin(Control control)
        {
            return ((AutoLayoutItemProperties)this.GetItemProperties(control)).bottomMargin;
        }

        /// <summary>
        /// Sets the value of the extended property BottomMargin for the specified control.
        /// </summary>
        /// <param name="control">The control whose value is to be set.</param>
        /// <param name="value">The value to set.</param>
        public void SetBottomMargin(Control control, int value)
        {
            ((AutoLayoutItemProperties)this.GetItemProperties(control)).bottomMargin = value;
            if (control.Parent != null)
            {
                control.Parent.PerformLayout(control, "BottomMargin");
            }
        }

        /// <summary>
        /// Value of the Win32 WM_SETREDRAW message; wParam 0 suspends painting of a window and 1
        /// resumes it.
        /// </summary>
        private const int WM_SETREDRAW = 0xB;

        [DllImport("user32", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Suspends redraw of the node while its children are moved, so intermediate positions are
        /// not painted. Top-level controls (no parent) are skipped, so a form is never frozen.
        /// Reading Handle creates the window handle if it does not exist yet.
        /// </summary>
        private void BeginUpdate(Control node)
        {
            if (node.Parent != null)
            {
                SendMessage(node.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Creates a new instance of the specialized <see cref="ItemProperties"/> class for the specified control.
        /// </summary>
        /// <param name="control">The control to create properties for.</param>
        /// <returns>The new instance of <see cref="ItemProperties"/>.</returns>
        protected override ItemProperties CreateItemProperties(Control control)
        {
            return new AutoLayoutItemProperties();
        }

        /// <summary>
        /// Creates a new instance of the specialized <see cref="ContainerProperties"/> class for the specified control.
        /// </summary>
        /// <param name="control">The control to create properties for.</param>
        /// <returns>The new instance of <see cref="ContainerProperties"/>.</returns>
        protected override ContainerProperties CreateContainerProperties(Control control)
        {
            return new AutoLayoutContainerProperties();
        }

        /// <summary>
        /// Counterpart of BeginUpdate, with the same parent check so that every suspend is matched
        /// by a resume. Repainting is left to the Invalidate(true) call in LayoutCallback.
        /// </summary>
        private void EndUpdate(Control node)
        {
            if (node.Parent != null)
            {
                SendMessage(node.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            }
        }

        /// <summary>
        /// Runs Stage 1 on every visible child at most once per parent pass. The ref flag is shared
        /// by all callers in LayoutTreeStage1, so whichever step needs sized children first
        /// triggers the recursion and later calls do nothing. Hidden children are never laid out.
        /// </summary>
        private void EnsureChildLayout(Control node, ref bool childrenProcessed)
        {
            if (!childrenProcessed)
            {
                // The flag is set before the HasChildren check, so a childless node also counts as
                // processed.
                childrenProcessed = true;
                if (!node.HasChildren)
                {
                    return;
                }

                foreach (Control child in node.Controls)
                {
                    if (child.Visible)
                    {
                        this.LayoutTreeStage1(child);
                    }
                }
            }
        }

        /// <summary>
        /// Engine-wide flag: true from the moment a callback has been queued until it runs. It
        /// collapses bursts of Layout events into a single deferred pass.
        /// </summary>
        private bool layoutDirty;
        /// <summary>
        /// True while LayoutCallback is positioning controls. Moving a child raises Layout events
        /// on its parent, and OnLayout ignores those so the engine does not queue itself again.
        /// </summary>
        private bool inLayout;

        /// <summary>
        /// Deferred layout pass posted through BeginInvoke. Only the first registered container is
        /// used, and the walk climbs to its root, so one pass lays out the whole tree whichever
        /// control asked. If no container is registered, nothing happens.
        /// </summary>
        private void LayoutCallback()
        {
            if (this.layoutDirty)
            {
                // Cleared before the layout runs, so a change made during the pass can queue a
                // fresh callback.
                this.layoutDirty = false;
                this.inLayout = true;
                try
                {
                    IEnumerator containerEnumerator = this.ContainerControls.GetEnumerator();
                    if (containerEnumerator.MoveNext())
                    {
                        Control node = containerEnumerator.Current as Control;

                        // Look for the topmost parent so we can start the layout from the top.  This will find the parent that
                        // is supposed to have the LayoutEngine on it, and any children will inherit it through CommonProperties.GetLayoutEngine.
                        for (Control parent = node.Parent; parent != null; parent = parent.Parent)
                        {
                            node = parent;
                        }

                        this.LayoutTreeStage1(node);
                        // Repaints the whole tree once, after painting was suspended per node
                        // during the pass.
                        node.Invalidate(true);
                    }
                }
                finally
                {
                    // Reset in finally so that an exception during layout cannot leave the engine
                    // ignoring all future Layout events.
                    this.inLayout = false;
                }
            }
        }
        /// <summary>
        /// Groups the controls that have a Column set (anything other than -1) by column number, in
        /// ascending order. Controls with no column are ignored, and hidden controls are included.
        /// Within a column, controls keep their z-order from Controls. Each column records its
        /// total height and its widest control.
        /// </summary>
        private SortedList GetVerticallyCenteredControlInfo(Control node)
        {
            SortedList columnInfo = new SortedList(10);
            foreach (Control child in node.Controls)
            {
                AutoLayoutItemProperties controlProperties = (AutoLayoutItemProperties)this.GetItemProperties(child);

                if (controlProperties.column != -1)
                {
                    CenteredColumnInformation centeredColumnInfo = null;
                    if (!columnInfo.Contains(controlProperties.column))
                    {
                        centeredColumnInfo = new CenteredColumnInformation(controlProperties.column);
                        columnInfo.Add(controlProperties.column, centeredColumnInfo);
                    }
                    else
                    {
                        centeredColumnInfo = columnInfo[controlProperties.column] as CenteredColumnInformation;
                    }

                    centeredColumnInfo.Controls.Add(child);
                    centeredColumnInfo.IncrementHeight(child.Height);
                    centeredColumnInfo.CheckForMaxWidth(child.Width);
                }
            }
            return columnInfo;
        }

        /// <summary>
        /// Row counterpart of GetVerticallyCenteredControlInfo: groups by Row (ignoring -1), in
        /// ascending row order, and records the total width and the tallest control of each row.
        /// </summary>
        private SortedList GetCenteredControlInfo(Control node)
        {
            SortedList rowInfo = new SortedList(10);
            foreach (Control child in node.Controls)
            {
                AutoLayoutItemProperties controlProperties = (AutoLayoutItemProperties)this.GetItemProperties(child);

                if (controlProperties.row != -1)
                {
                    CenteredRowInformation centeredRowInfo = null;
                    if (!rowInfo.Contains(controlProperties.row))
                    {
                        centeredRowInfo = new CenteredRowInformation(controlProperties.row);
                        rowInfo.Add(controlProperties.row, centeredRowInfo);
                    }
                    else
                    {
                        centeredRowInfo = rowInfo[controlProperties.row] as CenteredRowInformation;
                    }

                    centeredRowInfo.Controls.Add(child);
                    centeredRowInfo.IncrementWidth(child.Width);
                    centeredRowInfo.CheckForMaxHeight(child.Height);
                }
            }
            return rowInfo;
        }

        /// <summary>
        /// Places each column's controls from topPadding downward with no gap between them. Each
        /// control is centered horizontally within the column's MaxWidth, and columns advance by
        /// MaxWidth plus perColumnRightPadding. Columns are packed, so a gap in the column numbers
        /// leaves no space.
        /// </summary>
        private void LayoutVerticallyToppedControls(Control node, SortedList columnInfo, int leftOffset, AutoLayoutContainerProperties containerProps)
        {
            foreach (CenteredColumnInformation columnInformation in columnInfo.Values)
            {
                if (columnInformation != null && columnInformation.Controls.Count != 0)
                {
                    int controlTopOffset = containerProps.topPadding;
                    foreach (Control child in columnInformation.Controls)
                    {
                        child.Top = controlTopOffset;
                        // Centers the control within the column width using integer division; for
                        // example, MaxWidth 100 and a width of 75 give an offset of 12.
                        child.Left = leftOffset + (columnInformation.MaxWidth - child.Width) / 2;
                        controlTopOffset += child.Height;
                    }
                    leftOffset += columnInformation.MaxWidth + containerProps.perColumnRightPadding;
                }
            }
        }

        /// <summary>
        /// Like LayoutVerticallyToppedControls, but each column is centered vertically within the
        /// node.
        /// </summary>
        private void LayoutVerticallyCenteredControls(Control node, SortedList columnInfo, int leftOffset, AutoLayoutContainerProperties containerProps)
        {
            foreach (CenteredColumnInformation columnInformation in columnInfo.Values)
            {
                if (columnInformation != null && columnInformation.Controls.Count != 0)
                {
                    // Example: Height 200, column height 120, topPadding 10, bottomPadding 10 give
                    // (200-120-20)/2 = 30. The padding is subtracted, not added as an offset, so
                    // topPadding shifts the column upward rather than down.
                    int controlTopOffset = (node.Height - columnInformation.Height - containerProps.topPadding - containerProps.bottomPadding) / 2;
                    foreach (Control child in columnInformation.Controls)
                    {
                        child.Top = controlTopOffset;
                        child.Left = leftOffset + (columnInformation.MaxWidth - child.Width) / 2;
                        controlTopOffset += child.Height;
                    }
                    leftOffset += columnInformation.MaxWidth + containerProps.perColumnRightPadding;
                }
            }
        }

        /// <summary>
        /// Lays each row out left to right with no gap between controls, the row centered
        /// horizontally. Rows stack downward from topOffset by their tallest control. Controls are
        /// top-aligned within a row, not vertically centered.
        /// </summary>
        private void LayoutCenteredControls(Control node, SortedList rowInfo, int topOffset, AutoLayoutContainerProperties containerProps)
        {
            foreach (CenteredRowInformation rowInformation in rowInfo.Values)
            {
                if (rowInformation != null && rowInformation.Controls.Count != 0)
                {
                    // Example: Width 300, row width 180, leftPadding 10 and rightPadding 10 give
                    // (300-180-20)/2 = 50. This can go negative when the row is wider than the
                    // node.
                    int controlLeftOffset = (node.Width - rowInformation.Width - containerProps.leftPadding - containerProps.rightPadding) / 2;
                    foreach (Control child in rowInformation.Controls)
                    {
                        child.Left = controlLeftOffset;
                        child.Top = topOffset;
                        controlLeftOffset += child.Width;
                    }
                    topOffset += rowInformation.MaxHeight;
                }
            }
        }

        /// <summary>
        /// Stage 1:
        /// 1) Visit each node recursively and layout children or fill based on current properties.
        /// 2) Allow each child to complete Stage 1 before resizing if the next rule is not one of the Content
        ///     rules.
        /// If the Content rules are in play, do not resize the node, but LayoutTreeStage2() will be called at the
        /// appropriate time.
        /// </summary>
        private void LayoutTreeStage1(Control node)
        {
            // Every path through this method reaches the finally block, so each BeginUpdate is
            // paired with an EndUpdate.
            this.BeginUpdate(node);
            try
            {
                // Save these properties off because they can change as we call LayoutTreeStage2
                ItemSizeMode sizeMode = ((AutoLayoutItemProperties)this.GetItemProperties(node)).sizeMode;
                AutoLayoutContainerProperties containerProps = (AutoLayoutContainerProperties)this.GetContainerProperties(node);
                ContainerLayoutMode mode = containerProps.layoutMode;
                // Shared by all the EnsureChildLayout calls below, so children run Stage 1 at most
                // once per call of this method.
                bool childrenProcessed = false;

                if (node.HasChildren)
                {
                    switch (mode)
                    {
                        case ContainerLayoutMode.VerticalFlow:
                            {
                                // Flow layouts need the children's final sizes before stacking
                                // them, so the children are laid out first. The centering modes
                                // read child sizes without doing this; their children are laid out
                                // only at the end of this method.
                                this.EnsureChildLayout(node, ref childrenProcessed);
                                int y = containerProps.topPadding;

                                foreach (Control childControl in node.Controls)
                                {
                                    if (childControl.Visible)
                                    {
                                        AutoLayoutItemProperties childProperties = (AutoLayoutItemProperties)this.GetItemProperties(childControl);
                                        ItemSizeMode childSizeMode = childProperties.sizeMode;

                                        childControl.Left = containerProps.leftPadding + childProperties.leftMargin;
                                        childControl.Top = y + childProperties.topMargin;

                                        // The next control starts below this one's bottom margin.
                                        // Top margin plus height plus bottom margin are all
                                        // consumed.
                                        y = childControl.Top + childControl.Height + childProperties.bottomMargin;

                                        if (childSizeMode == ItemSizeMode.FillContainerFixed)
                                        {
                                            // The width is set only after y has advanced, so it
                                            // does not affect stacking. Stage 2 later overwrites
                                            // it with the fill width. If the node has no minimum
                                            // size, Size.Empty gives a width of 0.
                                            childControl.Width = ControlLayoutInformation.GetMinimumSize(node).Width;
                                        }
                                    }
                                }
                                break;
                            }

                        case ContainerLayoutMode.HorizontalFlow:
                            {
                                this.EnsureChildLayout(node, ref childrenProcessed);
                                int x = containerProps.leftPadding;

                                foreach (Control childControl in node.Controls)
                                {
                                    if (childControl.Visible)
                                    {
                                        AutoLayoutItemProperties childProperties = (AutoLayoutItemProperties)this.GetItemProperties(childControl);
                                        ItemSizeMode childSizeMode = childProperties.sizeMode;

                                        childControl.Top = containerProps.topPadding + childProperties.topMargin;
                                        childControl.Left = x + childProperties.leftMargin;

                                        // Horizontal counterpart of the VerticalFlow step: the
                                        // next control starts after this one's right margin.
                                        x = childControl.Left + childControl.Width + childProperties.rightMargin;

                                        if (childSizeMode == ItemSizeMode.FillContainerFixed)
                                        {
                                            // The height is set after x has advanced. Stage 2
                                            // later replaces it with the fill height.
                                            childControl.Height = ControlLayoutInformation.GetMinimumSize(node).Height;
                                        }
                                    }
                                }
                                break;
                            }
                        case ContainerLayoutMode.CenteringFlow:
                            {
                                // Rows are stacked from topPadding and each row is centered
                                // horizontally.
                                SortedList rowInfo = this.GetCenteredControlInfo(node);
                                int topOffset = containerProps.topPadding;
                                this.LayoutCenteredControls(node, rowInfo, topOffset, containerProps);
                                break;
                            }
                        case ContainerLayoutMode.FullCenteringFlow:
                            {
                                SortedList rowInfo = this.GetCenteredControlInfo(node);
                                int totalHeight = 0;
                                foreach (CenteredRowInformation row in rowInfo.Values)
                                {
                                    totalHeight += row.MaxHeight;
                                }

                                // Vertical centering ignores topPadding. Example: Height 200,
                                // bottomPadding 20, rows totalling 100 give (200-20-100)/2 = 40.
                                int topOffset = (node.Height - containerProps.bottomPadding - totalHeight) / 2;
                                this.LayoutCenteredControls(node, rowInfo, topOffset, containerProps);
                                break;
                            }
                        case ContainerLayoutMode.VerticalCenteringFlow:
                            {
                                SortedList columnInfo = this.GetVerticallyCenteredControlInfo(node);
                                int totalWidth = 0;
                                foreach (CenteredColumnInformation column in columnInfo.Values)
                                {
                                    // perColumnRightPadding is also added after the last column,
                                    // so the centered block is shifted left by half of that value.
                                    totalWidth += column.MaxWidth + containerProps.perColumnRightPadding;
                                }

                                // Example: Width 400 with two 100-wide columns and 20 of padding
                                // each gives totalWidth 240, so the columns start at 80.
                                int leftOffset = (node.Width - totalWidth) / 2;
                                this.LayoutVerticallyCenteredControls(node, columnInfo, leftOffset, containerProps);
                                break;
                            }
                        case ContainerLayoutMode.VerticalTopFlow:
                            {
                                SortedList columnInfo = this.GetVerticallyCenteredControlInfo(node);
                                int totalWidth = 0;
                                foreach (CenteredColumnInformation column in columnInfo.Values)
                                {
                                    totalWidth += column.MaxWidth + containerProps.perColumnRightPadding;
                                }

                                // Same horizontal centering as VerticalCenteringFlow; only the
                                // vertical placement differs.
                                int leftOffset = (node.Width - totalWidth) / 2;
                                this.LayoutVerticallyToppedControls(node, columnInfo, leftOffset, containerProps);
                                break;
                            }
                    }
                }

                // Sizing runs after the children have been positioned, because the Contents modes
                // measure how far the children extend.
                switch (sizeMode)
                {
                    case ItemSizeMode.FillContainerContents:
                    case ItemSizeMode.Contents:
                        {
                            if (node.HasChildren)
                            {
                                // Needed when the mode was None or a centering mode, since those
                                // have not laid out the children yet.
                                this.EnsureChildLayout(node, ref childrenProcessed);
                                Size newSize = Size.Empty;
                                foreach (Control childControl in node.Controls)
                                {
                                    if (childControl.Visible)
                                    {
                                        AutoLayoutItemProperties childProperties = (AutoLayoutItemProperties)this.GetItemProperties(childControl);
                                        // The size grows to the furthest right and bottom edge
                                        // plus that child's margin and the container's padding.
                                        // Left and top padding are already included in the child
                                        // positions.
                                        if (childControl.Right + childProperties.rightMargin + containerProps.rightPadding > newSize.Width)
                                        {
                                            newSize.Width = childControl.Right + childProperties.rightMargin + containerProps.rightPadding;
                                        }
                                        if (childControl.Bottom + childProperties.bottomMargin + containerProps.bottomPadding > newSize.Height)
                                        {
                                            newSize.Height = childControl.Bottom + childProperties.bottomMargin + containerProps.bottomPadding;
                                        }
                                    }
                                }
                                // Skips the resize when there are no visible children, or none
                                // extends past zero, so the node keeps its current size.
                                if (newSize != Size.Empty)
                                {
                                    node.ClientSize = newSize;
                                }
                            }
                            else
                            {
                                // A leaf sized by Contents gets its measured size, for example
                                // text size for a Button, TextBox or Label. The preferred size is
                                // applied to ClientSize, not to Size.
                                node.ClientSize = ControlLayoutInformation.GetPreferredSize(node);
                            }
                            break;
                        }
                    case ItemSizeMode.MaximumSize:
                        {
                            Size maximumSize = ControlLayoutInformation.GetMaximumSize(node);
                            if (maximumSize != Size.Empty)
                            {
                                // With no IControlLayoutInformation, this is int.MaxValue in both
                                // directions, so the node is given a huge Size.
                                node.Size = maximumSize;
                            }
                            break;
                        }
                    case ItemSizeMode.MinimumSize:
                        {
                            Size minimumSize = ControlLayoutInformation.GetMinimumSize(node);
                            // Only a Button leaf or an IControlLayoutInformation control has a
                            // minimum; everything else returns Size.Empty and keeps its size.
                            if (minimumSize != Size.Empty)
                            {
                                node.ClientSize = minimumSize;
                            }
                            break;
                        }
                    case ItemSizeMode.FixedSize:
                        {
                            // No-op
                            break;
                        }
                }

                // Deferred to Stage 2
                if (mode != ContainerLayoutMode.None)
                {
                    // Runs after this node has its final size, because fill widths and heights
                    // come from node.ClientSize.
                    this.LayoutTreeStage2(node);
                }

                // Guarantees that children are laid out even when no mode or size step required
                // it, for example with None and FixedSize.
                this.EnsureChildLayout(node, ref childrenProcessed);
            }
            finally
            {
                this.EndUpdate(node);
            }
        }

        /// <summary>
        /// Stage 2:
        /// 1) Visit each node recursively and resize children based on ItemSizeMode.Fill usage.
        /// </summary>
        private void LayoutTreeStage2(Control node)
        {
            if (!node.HasChildren)
            {
                return;
            }

            AutoLayoutContainerProperties containerProps = (AutoLayoutContainerProperties)this.GetContainerProperties(node);

            foreach (Control child in node.Controls)
            {
                AutoLayoutItemProperties childProperties = (AutoLayoutItemProperties)this.GetItemProperties(child);
                ItemSizeMode childSizeMode = childProperties.sizeMode;

                if (childSizeMode == ItemSizeMode.FillContainerFixed || childSizeMode == ItemSizeMode.FillContainerContents)
                {
                    if (containerProps.layoutMode == ContainerLayoutMode.VerticalFlow)
                    {
                        // Example: ClientSize width 300, left and right padding 10 each, and
                        // margins 5 each give a width of 270.
                        child.Width = node.ClientSize.Width - containerProps.rightPadding - containerProps.leftPadding - childProperties.leftMargin -
                            childProperties.rightMargin;
                    }
                    else if (containerProps.layoutMode == ContainerLayoutMode.HorizontalFlow)
                    {
                        child.Height = node.ClientSize.Height - containerProps.bottomPadding - containerProps.topPadding - childProperties.topMargin -
                            childProperties.bottomMargin;
                    }
                }

                this.LayoutTreeStage2(child);
            }
        }

        /// <summary>
        /// Binds the specified <see cref="Control"/> with this layout engine.  Should only be called from one of the <see cref="ItemProperties"/>
        /// "set" methods.
        /// </summary>
        /// <param name="item">The control to bind.</param>
        protected override void OnBindControl(Control item)
        {
            item.TextChanged += this.OnItemChanged;
            base.OnBindControl(item);
        }

        /// <summary>
        /// Only content-sized items depend on their text, so other size modes ignore text changes
        /// to avoid needless passes.
        /// </summary>
        private void OnItemChanged(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            ItemSizeMode sizeMode = ((AutoLayoutItemProperties)this.GetItemProperties(control)).sizeMode;
            if (sizeMode == ItemSizeMode.Contents || sizeMode == ItemSizeMode.FillContainerContents)
            {
                if (control.Parent != null)
                {
                    control.Parent.PerformLayout(control, "Text");
                }
            }
        }

        /// <summary>
        /// Computes the layout.
        /// </summary>
        /// <param name="sender">The container.</param>
        /// <param name="e">The information about a <see cref="Layout"/> event.</param>
        protected override void OnLayout(object sender, LayoutEventArgs e)
        {
            // Ignores the Layout events raised by this engine's own moves and resizes during
            // LayoutCallback.
            if (this.inLayout)
            {
                return;
            }

            ((AutoLayoutContainerProperties)this.GetContainerProperties((Control)sender)).layoutDirty = true;

            // At most one callback is queued at a time. It is posted with BeginInvoke, so sender
            // must already have a window handle.
            if (!this.layoutDirty)
            {
                this.layoutDirty = true;
                ((Control)sender).BeginInvoke(new MethodInvoker(this.LayoutCallback));
            }
        }

        /// <summary>
        /// Unbinds the specified <see cref="Control"/> from this layout engine.
        /// </summary>
        /// <param name="item">The control to unbind.</param>
        protected override void OnUnbindControl(Control item)
        {
            item.TextChanged -= this.OnItemChanged;
            base.OnUnbindControl(item);
        }

        /// <summary>
        /// Performs the layout of a container and its child controls.
        /// </summary>
        public void PerformLayout()
        {
            // Requests a deferred pass through the first registered container. If no container is
            // registered, this does nothing.
            IEnumerator containerEnumerator = this.ContainerControls.GetEnumerator();
            if (containerEnumerator.MoveNext())
            {
                Control container = containerEnumerator.Current as Control;
                this.OnLayout(container, new LayoutEventArgs(null, null));
            }
        }

        private class AutoLayoutItemProperties : ItemProperties
        {
            internal int leftMargin;
            internal int rightMargin;
            internal int topMargin;
            internal int bottomMargin;
            internal ItemSizeMode sizeMode;
            /// <summary>
            /// -1 means the control takes no part in row centering.
            /// </summary>
            internal int row = -1;
            /// <summary>
            /// -1 means the control takes no part in column centering.
            /// </summary>
            internal int column = -1;
        }

        private class AutoLayoutContainerProperties : ContainerProperties
        {
            internal int leftPadding;
            internal int rightPadding;
            internal int topPadding;
            internal int bottomPadding;
            internal bool layoutDirty;
            internal ContainerLayoutMode layoutMode;
            internal int perColumnRightPadding;
        }
    }
}
