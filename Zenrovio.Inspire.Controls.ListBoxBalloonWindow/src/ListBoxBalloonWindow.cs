using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using Zenrovio.Shared.Controls.BalloonWindow;
using System.ComponentModel;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.ListBoxBalloonWindow
{
	/// <summary>
	/// Summary description for ListBoxBalloonWindow.
	/// </summary>
	public class ListBoxBalloonWindow : BalloonWindow
	{
        /// <summary>
        /// This event handler is provided to determine if cancelling the selected item is prohibited.
        /// This bit of client functionality is needed as setting the selected item can cause a new FDSR action window
        /// to appear.  Thus the balloon window must be hidden prior to setting the new instrument side.
        /// However setting the balloon window to closed sets the bookmarked item to null.  This prevents
        /// the program from making the second axis wrench selection.  To overcome these client issues an
        /// AllowCancel function must be set on this ballon.  
        /// </summary>
        public delegate void AllowCancel(out bool cancelled);

        
        private KeyboardAwareListBox keyboardAwareListBox;
        private System.ComponentModel.Container components;
        private int m_selectedIndexInInstrument;
        private Side m_instrumentSide;
        private SideBySideManagerProxy m_SideBySideManagerProxy;
        private int m_navigationIndex = -1;
        private Color m_selectedColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonSelectedItemBackgroundColor);
        private Color m_navigateColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonNavigationItemBackgroundColor);
        private Color m_navigateSelectedColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonNavigationAndSelectedItemBackgroundColor);

        private ListBoxBalloonWindow m_tandemListBoxBalloonWindow;
        private const int minListboxMargin = 3;

        private ListBoxBalloonWindow()
        {
        }

        public ListBoxBalloonWindow(Side instrumentSide, SideBySideManagerProxy sideBySideManagerProxy)
        {
            m_instrumentSide = instrumentSide;
            m_SideBySideManagerProxy = sideBySideManagerProxy;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            BorderColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonBorderColor);
            BackColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonBackgroundColor);

            keyboardAwareListBox.Font = FontTheme.GetFont(ThemeFont.MemoryBalloon);
            keyboardAwareListBox.ForeColor = ColorTheme.GetColor(ThemeColor.ControlText);

            keyboardAwareListBox.DrawMode = DrawMode.OwnerDrawFixed;
            keyboardAwareListBox.DrawItem += new DrawItemEventHandler(keyboardAwareListBox_DrawItem);
            keyboardAwareListBox.MouseMove += new MouseEventHandler(keyboardAwareListBox_MouseMove);

            keyboardAwareListBox.TabPressed += new EventHandler(keyboardAwareListBox_TabPressed);
            keyboardAwareListBox.EnterPressed += new EventHandler(keyboardAwareListBox_EnterPressed);
            keyboardAwareListBox.EscPressed += new EventHandler(keyboardAwareListBox_EscPressed);
            keyboardAwareListBox.Click += new EventHandler(keyboardAwareListBox_Click);

            ShadowColor = Color.FromArgb(111, 111, 111);
            Shadow = false;
        }


        /// <summary>
        /// Show at least one item.  If more than one is shown, one should be selected.
        /// </summary>
        /// <param name="balloonOwner"></param>
        /// <param name="showOnlySelectedItem"></param>
        /// <param name="setFocus">Should the listbox be given control focus when shown?</param>
        /// <param name="buddyBalloon">Has to be assigned here as we update a lot of properties in here are would have to start over
        /// to update these properties after the buddy balloon has been shown.  Otherwise the anchor will be done to wrong
        /// control</param>
        public void Show(
            Control balloonOwner,
            bool showOnlySelectedItem,
            bool setFocus,
            ListBoxBalloonWindow buddyBalloon)
        {
            // Kept fully transparent while items, size and anchor are rebuilt so the intermediate
            // layouts are never seen; restored to 1 at the end.
            this.Opacity = 0;
            SetBalloonOwner(balloonOwner);
            m_tandemListBoxBalloonWindow = buddyBalloon;

            // A window that is already visible still has both handlers attached; detach them so
            // the rebuild below neither bookmarks items nor hides the window, and so they are not
            // attached twice at the end.
            if (this.Visible)
            {
                this.keyboardAwareListBox.SelectedIndexChanged -= keyboardAwareListBox_SelectedIndexChanged;
                this.keyboardAwareListBox.KillFocusEvent -= keyboardAwareListBox_KillFocusEvent;
            }

            this.SuspendLayout();

            // clear out any previous settings
            base.TargetControl = null;
            base.Timeout = 0;
            base.ResetLayout();
            keyboardAwareListBox.Items.Clear();

            // add the side by side items to the listbox balloon window
            if (showOnlySelectedItem == true)
            {
                // Only the first item chosen for this side or for both sides is added. If none
                // matches, the list stays empty and the window shrinks to its margins.
                foreach (InstrumentListItem instrumentListItem in m_SideBySideManagerProxy.GetListItems(this.m_instrumentSide))
                {
                    if (instrumentListItem.SelectedSide == m_instrumentSide ||
                        instrumentListItem.SelectedSide == Side.Binaural)
                    {
                        keyboardAwareListBox.Items.Add(instrumentListItem);
                        keyboardAwareListBox.SelectedItem = instrumentListItem;
                        break;
                    }
                }
            }
            else
            {
                // Every item is listed; when several match this side, the last match ends up
                // selected.
                foreach (InstrumentListItem instrumentListItem in m_SideBySideManagerProxy.GetListItems(this.m_instrumentSide))
                {
                    keyboardAwareListBox.Items.Add(instrumentListItem);
 
                    if (instrumentListItem.SelectedSide == m_instrumentSide ||
                        instrumentListItem.SelectedSide == Side.Binaural)
                    {
                        keyboardAwareListBox.SelectedItem = instrumentListItem;
                    }
                }
            }
            
            // Index of the item matching this side when shown; DrawItem paints it in the
            // "selected" colours even while mouse or keyboard navigation highlights another row.
            // -1 when no item matched or the list is empty.
            m_selectedIndexInInstrument = keyboardAwareListBox.SelectedIndex;

            // assign the width to match the longest line
            float width = 0;
            float height = 0;

            using (Graphics g = keyboardAwareListBox.CreateGraphics())
            {
                // Width is the widest of the left and right texts over all items, so the size does
                // not change when the other side's text is drawn. Height is the sum of the item
                // heights, so no scrollbar is needed.
                for (int i = 0; i < keyboardAwareListBox.Items.Count; i++)
                {
                    float sizeRight = g.MeasureString(((InstrumentListItem)keyboardAwareListBox.Items[i]).RightText, keyboardAwareListBox.Font).Width;
                    float sizeLeft = g.MeasureString(((InstrumentListItem)keyboardAwareListBox.Items[i]).LeftText, keyboardAwareListBox.Font).Width;

                    if (sizeRight > width)
                    {
                        width = sizeRight;
                    }

                    if (sizeLeft > width)
                    {
                        width = sizeLeft;
                    }

                    height += keyboardAwareListBox.GetItemHeight(i);
                }
            }

            // The margins keep the list clear of rounded corners, never less than 3 pixels. With
            // CornerRadius 10: horizontal margin 10, vertical margin 5.
            int screenArcMarginHorizontal = Math.Max(minListboxMargin, CornerRadius);
            int screenArcMarginVertical = Math.Max(minListboxMargin, CornerRadius / 2);
            keyboardAwareListBox.BackColor = BackColor;
            keyboardAwareListBox.Location = new Point(AnchorMargin + screenArcMarginVertical, screenArcMarginHorizontal);
            keyboardAwareListBox.Size = new Size((int)width, (int)height);


            Shadow = false;
            // Window width = anchor margin + list width + two margins, matching the list's X
            // offset at AnchorMargin + margin. For example, 14 + 80 + 2 * 3 = 100.
            Size = new Size(AnchorMargin + keyboardAwareListBox.Width + (screenArcMarginVertical * 2), keyboardAwareListBox.Height + (screenArcMarginHorizontal * 2));
            GetPath(true);
            // Subscribes only once per bind, because BindToSideBySideManagerProxy returns early
            // when already bound.
            BindToSideBySideManagerProxy();

            if (MoveAnchorTo(_BalloonOwner) == true)
            {
                // Don't show the list box until form is set.  If the list box is shown initially and then the anchor is moved
                // and no action window is needed (such as in the phone) the list select index is set which can cause a new
                // action window to be shown twice.  This problem doesn't happen in the HA demo.
                keyboardAwareListBox.Visible = false;
                // The window is shown without taking activation, so focus moves to the list only
                // when setFocus asks for it.
                ActivateOnShow = false;
                Show();
                keyboardAwareListBox.Visible = true;

                // Don't select the list box when it is first opened as the button will lose it's
                // highlighted state.
                if (setFocus)
                {
                    if (!keyboardAwareListBox.Focused)
                    {
                        keyboardAwareListBox.Focus();
                    }
                }
                else
                {
                    Update();
                }
            }

            // Attached only after the window is shown and focus is set, so losing focus while
            // showing does not hide the window right away.
            keyboardAwareListBox.KillFocusEvent += new KeyboardAwareListBox.KillFocusEventHandler(keyboardAwareListBox_KillFocusEvent);

            // MUST assign selectedIndexChanged at very end of method to prevent 
            // side by side syncing problems.
            this.keyboardAwareListBox.SelectedIndexChanged += keyboardAwareListBox_SelectedIndexChanged;

            this.ResumeLayout();
            this.Refresh();

            this.Opacity = 1;
            this.Shadow = true;
        }

        public void Hide()
        {
            // Unbinding and detaching the handlers before hiding keeps manager bookmark updates
            // and focus loss from reaching a hidden window.
            UnbindFromSideBySideManagerProxy();
            keyboardAwareListBox.KillFocusEvent -= keyboardAwareListBox_KillFocusEvent;
            keyboardAwareListBox.SelectedIndexChanged -= keyboardAwareListBox_SelectedIndexChanged;
            TargetControl = null;
            SetBalloonOwner(null);
            base.Hide();
        }

        #region BalloonWindowParent

        /// <summary>
        /// Control is owner of _ButtonAnchorControl
        /// </summary>
        private Control _BalloonOwner;

        public delegate void BalloonOwnerChangedEventHandler(object sender,BalloonOwnerChangedEventArgs e);
        public event BalloonOwnerChangedEventHandler BalloonOwnerChanged;

        /// <summary>
        /// Raises BalloonOwnerChanged only when the owner really changes, including the change to
        /// or from null. Setting the same owner again is silent.
        /// </summary>
        private void SetBalloonOwner(Control newBalloonOwner)
        {
            Control oldBalloonOwner = this._BalloonOwner;
            this._BalloonOwner = newBalloonOwner;

            bool viewChanged = false;

            if (oldBalloonOwner == null)
            {
                if (newBalloonOwner != null)
                {
                    viewChanged = true;
                }
            }
            else if (oldBalloonOwner.Equals(newBalloonOwner) == false)
            {
                viewChanged = true;
            }

            if (viewChanged == true && BalloonOwnerChanged != null)
            {
                BalloonOwnerChanged(this, new BalloonOwnerChangedEventArgs(oldBalloonOwner, newBalloonOwner));
            }
        }

        #endregion

        #region colors

        public Color SelectedColor
        {
            get
            {
                return m_selectedColor;
            }
            set
            {
                m_selectedColor = value;
            }
        }

        public Color NavigateColor
        {
            get
            {
                return m_navigateColor;
            }
            set
            {
                m_navigateColor = value;
            }
        }

        public Color NavigateSelectedColor
        {
            get
            {
                return m_navigateSelectedColor;
            }
            set
            {
                m_navigateSelectedColor = value;
            }
        }

        #endregion

		#region Cleanup
        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                UnbindFromSideBySideManagerProxy();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// This Close is used to forcably close the balloon.
        /// </summary>
        public void Close()
        {
            _IsOkToClose = true;
            base.Close();
        }

        private bool _IsOkToClose = false;
        /// <summary>
        /// Every close not started by Close() is cancelled, so the form is never closed that way
        /// and the bookmark is kept. Hide is the normal way to dismiss it.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // A close event sets the bookmarked item to null.  This is the desired behavior for a user
            // initiated action. ie - they hit escape to close the list, however the bookmarked item will be set to
            // null as well.  This seems to be an error that the client should handle.  ie if they get 
            // a null bookmarked item they should set the bookmarked item again.  Thus to prevent the
            // bookmarked item from being erased when allow user function returns true, just don't allow the close.
            // However set the _isOkToclose to true to allow this class to close itself.  This is a design
            // that can be improved.
            if (_IsOkToClose == false)
            {
                e.Cancel = true; 
            }
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.keyboardAwareListBox = new KeyboardAwareListBox();
            this.SuspendLayout();
            // 
            // keyboardAwareListBox
            // 
            this.keyboardAwareListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.keyboardAwareListBox.Location = new System.Drawing.Point(16, 8);
            this.keyboardAwareListBox.Name = "keyboardAwareListBox";
            this.keyboardAwareListBox.Size = new System.Drawing.Size(100, 117);
            this.keyboardAwareListBox.TabIndex = 1;
            this.keyboardAwareListBox.Tag = "4";
            // 
            // ListBoxBalloonWindow
            // 
            this.AllowObscure = false;
            this.AnchorMargin = 14;
            this.AnchorOffset = 0;
            this.AnchorOffsetBase = 1;
            this.AnchorQuadrantBase = Zenrovio.Shared.Controls.BalloonWindow.AnchorQuadrant.NW;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AnchorInCenterOfMargin = true;
            this.ClientSize = new System.Drawing.Size(86, 132);
            this.CloseBox = false;
            this.ControlBox = false;
            this.Controls.Add(this.keyboardAwareListBox);
            this.CornerRadius = 0;
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.Name = "ListBoxBalloonWindow";
            this.ResumeLayout(false);
        }
		#endregion

        private void keyboardAwareListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (keyboardAwareListBox.Visible == false)
            {
                return;
            }

            Color backColor;

            // Four states: highlighted and the side's item, highlighted only, the side's item
            // only, or neither, which uses the list background.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                if (e.Index == this.m_selectedIndexInInstrument)
                {
                    backColor = NavigateSelectedColor;
                }
                else
                {
                    backColor = NavigateColor;
                }
            }
            else
            {
                if (e.Index == this.m_selectedIndexInInstrument)
                {
                    backColor = SelectedColor;
                }
                else
                {
                    backColor = ((ListBox)sender).BackColor;
                }
            }

            using (Brush backColorBrush = new SolidBrush(backColor))
            {
                e.Graphics.FillRectangle(backColorBrush, e.Bounds);
            }

            // Index is -1 when an empty list is drawn; then only the background and focus
            // rectangle are painted.
            if (e.Index >= 0)
            {
                string text;

                // Each item holds text for both ears; the side of this window picks which one is
                // shown.
                if (InstrumentSide == Side.Right)
                {
                    text = ((InstrumentListItem)keyboardAwareListBox.Items[e.Index]).RightText;
                }
                else
                {
                    text = ((InstrumentListItem)keyboardAwareListBox.Items[e.Index]).LeftText;
                }

                using (Brush foreColorBrush = new SolidBrush(ColorTheme.GetColor(ThemeColor.ControlText)))
                {
                    e.Graphics.DrawString(text, Font, foreColorBrush, e.Bounds.X, e.Bounds.Y);
                }
            }

            e.DrawFocusRectangle();
        }

        void keyboardAwareListBox_KillFocusEvent(object sender, KeyboardAwareListBox.KillFocusEventArgs e)
        {

            // Focus moving into the buddy balloon's list keeps this window open, so the user can
            // switch between the left and right lists. Focus going anywhere else hides it.
            if (m_tandemListBoxBalloonWindow == null ||
                m_tandemListBoxBalloonWindow.IsDisposed == true ||
                m_tandemListBoxBalloonWindow.keyboardAwareListBox.Handle != e.HandleReceivingFocus)
            {
                Hide();
            }
        }

        void keyboardAwareListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // The highlight follows the mouse by changing SelectedIndex, which also bookmarks the
            // item under the pointer through SelectedIndexChanged.
            int index = keyboardAwareListBox.IndexFromPoint(e.X, e.Y);

            if (index != keyboardAwareListBox.SelectedIndex)
            {
                keyboardAwareListBox.SelectedIndex = index;
            }
        }



        public event EventHandler TabPressed;

        private void keyboardAwareListBox_TabPressed(object sender, EventArgs e)
        {
            if (TabPressed != null)
            {
                TabPressed(this, EventArgs.Empty);
            }
        }

        public event EventHandler EscPressed;

        private void keyboardAwareListBox_EscPressed(object sender, EventArgs e)
        {
            if (EscPressed != null)
            {
                EscPressed(this, EventArgs.Empty);
            }
        }

        public event EventHandler ItemSelected;

        private void keyboardAwareListBox_EnterPressed(object sender, EventArgs e)
        {
            SelectCurrentItem();
        }

        private void keyboardAwareListBox_Click(object sender, EventArgs e)
        {
            SelectCurrentItem();
        }

        /// <summary>
        /// Enter and click share this path. The cancel callback runs first and may veto; only then
        /// is the item set in the manager and ItemSelected raised.
        /// </summary>
        private void SelectCurrentItem()
        {
            if (AllowUserCancelFunction != null)
            {
                bool cancelled;
                AllowUserCancelFunction(out cancelled);

                if (cancelled == true)
                {
                    return;
                }
            }

            // SelectedItem can be null when nothing is highlighted; it is passed on as it is.
            this.m_SideBySideManagerProxy.SetSelectedItem((InstrumentListItem)this.keyboardAwareListBox.SelectedItem);

            // NOTE: cant call this.Close() because the pulldown did not cause
            // it to closed.  For some reason after clicking on the selected
            // pulldown item the balloon owners form is closed.  So at this
            // point you can't close it (or it throws a windows API error)
            if (ItemSelected != null)
            {
                ItemSelected(this, EventArgs.Empty);
            }
        }


        void keyboardAwareListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Guards against -1 (no selection) and any index outside the item list before the
            // cast.
            if (this.keyboardAwareListBox.SelectedIndex < 0 ||
                this.keyboardAwareListBox.SelectedIndex >= this.keyboardAwareListBox.Items.Count)
            {
                return;
            }

            this.m_SideBySideManagerProxy.BookmarkItem((InstrumentListItem)this.keyboardAwareListBox.Items[this.keyboardAwareListBox.SelectedIndex]);
        }

        /// <summary>
        /// Bookmark changes from the manager set the selection with the handler detached; otherwise
        /// setting it would bookmark the item again and start a feedback loop.
        /// </summary>
        void SideBySideManagerProxy_BookmarkChanged(object sender, BookmarkEventArgs e)
        {
            this.keyboardAwareListBox.SelectedIndexChanged -= keyboardAwareListBox_SelectedIndexChanged;
            if (e.InstrumentListItem != null)
            {
                this.keyboardAwareListBox.SelectedItem = e.InstrumentListItem;

                if (e.InstrumentListItem.Equals(this.keyboardAwareListBox.SelectedItem))
                {
                }
            }
            else
            {
                this.m_navigationIndex = -1;

                this.keyboardAwareListBox.SelectedItem = null;
            }

            // After the selection is set, it follows the list's resulting index, -1 when the item
            // is not listed or the bookmark was cleared.
            this.m_navigationIndex = this.keyboardAwareListBox.SelectedIndex;
            this.keyboardAwareListBox.SelectedIndexChanged += keyboardAwareListBox_SelectedIndexChanged;
        }


        private bool m_isBoundToSideBySideMgr = false;

        /// <summary>
        /// Only the event for this window's side is subscribed. The flag stops a second bind from
        /// adding the handler twice, so each bookmark change is handled once.
        /// </summary>
        private void BindToSideBySideManagerProxy()
        {
            if (m_isBoundToSideBySideMgr == true)
            {
                return;
            }

            if (this.m_instrumentSide == Side.Right)
            {
                this.m_SideBySideManagerProxy.RightBookmarkChanged += new SideBySideManagerProxy.BookmarkChangedEventHandler(SideBySideManagerProxy_BookmarkChanged);
            }
            else
            {
                this.m_SideBySideManagerProxy.LeftBookmarkChanged += new SideBySideManagerProxy.BookmarkChangedEventHandler(SideBySideManagerProxy_BookmarkChanged);
            }

            m_isBoundToSideBySideMgr = true;
        }

        /// <summary>
        /// Safe to call repeatedly: Hide and Dispose both call it, and only the first call after a
        /// bind detaches the handler.
        /// </summary>
        private void UnbindFromSideBySideManagerProxy()
        {
            if (m_isBoundToSideBySideMgr == false)
            {
                return;
            }

            if (this.m_instrumentSide == Side.Right)
            {
                this.m_SideBySideManagerProxy.RightBookmarkChanged -= SideBySideManagerProxy_BookmarkChanged;
            }
            else
            {
                this.m_SideBySideManagerProxy.LeftBookmarkChanged -= SideBySideManagerProxy_BookmarkChanged;
            }

            m_isBoundToSideBySideMgr = false;
        }

        protected override void OnSwallowedException()
        {
            Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
            base.OnSwallowedException();
        }

        private AllowCancel m_allowUserCancelFunction = null;
        public AllowCancel AllowUserCancelFunction
        {
            get
            {
                return m_allowUserCancelFunction;
            }
            set
            {
                m_allowUserCancelFunction = value;
            }
        }

        public Side InstrumentSide
        {
            get
            {
                return m_instrumentSide;
            }
        }
        [DllImport("user32.dll")]
        private static extern IntPtr GetFocus();
	}
}
