/*
 * Provides an owner-drawn Windows Forms tab control in which each TabPage added to Controls gets a
 * clickable Tab header. The headers and pages sit in two lists, tabs and tabPages, whose indices
 * line up, and every selection, layout and removal path depends on that. Pages enter and leave
 * through the nested ControlCollection, which TabPageCollection wraps as an IList, so headers are
 * created, disposed and the selection repaired in one place. Setting SelectedIndex, directly or by
 * clicking a header, recolours the old and new headers, sizes and shows the page under the
 * headers, and rebuilds its clip Region. OnLayout places the headers and resizes the selected
 * page, and OnPaint draws the border as a rectangle, a rounded path or a clipped polygon.
 * Appearance setters push their values into every header through RefreshTabs, which also totals
 * header widths for FitToWidth.
 */
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Controls.TabControl
{
    /// <summary>
    /// An owner-painted UserControl whose pages and header tabs live in parallel lists; the
    /// Designer attribute attaches TabControlDesigner when it is edited in the forms designer.
    /// </summary>
    [Designer(typeof(TabControlDesigner))]
    public class TabControl : UserControl
    {
        /// <summary>
        /// IList view handed out by TabPages; it stores nothing itself and forwards to
        /// owner.Controls and owner.tabPages.
        /// </summary>
        private TabPageCollection tabPageCollection;
        /// <summary>
        /// Index into both tabs and tabPages of the shown page, -1 when none; Remove shifts the
        /// field directly so that moving positions never pass through the SelectedIndex setter.
        /// </summary>
        private int selectedIndex = -1;
        private Color selectedTabColor = SystemColors.HighlightText;

        private Orientation tabGradientOrientation;
        private Color selectedTabGradientStartColor = SystemColors.ControlLightLight;
        private Color selectedTabGradientEndColor = SystemColors.Highlight;
        private Color unselectedTabTextColor = SystemColors.GrayText;
        private Color unselectedTabGradientStartColor = SystemColors.ControlLightLight;
        private Color unselectedTabGradientEndColor = SystemColors.ControlDark;
        private Color unselectedTabBorderColor = SystemColors.InactiveBorder;
        private Color borderColor = SystemColors.WindowFrame;
        private float borderWidth = 1f;
        private Color backColorGradientStart;
        private Color backColorGradientEnd;
        private LinearGradientMode backColorGradientMode;
        /// <summary>
        /// With the default Arc style, ResetClipPathForTabControl leaves the control's own Region
        /// alone, and the border shape then depends on ArcStyle.
        /// </summary>
        private ClipStyle clipStyle = ClipStyle.Arc;
        /// <summary>
        /// Measured from the top of the client area, so OnPaint and ResetClipPathForSelectedTabPage
        /// subtract the header-adjusted top before using it.
        /// </summary>
        private int clipSize = 10;
        /// <summary>
        /// Corner radius in pixels for GetArcGraphicsPath; each arc is drawn inside a square twice
        /// this size.
        /// </summary>
        private int arcSize = 15;
        private ArcStyles arcStyle;
        /// <summary>
        /// None keeps all four corners square even when arcs are enabled.
        /// </summary>
        private AnchorStyles arcLocations = AnchorStyles.None;
        private ContentAlignment tabTextAlignment = ContentAlignment.MiddleCenter;
        private ContentAlignment tabAlignment = ContentAlignment.TopLeft;
        private int tabHorizontalPadding = 0;
        private int tabVerticalPadding = 0;
        private bool antiAliased;

        /// <summary>
        /// Index-aligned with tabs: tabs[i] is the header for tabPages[i]. ControlCollection.Add
        /// and Remove always change both lists together, and every lookup by index assumes they
        /// stay aligned.
        /// </summary>
        internal ArrayList tabPages = new ArrayList();
        internal ArrayList tabs = new ArrayList();

        /// <summary>
        /// Sum of header widths from the last RefreshTabs; FitToWidth lowers it as it trims tabs.
        /// </summary>
        protected int totalWidthOfAllTabs = 0;

        #region Constructors

        public TabControl()
        {
            // UserPaint with AllPaintingInWmPaint and DoubleBuffer makes OnPaintBackground and
            // OnPaint do all drawing through an off-screen buffer; ResizeRedraw repaints the whole
            // control on each resize so the border follows the new size.
            this.SetStyle(
                 ControlStyles.UserPaint |
                 ControlStyles.ResizeRedraw |
                 ControlStyles.SupportsTransparentBackColor |
                 ControlStyles.AllPaintingInWmPaint |
                 ControlStyles.DoubleBuffer, true);
            // Both gradient ends start equal to BackColor, so OnPaintBackground paints no gradient
            // until one of them is changed.
            BackColorGradientStart = this.BackColor;
            BackColorGradientEnd = this.BackColor;
            tabPageCollection = new TabPageCollection(this);
        }

        #endregion

        #region Properties

        [Category("Tab Control"), Description("The Tab Pages in the Tab Control")]
        public TabPageCollection TabPages
        {
            get
            {
                return tabPageCollection;
            }
        }

        [Category("Tab Control"), Description("The Zero-Based Index of the Selected Tab Page (-1 = No Tab Page is Selected)")]
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                // Assigning the current value does nothing and raises no SelectedIndexChanged.
                if (selectedIndex != value)
                {
                    // -1 is accepted and deselects; anything below -1 or at Count and above throws
                    // ArgumentException.
                    if ((value < -1) || (value >= tabPages.Count))
                        throw new ArgumentException("index is out of range");

                    this.SuspendLayout();

                    // Must run before the field changes, because it reads selectedIndex to find
                    // the old header and page to recolour and hide.
                    ClearCurrentTabPageSelection();

                    selectedIndex = value;

                    if (selectedIndex != -1)
                    {
                        // The header and page come from the same index because the two lists are
                        // kept aligned.
                        TabPage newPage = (TabPage)tabPages[selectedIndex];
                        Tab newTab = (Tab)tabs[selectedIndex];

                        newTab.Selected = true;
                        newTab.GradientStartColor = SelectedTabGradientStartColor;
                        newTab.GradientEndColor = SelectedTabGradientEndColor;
                        newTab.ForeColor = SelectedTabTextColor;

                        // The page fills the area inside the border below the headers; a 200x150
                        // client with 24-pixel headers gives (1, 24, 198, 125).
                        Rectangle newBounds = this.TabPageClientRectangle;
                        newPage.SetBounds(newBounds.X, newBounds.Y, newBounds.Width, newBounds.Height);
                        newPage.Visible = true;

                        // The clip Region is rebuilt for the newly shown page, because it is
                        // computed from that page's own rectangle.
                        ResetClipPathForSelectedTabPage();
                    }

                    // The event fires while layout is still suspended, after the new page is
                    // already visible.
                    this.OnSelectedIndexChanged(EventArgs.Empty);

                    this.ResumeLayout();
                }
            }
        }

        [Category("Tab Control"), Description("The Color of the Text in the Selected Tab")]
        public Color SelectedTabTextColor
        {
            get
            {
                return this.selectedTabColor;
            }
            set
            {
                // Like the other appearance setters, this pushes the value into every header
                // through RefreshTabs and then repaints.
                this.selectedTabColor = value;
                RefreshTabs();
                Invalidate();
            }
        }

        /// <summary>
        /// Shrinks the widest headers until their total fits maximumWidthAllowed, setting each
        /// trimmed one to show an ellipsis; RefreshTabs first re-measures every tab into
        /// totalWidthOfAllTabs. Widths 120, 80 and 60 (total 260) with a limit of 200 give a share
        /// of 200 / 3 = 66: the 120 tab is cut by min(54, 60) = 54 to 66 (total 206), then the 80
        /// tab by min(14, 6) = 6 to 74, and the total of 200 ends the loop.
        /// </summary>
        public void FitToWidth(int maximumWidthAllowed)
        {
            RefreshTabs();

            // A limit above the current total leaves the tabs untouched; an equal limit falls
            // through but stops at the first tab, because the remaining excess is zero.
            if (maximumWidthAllowed > totalWidthOfAllTabs)
                return;

            // Widths are captured before any MaximumTabWidth change, so sorting and trimming use
            // the measured widths.
            Dictionary<Tab, int> dict = new Dictionary<Tab, int>();
            foreach (Tab tab in tabs)
                dict.Add(tab, tab.Width);

            int maxTabWidth = maximumWidthAllowed / dict.Count;

            // Largest first: once a tab is already within the equal share, every smaller one is
            // too, so the else branch ends the method.
            foreach (KeyValuePair<Tab, int> key in dict.OrderBy(key => key.Value).Reverse())
            {
                // A tab is never cut below the equal share, nor by more than the excess still to
                // remove.
                int difference = Math.Min((key.Value - maxTabWidth), (totalWidthOfAllTabs - maximumWidthAllowed));
                if (difference > 0)
                {
                    key.Key.TrimmingStyle = StringTrimming.EllipsisCharacter;
                    key.Key.MaximumTabWidth = key.Value - difference;
                    // The total is adjusted arithmetically rather than re-measured, and
                    // RefreshTabs leaves MaximumTabWidth and TrimmingStyle as set here.
                    totalWidthOfAllTabs -= difference;
                }
                else
                    return;

                if (totalWidthOfAllTabs <= maximumWidthAllowed)
                    return;
            }
        }

        [Category("Tab Control"), Description("The gradient orientation to use when Coloring the Tab")]
        public Orientation TabGradientOrientation
        {
            get
            {
                return tabGradientOrientation;
            }
            set
            {
                tabGradientOrientation = value;
                RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Starting Color of the Gradient in the Selected Tab")]
        public Color SelectedTabGradientStartColor
        {
            get
            {
                return this.selectedTabGradientStartColor;
            }
            set
            {
                this.selectedTabGradientStartColor = value;
                RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Ending Color of the Gradient in the Selected Tab")]
        public Color SelectedTabGradientEndColor
        {
            get
            {
                return selectedTabGradientEndColor;
            }

            set
            {
                selectedTabGradientEndColor = value;
                RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Color of the Text in the Unselected Tabs")]
        public Color UnselectedTabTextColor
        {
            get
            {
                return unselectedTabTextColor;
            }
            set
            {
                unselectedTabTextColor = value;
                RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Starting Color of the Gradient in the Unselected Tabs")]
        public Color UnselectedTabGradientStartColor
        {
            get
            {
                return unselectedTabGradientStartColor;
            }
            set
            {
                unselectedTabGradientStartColor = value;
                RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Ending Color of the Gradient in the Unselected Tabs")]
        public Color UnselectedTabGradientEndColor
        {
            get
            {
                return unselectedTabGradientEndColor;
            }
            set
            {
                unselectedTabGradientEndColor = value;
                RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Border Color of an Unselected Tab")]
        public Color UnselectedTabBorderColor
        {
            get
            {
                return unselectedTabBorderColor;
            }
            set
            {
                unselectedTabBorderColor = value;
                RefreshTabs();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the border color that renders around the TabControl
        /// </summary>
        [Category("Tab Control"), Description("The Border Color of the Tab Control and the Selected Tab")]
        public Color BorderColor
        {
            get
            {
                return this.borderColor;
            }
            set
            {
                this.borderColor = value;
                this.RefreshTabs();
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the width of the border that renders around the TabControl
        /// </summary>
        [Category("Tab Control"), Description("The Border Width of the Tab Control and the Selected Tab")]
        public float BorderWidth
        {
            get
            {
                return this.borderWidth;
            }
            set
            {
                this.borderWidth = value;
                this.RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Starting Color of the Gradient Background")]
        public Color BackColorGradientStart
        {
            get
            {
                return backColorGradientStart;
            }
            set
            {
                backColorGradientStart = value;
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Ending Color of the Gradient Background")]
        public Color BackColorGradientEnd
        {
            get
            {
                return backColorGradientEnd;
            }
            set
            {
                backColorGradientEnd = value;
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Gradient Mode (Horizontal or Vertical) of the Gradient Background")]
        public LinearGradientMode BackColorGradientMode
        {
            get
            {
                return this.backColorGradientMode;
            }
            set
            {
                // Only Horizontal and Vertical are accepted; a diagonal mode throws
                // InvalidOperationException and leaves the current mode unchanged.
                if (value == LinearGradientMode.ForwardDiagonal || value == LinearGradientMode.BackwardDiagonal)
                    throw new InvalidOperationException("The TabControl does not support that gradient mode!");

                this.backColorGradientMode = value;

                Invalidate();
            }
        }


        /// <summary>
        /// Overridden so a font change reaches the existing headers, which CreateTabPageTab only
        /// copies the font into when they are made.
        /// </summary>
        [Category("Tab Control"), Description("The Font for the Tab Text")]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Total Amount of Space (in Pixels) Before, Before and After, or just After the Tab Text (depending on TabTextAlignment)")]
        public int TabHorizontalPadding
        {
            get
            {
                return tabHorizontalPadding;
            }
            set
            {
                tabHorizontalPadding = value;
                RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Total Amount of Space (in Pixels) Above, Above and Below, or just Below the Tab Text (depending on TabTextAlignment)")]
        public int TabVerticalPadding
        {
            get
            {
                return tabVerticalPadding;
            }
            set
            {
                tabVerticalPadding = value;
                RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Tab Text Alignment")]
        public ContentAlignment TabTextAlignment
        {
            get
            {
                return tabTextAlignment;
            }
            set
            {
                tabTextAlignment = value;
                RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("The Tab Alignment")]
        public ContentAlignment TabAlignment
        {
            get
            {
                return tabAlignment;
            }
            set
            {
                tabAlignment = value;
                RefreshTabs();
                Invalidate();
            }
        }

        [Category("Tab Control"), Description("Whether the Tab Control Borders and Text are Anti-aliased")]
        public bool AntiAliased
        {
            get
            {
                return antiAliased;
            }
            set
            {
                antiAliased = value;
                RefreshTabs();
                Invalidate();
            }
        }

        #region Clipping

        [Category("Tab Control"), Description("Whether the Tab Control Has a Clipped Border")]
        public ClipStyle ClipStyle
        {
            get
            {
                return this.clipStyle;
            }
            set
            {
                if (this.clipStyle != value)
                {
                    this.clipStyle = value;
                    Invalidate();
                }
            }
        }

        public event EventHandler ClipStyleChanged;
        protected virtual void OnClipStyleChanged()
        {
            ResetClipPath();
            Invalidate();

            if (this.ClipStyleChanged != null)
            {
                this.ClipStyleChanged(this, EventArgs.Empty);
            }
        }

        [Category("Tab Control"), Description("The Size of the Tab Control's Clipped Border")]
        public int ClipSize
        {
            get
            {
                return this.clipSize;
            }
            set
            {
                // An unchanged value is ignored, so no Region rebuild and no event.
                if (this.clipSize != value)
                {
                    this.clipSize = value;
                    this.OnClipSizeChanged();
                }
            }
        }

        public event EventHandler ClipSizeChanged;
        /// <summary>
        /// ResetClipPath runs before Invalidate so the repaint uses the new Regions; subscribers
        /// are told last.
        /// </summary>
        protected virtual void OnClipSizeChanged()
        {
            ResetClipPath();
            Invalidate();

            if (this.ClipSizeChanged != null)
            {
                this.ClipSizeChanged(this, EventArgs.Empty);
            }
        }

        #region Arcs

        [Category("Tab Control"), Description("Whether the Tab Control Has arcs on its Border")]
        public ArcStyles ArcStyle
        {
            get
            {
                return this.arcStyle;
            }
            set
            {
                if (this.arcStyle != value)
                {
                    this.arcStyle = value;
                    Invalidate();
                    this.OnArcStyleChanged();
                }
            }
        }

        public event EventHandler ArcStyleChanged;
        protected virtual void OnArcStyleChanged()
        {
            ResetClipPath();
            Invalidate();

            if (this.ArcStyleChanged != null)
            {
                this.ArcStyleChanged(this, EventArgs.Empty);
            }
        }

        [Category("Tab Control"), Description("The Size of the Tab Control's Arched Border")]
        public int ArcSize
        {
            get
            {
                return this.arcSize;
            }
            set
            {
                if (this.arcSize != value)
                {
                    this.arcSize = value;
                    this.OnArcSizeChanged();
                }
            }
        }

        public event EventHandler ArcSizeChanged;
        protected virtual void OnArcSizeChanged()
        {
            ResetClipPath();
            Invalidate();

            if (this.ArcSizeChanged != null)
            {
                this.ArcSizeChanged(this, EventArgs.Empty);
            }
        }

        [Category("Tab Control"), Description("Whether the Tab Control Has arcs on its Border")]
        public AnchorStyles ArcLocations
        {
            get
            {
                return this.arcLocations;
            }
            set
            {
                if (this.arcLocations != value)
                {
                    this.arcLocations = value;
                    Invalidate();
                    this.OnArcLocationsChanged();
                }
            }
        }

        public event EventHandler ArcLocationsChanged;
        protected virtual void OnArcLocationsChanged()
        {
            ResetClipPath();
            Invalidate();

            if (this.ArcLocationsChanged != null)
            {
                this.ArcLocationsChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #endregion

        #region Derived Properties

        /// <summary>
        /// Hidden from the property grid and from designer code generation; it is only a view over
        /// SelectedIndex.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TabPage SelectedTab
        {
            get
            {
                int index = this.SelectedIndex;

                // No selection maps to null.
                if (index == -1)
                    return (null);

                return ((TabPage)tabPages[index]);
            }
            set
            {
                // A page that is not in the list, or null, gives IndexOf -1, which clears the
                // selection instead of throwing.
                this.SelectedIndex = tabPages.IndexOf(value);
            }
        }

        #endregion

        #endregion

        #region Events

        public event EventHandler SelectedIndexChanged;
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (this.SelectedIndexChanged != null)
            {
                this.SelectedIndexChanged(this, e);
            }
        }

        #endregion

        #region Tab Methods

        /// <summary>
        /// Builds the header for a page about to be added, copying the current appearance settings
        /// with unselected colours. ControlCollection.Add calls it before the page joins tabPages,
        /// so tabPages.Count here is the count before the add.
        /// </summary>
        internal Tab CreateTabPageTab(TabPage tabPage)
        {
            Tab tab = new Tab();
            tab.SelectedBorderColor = BorderColor;
            tab.UnselectedBorderColor = UnselectedTabBorderColor;
            tab.GradientStartColor = UnselectedTabGradientStartColor;
            tab.GradientEndColor = UnselectedTabGradientEndColor;
            tab.Font = Font;
            tab.ForeColor = UnselectedTabTextColor;
            tab.HorizontalPadding = TabHorizontalPadding;
            tab.VerticalPadding = TabVerticalPadding;
            tab.TextAlignment = TabTextAlignment;
            tab.AntiAliased = AntiAliased;
            tab.Selected = false;
            tab.Text = tabPage.Text;
            // A lone header gets the default cursor and later ones the hand; when the second page
            // arrives (Count == 1 here) the first header is switched to the hand too, and Remove
            // switches it back once one page remains.
            tab.Cursor = tabPages.Count > 0 ? Cursors.Hand : Cursors.Default;
            if (tabPages.Count == 1)
                ((Tab)tabs[0]).Cursor = Cursors.Hand;
            tab.Click += new EventHandler(tab_Click);
            return (tab);
        }

        internal void DisposeTabPageTab(Tab tab)
        {
            // A new delegate with the same target and method matches the one attached in
            // CreateTabPageTab, so this detaches it before the header is disposed.
            tab.Click -= new EventHandler(tab_Click);
            tab.Dispose();
        }

        /// <summary>
        /// Used by the designer's hit test; returns true as soon as any header reports the point
        /// over it.
        /// </summary>
        internal bool IsMouseOverATab(Point point)
        {
            bool found = false;
            foreach (Tab tab in tabs)
            {
                if (tab.IsMouseOver(point))
                {
                    found = true;
                    break;
                }
            }

            return (found);
        }

        /// <summary>
        /// Re-applies every appearance setting to each header, choosing selected or unselected
        /// colours by comparing the page with SelectedTab, and re-totals header widths into
        /// totalWidthOfAllTabs. It walks TabPages by index and reads tabs[i], so it relies on both
        /// lists being aligned. It never changes the Selected flags; only the SelectedIndex setter
        /// and ClearCurrentTabPageSelection set those.
        /// </summary>
        internal void RefreshTabs()
        {
            this.totalWidthOfAllTabs = 0;

            TabPage selectedTabPage = this.SelectedTab;

            for (var i = 0; i < this.TabPages.Count; i++)
            {
                var tab = (Tab)tabs[i];

                if (this.TabPages[i] == selectedTabPage)
                {
                    tab.GradientStartColor = SelectedTabGradientStartColor;
                    tab.GradientEndColor = SelectedTabGradientEndColor;
                    tab.ForeColor = SelectedTabTextColor;
                    tab.ArcStyle = this.ArcStyle;
                    tab.GradientOrientation = this.TabGradientOrientation;
                }
                else
                {
                    tab.GradientStartColor = UnselectedTabGradientStartColor;
                    tab.GradientEndColor = UnselectedTabGradientEndColor;
                    tab.ForeColor = UnselectedTabTextColor;
                    tab.ArcStyle = this.ArcStyle;
                    tab.GradientOrientation = this.TabGradientOrientation;
                }

                tab.SelectedBorderColor = BorderColor;
                tab.UnselectedBorderColor = UnselectedTabBorderColor;
                tab.Font = Font;
                tab.HorizontalPadding = TabHorizontalPadding;
                tab.VerticalPadding = TabVerticalPadding;
                tab.TextAlignment = TabTextAlignment;
                tab.AntiAliased = AntiAliased;
                // Header text is re-read from the page, so a renamed page shows its new text after
                // the next RefreshTabs.
                tab.Text = this.TabPages[i].Text;

                // Read after all the settings above are applied, so the total uses each header's
                // width as it stands afterwards.
                totalWidthOfAllTabs += tab.Width;
            }
        }

        protected bool HasTabPages
        {
            get
            {
                return (this.TabPages.Count > 0);
            }
        }

        /// <summary>
        /// With pages, the border starts one pixel above the bottom of the first header, so the top
        /// border line lies on the header's bottom row; width and height are one less than the
        /// client's because DrawRectangle also draws the pixel at Right and Bottom. Client 200x150
        /// with 24-pixel headers gives (0, 23, 199, 126); without pages it is (0, 0, 199, 149). The
        /// first header's height stands for all of them.
        /// </summary>
        protected Rectangle BorderRectangle
        {
            get
            {
                Rectangle rc = this.ClientRectangle;

                if (this.HasTabPages)
                {
                    int tabHeight = ((Tab)tabs[0]).Height;

                    return (new Rectangle(rc.X, rc.Y + tabHeight - 1, rc.Width - 1, rc.Height - 1 - tabHeight + 1));
                }
                else
                    return (new Rectangle(rc.X, rc.Y, rc.Width - 1, rc.Height - 1));
            }
        }

        /// <summary>
        /// Inset by one pixel from the border's left and top; with the 200x150 example it is (1,
        /// 24, 198, 125), leaving the border lines at x 199 and y 149 uncovered.
        /// </summary>
        protected Rectangle TabPageClientRectangle
        {
            get
            {
                Rectangle rc = this.BorderRectangle;

                return (new Rectangle(rc.X + 1, rc.Y + 1, rc.Width - 1, rc.Height - 1));
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The clip Regions depend on ClientRectangle, so they are built once the control exists
        /// and again on every size change.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ResetClipPath();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ResetClipPath();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // A transparent BackColor is left to the base class so the parent shows through.
            if (this.BackColor == Color.Transparent)
            {
                base.OnPaintBackground(e);
                return;
            }

            // The gradient is painted only when there are no pages, the two colours differ and the
            // area has a positive size, since LinearGradientBrush rejects an empty rectangle.
            if (!this.HasTabPages &&
                (this.BackColorGradientStart != this.BackColorGradientEnd) &&
                (this.TabPageClientRectangle.Width > 0) &&
                (this.TabPageClientRectangle.Height > 0))
            {
                using (Brush brush = new LinearGradientBrush(
                    this.TabPageClientRectangle,
                    this.Enabled ?
                        this.BackColorGradientStart : RGBHSL.ModifySaturation(this.BackColorGradientStart, 0),
                    this.Enabled ?
                        this.BackColorGradientEnd : RGBHSL.ModifySaturation(this.BackColorGradientEnd, 0),
                    this.BackColorGradientMode))
                {
                    e.Graphics.FillRectangle(brush, this.TabPageClientRectangle);
                }

                return;
            }

            base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // A control shorter than a header would give the border rectangle a negative height,
            // so nothing is drawn.
            if (this.HasTabPages && (this.ClientRectangle.Height < ((Tab)tabs[0]).Height))
                return;

            if (this.AntiAliased)
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // The pen is disposed after drawing; its width comes from BorderWidth.
            using (Pen pen = new Pen(
                    this.Enabled ? this.BorderColor : RGBHSL.ModifySaturation(this.BorderColor, 0),
                    this.BorderWidth))
            {
                switch (this.ClipStyle)
                {
                    case ClipStyle.Arc:
                      
                        // Under ClipStyle.Arc, ArcStyles.Arc draws the rounded path and any other
                        // ArcStyle falls back to a plain rectangle.
                        switch (this.ArcStyle)
                        {
                            case ArcStyles.Arc:
                                this.DrawArcBasedBorder(e.Graphics, pen);
                                break;

                            default:
                                e.Graphics.DrawRectangle(pen, this.BorderRectangle);
                                break;
                        }
                        
                        break;

                    case ClipStyle.None:
                    case ClipStyle.Chamfer:

                        using (GraphicsPath path = new GraphicsPath())
                        {
                            // ClipSize counts from the client top but the border starts at
                            // BorderRectangle.Y, so only the part below it is cut: ClipSize 30
                            // with 24-pixel headers (Y = 23) clips 7 pixels, while ClipSize 10
                            // lies within the header row and a plain rectangle is drawn.
                            if (this.ClipSize > this.BorderRectangle.Y)
                            {
                                ClippedRectangle clippedRect = new ClippedRectangle(BorderRectangle, this.ClipStyle, this.ClipSize - this.BorderRectangle.Y);
                                path.AddPolygon(clippedRect.Points);
                                e.Graphics.DrawPath(pen, path);
                            }
                            else
                                e.Graphics.DrawRectangle(pen, this.BorderRectangle);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Overridable border drawing for the Arc case; the path is disposed as soon as it is
        /// drawn.
        /// </summary>
        protected virtual void DrawArcBasedBorder(Graphics g, Pen pen)
        {
            using (GraphicsPath path = GetArcGraphicsPath(this.BorderRectangle, this.ArcLocations, this.ArcSize))
            {
                g.DrawPath(pen, path);
            }
        }

        /// <summary>
        /// Builds a clockwise outline of borderRectangle that starts at the top-left, swapping
        /// chosen corners for quarter arcs of radius arcSize drawn in squares of side 2 * arcSize.
        /// A single side (Top, Bottom, Left, Right) rounds both corners on that side, a two-side
        /// pair rounds only the corner they share, None keeps all four square, and any other
        /// combination rounds all four. The caller owns the returned path and must dispose it; both
        /// callers here do so with using.
        /// </summary>
        public static GraphicsPath GetArcGraphicsPath(Rectangle borderRectangle, AnchorStyles arcLocations, int arcSize)
        {
            GraphicsPath path = new GraphicsPath();

            // With arcSize 15 and a border of (0, 23, 199, 126), the top-left square is (0, 23,
            // 30, 30) and the bottom-right one is (169, 119, 30, 30).
            Rectangle topLeftRect = new Rectangle(borderRectangle.Left, borderRectangle.Top, arcSize * 2, arcSize * 2);
            Rectangle topRightRect = new Rectangle(borderRectangle.Right - (arcSize * 2), borderRectangle.Top, arcSize * 2, arcSize * 2);
            Rectangle bottomLeftRect = new Rectangle(borderRectangle.Left, borderRectangle.Bottom - (arcSize * 2), arcSize * 2, arcSize * 2);
            Rectangle bottomRightRect = new Rectangle(borderRectangle.Right - (arcSize * 2), borderRectangle.Bottom - (arcSize * 2), arcSize * 2, arcSize * 2);

            // Each pair marks where a corner's arc meets the straight edges: for the top-left
            // corner, arcSize down the left edge and arcSize along the top edge.
            Point topLeftTopPoint = new Point(borderRectangle.Left, borderRectangle.Top + arcSize);
            Point topLeftBottomPoint = new Point(borderRectangle.Left + arcSize, borderRectangle.Top);

            Point topRightTopPoint = new Point(borderRectangle.Right - arcSize, borderRectangle.Top);
            Point topRightBottomPoint = new Point(borderRectangle.Right, borderRectangle.Top + arcSize);

            Point bottomRightTopPoint = new Point(borderRectangle.Right, borderRectangle.Bottom - arcSize);
            Point bottomRightBottomPoint = new Point(borderRectangle.Right - arcSize, borderRectangle.Bottom);

            Point bottomLeftTopPoint = new Point(borderRectangle.Left + arcSize, borderRectangle.Bottom);
            Point bottomLeftBottomPoint = new Point(borderRectangle.Left, borderRectangle.Bottom - arcSize);

            Point topLeftCornerPoint = new Point(borderRectangle.Left, borderRectangle.Top);
            Point topRightCornerPoint = new Point(borderRectangle.Right, borderRectangle.Top);
            Point bottomRightCornerPoint = new Point(borderRectangle.Right, borderRectangle.Bottom);
            Point bottomLeftCornerPoint = new Point(borderRectangle.Left, borderRectangle.Bottom);

            switch (arcLocations)
            {
                case AnchorStyles.None:
                    path.AddLine(topLeftCornerPoint, topRightCornerPoint);
                    path.AddLine(topRightCornerPoint, bottomRightCornerPoint);
                    path.AddLine(bottomRightCornerPoint, bottomLeftCornerPoint);
                    path.AddLine(bottomLeftCornerPoint, topLeftCornerPoint);
                    break;

                case AnchorStyles.Top | AnchorStyles.Left:
                    // Angles are degrees measured clockwise from the positive x axis: 180 starts
                    // on the left edge and sweeps 90 to the top edge; 270, 360 and 90 serve the
                    // other corners in turn.
                    path.AddArc(topLeftRect, 180, 90);
                    path.AddLine(topLeftBottomPoint, topRightCornerPoint);
                    path.AddLine(topRightCornerPoint, bottomRightCornerPoint);
                    path.AddLine(bottomRightCornerPoint, bottomLeftCornerPoint);
                    path.AddLine(bottomLeftCornerPoint, topLeftTopPoint);
                    break;

                case AnchorStyles.Top | AnchorStyles.Right:
                    path.AddLine(topLeftCornerPoint, topRightTopPoint);
                    path.AddArc(topRightRect, 270, 90);
                    path.AddLine(topRightBottomPoint, bottomRightCornerPoint);
                    path.AddLine(bottomRightCornerPoint, bottomLeftCornerPoint);
                    path.AddLine(bottomLeftCornerPoint, topLeftCornerPoint);
                    break;

                case AnchorStyles.Bottom | AnchorStyles.Left:
                    path.AddLine(topLeftCornerPoint, topRightCornerPoint);
                    path.AddLine(topRightCornerPoint, bottomRightCornerPoint);
                    path.AddLine(bottomRightCornerPoint, bottomLeftTopPoint);
                    path.AddArc(bottomLeftRect, 90, 90);
                    path.AddLine(bottomLeftBottomPoint, topLeftCornerPoint);
                    break;

                case AnchorStyles.Bottom | AnchorStyles.Right:
                    path.AddLine(topLeftCornerPoint, topRightCornerPoint);
                    path.AddLine(topRightCornerPoint, bottomRightTopPoint);
                    // 360 points the same way as 0, so this arc starts on the right edge and
                    // sweeps down to the bottom.
                    path.AddArc(bottomRightRect, 360, 90);
                    path.AddLine(bottomRightBottomPoint, bottomLeftCornerPoint);
                    path.AddLine(bottomLeftCornerPoint, topLeftCornerPoint);
                    break;

                case AnchorStyles.Top:
                    path.AddArc(topLeftRect, 180, 90);
                    path.AddLine(topLeftBottomPoint, topRightTopPoint);
                    path.AddArc(topRightRect, 270, 90);
                    path.AddLine(topRightBottomPoint, bottomRightCornerPoint);
                    path.AddLine(bottomRightCornerPoint, bottomLeftCornerPoint);
                    path.AddLine(bottomLeftCornerPoint, topLeftTopPoint);
                    break;

                case AnchorStyles.Bottom:
                    path.AddLine(topLeftCornerPoint, topRightCornerPoint);
                    path.AddLine(topRightCornerPoint, bottomRightTopPoint);
                    path.AddArc(bottomRightRect, 360, 90);
                    path.AddLine(bottomRightBottomPoint, bottomLeftTopPoint);
                    path.AddArc(bottomLeftRect, 90, 90);
                    path.AddLine(bottomLeftBottomPoint, topLeftCornerPoint);
                    break;

                case AnchorStyles.Right:
                    path.AddLine(topLeftCornerPoint, topRightTopPoint);
                    path.AddArc(topRightRect, 270, 90);
                    path.AddLine(topRightBottomPoint, bottomRightTopPoint);
                    path.AddArc(bottomRightRect, 360, 90);
                    path.AddLine(bottomRightBottomPoint, bottomLeftCornerPoint);
                    path.AddLine(bottomLeftCornerPoint, topLeftCornerPoint);
                    break;

                case AnchorStyles.Left:
                    path.AddArc(topLeftRect, 180, 90);
                    path.AddLine(topLeftBottomPoint, topRightCornerPoint);
                    path.AddLine(topRightCornerPoint, bottomRightCornerPoint);
                    path.AddLine(bottomRightCornerPoint, bottomLeftTopPoint);
                    path.AddArc(bottomLeftRect, 90, 90);
                    path.AddLine(bottomLeftBottomPoint, topLeftTopPoint);
                    break;

                // Reached for combinations such as Top | Bottom or all four flags.
                default:
                    path.AddArc(topLeftRect, 180, 90);
                    path.AddLine(topLeftBottomPoint, topRightTopPoint);
                    path.AddArc(topRightRect, 270, 90);
                    path.AddLine(topRightBottomPoint, bottomRightTopPoint);
                    path.AddArc(bottomRightRect, 360, 90);
                    path.AddLine(bottomRightBottomPoint, bottomLeftTopPoint);
                    path.AddArc(bottomLeftRect, 90, 90);
                    path.AddLine(bottomLeftBottomPoint, topLeftTopPoint);
                    break;
            }

            return (path);
        }

        /// <summary>
        /// Runs the base layout first, then places the headers and resizes the selected page while
        /// layout is suspended.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            this.SuspendLayout();
            LayoutTabs();
            LayoutTabPages();
            this.ResumeLayout();
        }

        /// <summary>
        /// Swaps in the nested ControlCollection so every Controls.Add, Remove and Clear goes
        /// through the TabPage handling.
        /// </summary>
        protected override Control.ControlCollection CreateControlsInstance()
        {
            return (new ControlCollection(this));
        }

        #endregion

        #region Private

        private void LayoutTabs()
        {
            // This guard also keeps tabs[tabs.Count - 1] below within range.
            if (!this.HasTabPages)
                return;

            Rectangle rc = this.ClientRectangle;

            switch (this.TabAlignment)
            {
                case ContentAlignment.TopLeft:
                    {
                        // The first header sits 20 pixels in, with 5 pixels between headers:
                        // widths 60 and 80 put them at x 20 and 85.
                        int curX = 20;

                        for (int i = 0; i < this.tabs.Count; i++)
                        {
                            Tab tab = (Tab)tabs[i];
                            tab.Location = new Point(curX, 0);
                            curX += tab.Width + 5;
                        }
                    }
                    break;

                // The last header sits flush with the client's right edge and each earlier one
                // directly to its left, with no gap; any other TabAlignment value leaves header
                // locations as they are.
                case ContentAlignment.TopRight:
                    {
                        Tab prevTab = (Tab)tabs[tabs.Count - 1];
                        prevTab.Location = new Point(rc.Right - prevTab.Width, 0);

                        for (int i = tabs.Count - 2; i >= 0; i--)
                        {
                            Tab curTab = (Tab)tabs[i];
                            curTab.Location = new Point(prevTab.Left - curTab.Width, 0);
                            prevTab = curTab;
                        }
                    }
                    break;
            }
        }

        private void LayoutTabPages()
        {
            // With no selection there is nothing to size; hidden pages keep their old bounds.
            if (!this.HasTabPages || ((this.SelectedIndex == -1)))
                return;

            Rectangle newBounds = this.TabPageClientRectangle;

            // Runs on every layout so the selected page follows the control when it is resized.
            SelectedTab.SetBounds(newBounds.X, newBounds.Y, newBounds.Width, newBounds.Height);
            SelectedTab.Visible = true;
        }

        /// <summary>
        /// Undoes the selection at the current selectedIndex by giving its header unselected
        /// colours and hiding its page, without changing the index; the SelectedIndex setter calls
        /// it before storing the new value.
        /// </summary>
        private void ClearCurrentTabPageSelection()
        {
            int index = this.SelectedIndex;

            if (index == -1)
                return;

            Tab tab = (Tab)tabs[index];
            tab.Selected = false;
            tab.GradientStartColor = UnselectedTabGradientStartColor;
            tab.GradientEndColor = UnselectedTabGradientEndColor;
            tab.ForeColor = UnselectedTabTextColor;

            TabPage page = (TabPage)tabPages[index];
            page.Visible = false;
        }

        /// <summary>
        /// The control's Region is rebuilt before the selected page's Region.
        /// </summary>
        private void ResetClipPath()
        {
            ResetClipPathForTabControl();
            ResetClipPathForSelectedTabPage();
        }

        private void ResetClipPathForTabControl()
        {
            // With ClipStyle.Arc the control's Region is not touched; other styles replace it with
            // the ClippedRectangle polygon over the whole client area.
            switch (this.ClipStyle)
            {
                case ClipStyle.Arc:
                    break;

                default:
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        ClippedRectangle clippedRect = new ClippedRectangle(this.ClientRectangle, this.ClipStyle, this.ClipSize);
                        path.AddPolygon(clippedRect.Points);

                        // A Region holds a GDI+ handle, so the previous one is disposed before it
                        // is replaced.
                        if (this.Region != null)
                            this.Region.Dispose();

                        this.Region = new Region(path);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clips the shown page to match the control's border: the arc path over its
        /// DisplayRectangle for ClipStyle.Arc, otherwise a clipped or plain rectangle over its
        /// ClientRectangle, with ClipSize offset by the page's top as in OnPaint. Hidden pages keep
        /// whatever Region they were last given.
        /// </summary>
        private void ResetClipPathForSelectedTabPage()
        {
            int index = this.SelectedIndex;

            if (index == -1)
                return;

            TabPage tabPage = (TabPage)tabPages[index];

            switch (ClipStyle)
            {
                case ClipStyle.Arc:
                    // DisplayRectangle is in the page's own coordinates, which is how a Region is
                    // applied.
                    using (GraphicsPath path = GetArcGraphicsPath(tabPage.DisplayRectangle, this.ArcLocations, this.ArcSize))
                    {
                        if (tabPage.Region != null)
                            tabPage.Region.Dispose();

                        tabPage.Region = new Region(path);
                    }

                    break;
                default:
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        // The page starts at TabPageClientRectangle.Y (24 with 24-pixel headers),
                        // so ClipSize 30 leaves 6 pixels to cut at the page's own top-left.
                        if (this.ClipSize > this.TabPageClientRectangle.Y)
                        {
                            ClippedRectangle clippedRect = new ClippedRectangle(tabPage.ClientRectangle, this.ClipStyle, this.ClipSize - this.TabPageClientRectangle.Y);
                            path.AddPolygon(clippedRect.Points);
                        }
                        else
                            path.AddRectangle(tabPage.ClientRectangle);

                        if (tabPage.Region != null)
                            tabPage.Region.Dispose();

                        tabPage.Region = new Region(path);
                    }
                    break;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// A header's index in tabs is also its page's index, so a click selects that page;
        /// clicking the header that is already selected changes nothing.
        /// </summary>
        private void tab_Click(object sender, EventArgs e)
        {
            Tab tab = (Tab)sender;
            this.SelectedIndex = tabs.IndexOf(tab);
        }

        #endregion

        #region ControlCollection

        public class ControlCollection : Control.ControlCollection
        {
            TabControl owner;

            public ControlCollection(TabControl owner) : base(owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Non-page controls are added as usual. A page is hidden, given a header, and appended
            /// to both lists before either control joins the collection, so anything reacting to
            /// the add already sees the lists aligned. Adding a page does not select it.
            /// </summary>
            public override void Add(Control value)
            {
                if (!(value is TabPage))
                {
                    base.Add(value);
                    return;
                }

                TabPage tabPage = (TabPage)value;
                // Pages start hidden; only the SelectedIndex setter and LayoutTabPages show one.
                tabPage.Visible = false;

                Tab tab = this.owner.CreateTabPageTab(tabPage);
                this.owner.tabs.Add(tab);
                this.owner.tabPages.Add(tabPage);

                this.owner.SuspendLayout();
                // The header goes in before its page, with layout suspended so both are in place
                // before layout resumes.
                base.Add(tab);
                base.Add(tabPage);
                this.owner.ResumeLayout();
                this.owner.Invalidate();

                // At design time, a page without a site is added to the owner's container so the
                // designer tracks it; pages that already have a site are skipped.
                if ((this.owner.Site != null) && (tabPage.Site == null))
                {
                    this.owner.Site.Container.Add(tabPage);
                }
            }

            /// <summary>
            /// Only TabPage values are accepted: other controls throw ArgumentException, and a page
            /// that isn't in this control is ignored. If the removed page is selected, selection
            /// moves to a neighbour first, so that page's header and visibility are reset while the
            /// indices are still valid.
            /// </summary>
            public override void Remove(Control value)
            {
                if (!(value is TabPage))
                    throw new ArgumentException("Unable to remove control from control collection! Invalid type!");

                TabPage tabPage = (TabPage)value;
                int index = owner.tabPages.IndexOf(tabPage);

                if (index == -1)
                    return;

                this.owner.SuspendLayout();

                if (index == this.owner.SelectedIndex)
                {
                    // The last remaining page leaves no selection; otherwise the previous page is
                    // chosen, or the next one when the first page is removed. With pages A, B and
                    // C and A selected, B is selected at index 1 and then shifts to 0 below.
                    if (this.owner.tabPages.Count == 1)
                        this.owner.SelectedIndex = -1;
                    else
                    {
                        if (index == 0)
                            this.owner.SelectedIndex = 1;
                        else
                            this.owner.SelectedIndex = index - 1;
                    }
                }

                Tab tab = (Tab)owner.tabs[index];

                base.Remove(tab);
                base.Remove(tabPage);

                this.owner.tabs.RemoveAt(index);
                this.owner.tabPages.RemoveAt(index);

                // Only the position of the selected page moved, so the field is changed directly;
                // the setter would first clear whichever page now sits at the old index.
                if (this.owner.selectedIndex > index)
                    this.owner.selectedIndex--;

                // The header is disposed only after it has left both the collection and the lists.
                this.owner.DisposeTabPageTab(tab);

                // With one page left, its header goes back to the default cursor, as
                // CreateTabPageTab gives a lone header.
                if (this.owner.tabPages.Count == 1)
                    ((Tab)owner.tabs[0]).Cursor = Cursors.Default;

                this.owner.ResumeLayout();
                this.owner.Invalidate();
            }

            /// <summary>
            /// Removes pages from last to first through Remove, so each index is still valid while
            /// the list shrinks; non-page child controls stay in the collection.
            /// </summary>
            public override void Clear()
            {
                this.owner.SuspendLayout();

                ArrayList tabPages = this.owner.tabPages;

                for (int i = tabPages.Count - 1; i >= 0; i--)
                {
                    this.Remove((TabPage)tabPages[i]);
                }

                this.owner.ResumeLayout();
            }
        }

        #endregion

        #region TabPageCollection

        /// <summary>
        /// IList view over owner.tabPages; adds and removes go through owner.Controls so headers
        /// are created and disposed with their pages. Index assignment and Insert are unsupported,
        /// so pages can only be appended.
        /// </summary>
        public class TabPageCollection : IList
        {
            TabControl owner;

            public TabPageCollection(TabControl owner)
            {
                if (owner == null)
                    throw new ArgumentNullException("owner");

                this.owner = owner;
            }

            #region Public Methods

            /// <summary>
            /// A null array throws before anything is added; each element then goes through Add in
            /// array order, so a null element throws partway through the loop.
            /// </summary>
            public void AddRange(TabPage[] tabPages)
            {
                if (tabPages == null)
                {
                    throw new ArgumentNullException("argument was null");
                }

                using (new LayoutSentry(this.owner, true))
                {
                    for (int i = 0; i < tabPages.Length; i++)
                    {
                        TabPage tabPage = tabPages[i];
                        this.Add(tabPage);
                    }
                }
            }

            #endregion


            #region Properties

            bool IList.IsFixedSize
            {
                get
                {
                    return false;
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public virtual TabPage this[int index]
            {
                get
                {
                    return ((TabPage)this.owner.tabPages[index]);
                }

                set
                {
                    // Always throws, and the object indexer below ends here for TabPage values
                    // too.
                    throw new NotSupportedException();
                }
            }

            object IList.this[int index]
            {
                get
                {
                    return this[index];
                }

                set
                {
                    if (value is TabPage)
                    {
                        this[index] = (TabPage)value;
                        return;
                    }
                    throw new ArgumentException("value");
                }
            }

            #endregion

            #region IList Interface

            public void Add(TabPage tabPage)
            {
                if (tabPage == null)
                    throw new ArgumentNullException("argument was null");

                // Goes through the owner's ControlCollection, which creates the header and keeps
                // both lists aligned.
                this.owner.Controls.Add(tabPage);
            }

            int IList.Add(object value)
            {
                if (value is TabPage)
                {
                    this.Add((TabPage)value);
                    // The new page's position is looked up after the add.
                    return (this.IndexOf((TabPage)value));
                }

                throw new ArgumentException("value");
            }

            public virtual void Clear()
            {
                // Routed to ControlCollection.Clear, which removes only pages and their headers.
                this.owner.Controls.Clear();
            }

            public bool Contains(TabPage tabPage)
            {
                if (tabPage == null)
                {
                    throw new ArgumentNullException("argument was null");
                }

                return (this.IndexOf(tabPage) != -1);
            }

            bool IList.Contains(object value)
            {
                // A value that is not a TabPage gives false instead of throwing.
                return ((value is TabPage) ? this.Contains((TabPage)value) : false);
            }

            public int IndexOf(TabPage tabPage)
            {
                if (tabPage == null)
                {
                    throw new ArgumentNullException("argument was null");
                }

                for (int index = 0; index < this.Count; ++index)
                {
                    // Reference comparison; the first matching position is returned.
                    if (this[index] == tabPage)
                        return (index);
                }

                return -1;
            }

            int IList.IndexOf(object value)
            {
                if (value is TabPage)
                {
                    return (this.IndexOf((TabPage)value));
                }
                else
                {
                    return -1;
                }
            }

            /// <summary>
            /// Not supported; pages can only be appended at the end.
            /// </summary>
            void IList.Insert(int index, object value)
            {
                throw new NotSupportedException();
            }

            public void Remove(TabPage tabPage)
            {
                if (tabPage == null)
                {
                    throw new ArgumentNullException("argument was null");
                }

                // Removal through the owner's ControlCollection also disposes the header and moves
                // the selection if this page was selected.
                this.owner.Controls.Remove(tabPage);
            }

            /// <summary>
            /// Values that are not pages are ignored here, whereas IList.Add throws for them.
            /// </summary>
            void IList.Remove(object value)
            {
                if (value is TabPage)
                {
                    this.Remove((TabPage)value);
                }
            }

            public void RemoveAt(int index)
            {
                // The index is into this collection, so the page is looked up here and removed
                // through owner.Controls along with its Tab.
                this.Remove(this[index]);
            }

            #endregion

            #region ICollection Members

            [Browsable(false)]
            public int Count
            {
                get
                {
                    // Counts pages only; headers and other child controls are not included.
                    return (this.owner.tabPages.Count);
                }
            }

            bool ICollection.IsSynchronized
            {
                get
                {
                    return (false);
                }
            }

            object ICollection.SyncRoot
            {
                get
                {
                    return (this);
                }
            }

            /// <summary>
            /// Copies a snapshot array of the pages; with no pages nothing is copied and
            /// destination isn't read.
            /// </summary>
            void ICollection.CopyTo(Array destination, int index)
            {
                if (this.Count > 0)
                {
                    System.Array.Copy(
                        ((System.Array)this.owner.tabPages.ToArray(typeof(TabPage))),
                        0,
                        destination,
                        index,
                        this.Count);
                }
            }

            #endregion

            #region IEnumerable Interface

            /// <summary>
            /// Enumerates the live internal list, so pages must not be added or removed during
            /// enumeration; ArrayList's enumerator throws InvalidOperationException after a change.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return (this.owner.tabPages.GetEnumerator());
            }
            #endregion
        }
        #endregion
    }
}
