#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.BalloonWindow;
using Zenrovio.Shared.Controls.Widgets;

#endregion

#region Root Namespace

namespace Zenrovio.Inspire.Controls.ListBoxBalloonWindow
{
    #region ImageListBoxBalloonWindow

    /// <summary>
    /// Pop-up balloon that lists instruments for one side or both and hands the chosen item to the
    /// ListManagerProxy. Opening shows the balloon, and when the inner list box loses keyboard
    /// focus the balloon hides. It can only be closed through Close(), because OnClosing cancels
    /// every other close.
    /// </summary>
    public class ImageListBoxBalloonWindow : BalloonWindow
    {
        #region Private Constants

        private const int minListboxMargin = 3;

        #endregion

        #region Private Instance Fields

        /// <summary>
        /// Keyboard aware list box.
        /// </summary>
        private KeyboardAwareListBox keyboardAwareListBox;

        /// <summary>
        /// Container.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// The ListManagerProxy
        /// </summary>
        private ListManagerProxy m_ListManagerProxy;

        /// <summary>
        /// The Balloon Owner
        /// </summary>
        private Control _BalloonOwner = null;

        /// <summary>
        /// Flag used to prevent closing the window from the default handler when not requested.
        /// </summary>
        private bool _IsOkToClose = false;

        /// <summary>
        /// Retrieves the handle of the window that has the keyboard focus.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetFocus")]
        private static extern IntPtr GetFocus();

        /// <summary>
        /// Selected color of the keyboardAwareListBox.
        /// </summary>
        private Color m_selectedColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonSelectedItemBackgroundColor);

        /// <summary>
        /// Navigate color of the keyboardAwareListBox.
        /// </summary>
        private Color m_navigateColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonNavigationItemBackgroundColor); 

        /// <summary>
        /// Navigate selected color of the keyboardAwareListBox.
        /// </summary>
        private Color m_navigateSelectedColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonNavigationAndSelectedItemBackgroundColor);

        #endregion Private Instance Fields

        #region Public Delegates

        public delegate void BalloonOwnerChangedEventHandler(object sender, BalloonOwnerChangedEventArgs e);

        #endregion Public Delegates 

        #region Public Event

        /// <summary>
        /// The event fired when the owner of the balloon changes.
        /// </summary>
        public event BalloonOwnerChangedEventHandler BalloonOwnerChanged;
        
        #endregion

        #region Private Constructors

        /// <summary>
        /// Create an instance of ListBoxBalloonWindow.
        /// Default constructor is hidden to prevent the default code 
        /// from being invoked.
        /// </summary>
        private ImageListBoxBalloonWindow()
        {

        }
        
        #endregion

        #region Public Constructors

        /// <summary>
        /// Constructor that takes a listmanager proxy as a parameter.
        /// </summary>
        /// <param name="listManagerProxy"></param>
        public ImageListBoxBalloonWindow(ListManagerProxy listManagerProxy)
        {
            m_ListManagerProxy = listManagerProxy;

            InitializeComponent();

            BorderColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonBorderColor);
            BackColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonBackgroundColor);

            // Create image dictionaries
            Dictionary<string, Image> preDict = new Dictionary<string, Image>(3);
            preDict.Add(Side.Right.ToString(), ThemeManager.Instance.GetThemeImage(ThemeImage.SideSmallRightForImageList));
            preDict.Add(Side.Left.ToString(), ThemeManager.Instance.GetThemeImage(ThemeImage.SideSmallLeftForImageList));
            preDict.Add(Side.Binaural.ToString(), ThemeManager.Instance.GetThemeImage(ThemeImage.SideSmallBinauralForImageList));
            keyboardAwareListBox.PreImageList = preDict;

            Dictionary<string, Image> postDict = new Dictionary<string, Image>(2);
            postDict.Add(Side.Right.ToString(), ThemeManager.Instance.GetThemeImage(ThemeImage.SideSmallRightForImageList));
            postDict.Add(Side.Left.ToString(), ThemeManager.Instance.GetThemeImage(ThemeImage.SideSmallLeftForImageList));
            keyboardAwareListBox.PostImageList = postDict;

            keyboardAwareListBox.Font = FontTheme.GetFont(ThemeFont.MemoryBalloon);
            keyboardAwareListBox.ForeColor = ColorTheme.GetColor(ThemeColor.ControlText);            

            // Register events
            keyboardAwareListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(keyboardAwareListBox_MouseMove);
            keyboardAwareListBox.TabPressed += new System.EventHandler(keyboardAwareListBox_TabPressed);
            keyboardAwareListBox.EnterPressed += new System.EventHandler(keyboardAwareListBox_EnterPressed);
            keyboardAwareListBox.EscPressed += new System.EventHandler(keyboardAwareListBox_EscPressed);
            keyboardAwareListBox.Click += new System.EventHandler(keyboardAwareListBox_Click);

            // Shadow settings
            ShadowColor = Color.FromArgb(111, 111, 111);
            this.Shadow = false;

        }

        #endregion 

        #region Public Instance Methods

        /// <summary>
        /// Method to show the balloon window.
        /// </summary>
        /// <param name="balloonOwner"> Owner of the Balloon window.</param>
        /// <param name="instrumentSide"> Side of the Instrument.</param>
        /// <param name="showOnlySelectedItem"> To display Only Selected Item.</param>
        /// <param name="setFocus"> To Set the Focus.</param> 
        public void Show(Control balloonOwner, Side instrumentSide, bool showOnlySelectedItem, bool setFocus)
        {
            // This ensures we don't flip around and get caught by the KillFocusEvent
            this.Opacity = 0;
            // The owner is set first, so BalloonOwnerChanged fires before the list is rebuilt.
            // Anchoring further down also uses this owner.
            SetBalloonOwner(balloonOwner);
            if (this.Visible)
            {   // This covers the case where we are going from e.g. Left to Right, 
                // the keyboardAwareListBox.KillFocusEvent(..)-handler may otherwise fire
                // because the keyboardAwareListBox is still visible.
                keyboardAwareListBox.KillFocusEvent -=
                    new KeyboardAwareListBox.KillFocusEventHandler(keyboardAwareListBox_KillFocusEvent);
            }

            // Layout stays suspended until after the kill-focus handler is attached again, so the
            // resizing below does not repaint part-way through.
            this.SuspendLayout(); // Stops paints happening when we change the size.

            // The original window has the target displayed in its bottomright corner. This cannot
            // be achieved with the following hack so just clear the target.              
            TargetControl = null;

            // A zero timeout is assumed to keep the balloon open until it is hidden explicitly or
            // loses focus.
            Timeout = 0;

            ResetLayout();

            keyboardAwareListBox.Items.Clear();

            foreach (object item in m_ListManagerProxy.GetListItems(instrumentSide))
            {
                if (showOnlySelectedItem)
                {
                    // This branch adds the raw InstrumentListItem and not a SideImageListBoxItem.
                    // The measuring loop and SelectCurrentItem cast items to the image item types,
                    // so this mode relies on them being compatible.
                    if (((InstrumentListItem)item).SelectedSide == instrumentSide ||
                        ((InstrumentListItem)item).SelectedSide == Side.Binaural)
                    {
                        keyboardAwareListBox.Items.Add(item);
                    }
                }
                else
                {
                    Side pre = ((InstrumentListItem)item).SelectedSide;
                    
                    SideImageListBoxItem ilbi = new SideImageListBoxItem(item.ToString(), pre);
                    ilbi.InstrumentListItem = (InstrumentListItem)item;

                    // Investigate if instrument supports multiple channels
                    if (instrumentSide == Side.Binaural)
                    {
                        // Post icons are only set when both sides are shown. They mark instruments
                        // that can serve one side only, so binaural-capable instruments get no
                        // post icon.
                        if (((InstrumentListItem)item).SupportedSide != Side.Binaural)
                        {
                            ilbi.PostImageSide = ((InstrumentListItem)item).SupportedSide;
                        }
                    }
                    
                    keyboardAwareListBox.Items.Add(ilbi);
                    // Every matching item overwrites SelectedItem, so the last match in list order
                    // ends up selected.
                    if (((InstrumentListItem)item).SelectedSide == instrumentSide
                        || ((InstrumentListItem)item).SelectedSide == Side.Binaural)
                    {
                        keyboardAwareListBox.SelectedItem = ilbi;
                    }
                }
            }

            // When nothing matched the binaural side, the first item selected on any side is
            // chosen. If none is, SelectedIndex stays -1.
            if(keyboardAwareListBox.SelectedIndex == -1 && instrumentSide == Side.Binaural)
            {
                // This cast only holds because the binaural path takes the else branch above and
                // adds SideImageListBoxItem, unless showOnlySelectedItem was set.
                foreach (SideImageListBoxItem item in keyboardAwareListBox.Items)
                {
                    if (item.InstrumentListItem.SelectedSide != Side.None)
                    {
                        keyboardAwareListBox.SelectedItem = item;
                        break;
                    }
                }
            }

            float width = 0;
            float height = 0;
            using (Graphics gp = keyboardAwareListBox.CreateGraphics())
            {
                for (int i = 0; i < keyboardAwareListBox.Items.Count; i++)
                {
                    // Width is the widest text and height is the sum of the item heights. With an
                    // empty list both are 0, and the balloon shrinks to its margins alone.
                    float size = gp.MeasureString(((ImageListBoxItem)keyboardAwareListBox.Items[i]).Text, keyboardAwareListBox.Font).Width;
                    width = Math.Max(width, size);
                    height += keyboardAwareListBox.GetItemHeight(i);
                }
            }

            if (keyboardAwareListBox.PreImageList != null)
            {
                // The Right icon's width stands in for every pre icon. This assumes all side icons
                // are the same width.
                width += keyboardAwareListBox.PreImageList[Side.Right.ToString()].Size.Width;
            }

            // Post icons are only drawn for the binaural list, so extra width is only reserved in
            // that case.
            if (instrumentSide == Side.Binaural && keyboardAwareListBox.PostImageList != null)
            {
                width += keyboardAwareListBox.PostImageList[Side.Right.ToString()].Size.Width;
            }

            // With CornerRadius 0, as InitializeComponent sets it, both margins come out at 3. A
            // radius of 10 gives 10 horizontally and 5 vertically.
            float horizontalMargin = Math.Max(minListboxMargin, CornerRadius);
            float verticalMargin = Math.Max(minListboxMargin, CornerRadius / 2);

            // Apply color settings            
            keyboardAwareListBox.BackColor = this.BackColor;

            // The X offset skips the anchor margin on the left. Despite the names, verticalMargin
            // pads X and horizontalMargin pads Y.
            keyboardAwareListBox.Location = new Point(this.AnchorMargin + (int)verticalMargin, (int)horizontalMargin);
            keyboardAwareListBox.Size = new Size((int)width, (int)height);
            this.Shadow = false;
            // The window is the anchor margin plus the list width plus padding on both sides, in
            // each direction. Example: AnchorMargin 14, list 80x40, margins 3 gives 14+80+6 = 100
            // wide and 40+6 = 46 high.
            this.Size = new Size(this.AnchorMargin + keyboardAwareListBox.Width + 2 * (int)verticalMargin, keyboardAwareListBox.Height + (int)(2 * horizontalMargin));
            
            // Now we are ready here (and only here) to also set the Path off the ImageList
            GetPath(true);

            // If the balloon window is big, we set the ActivateOnShow flag to false
            // here. This is to prevent a MouseUp event in the ListBoxBalloonWindow to
            // cause a further MouseClick event in the Control itself (because of the 
            // focus switch to the listbox balloon). It it is small, the balloons appears
            // to the left and the listbox balloon does not become active (if flag is false).
            // Since it seems the balloon is not activated then, the MouseClick event in the
            // underlying control goes missing - which in this case is good.
            
            if (MoveAnchorTo(_BalloonOwner))
            {
                // The list box is hidden while Show() runs, with activation turned off. The listed
                // effect is that no MouseUp reaches the owner control through the focus switch.
                keyboardAwareListBox.Visible = false;
                ActivateOnShow = false;
                Show();
                keyboardAwareListBox.Visible = true;

                // Note that the KeyboardAwareListBox has to gain focus when
                // shown and stay having the focus until/if some button is 
                // clicked to signal that the listbox selection is done.
                if (setFocus == true)
                {
                    // Focus is only given when asked for. Losing focus later is what closes the
                    // balloon through KillFocusEvent.
                    if (!keyboardAwareListBox.Focused)
                    {
                        keyboardAwareListBox.Focus();
                    }
                }
                else
                {
                    // Without focus, an immediate repaint is forced because the window is not
                    // activated.
                    this.Update();
                }
            }

            // The handler is attached only after showing and focusing. Otherwise the focus changes
            // made while opening would hide the balloon again. Show removes it first when the
            // balloon is already visible, so it is never attached twice.
            keyboardAwareListBox.KillFocusEvent += new KeyboardAwareListBox.KillFocusEventHandler(keyboardAwareListBox_KillFocusEvent);
            this.ResumeLayout();

            this.Refresh(); // Make sure that the KeyboardAwareListBox is painted.
            // The window has been transparent since the start of Show. Once painted at its final
            // size and place, it becomes visible all at once.
            this.Opacity = 1;

            this.Shadow = true;
        }

        /// <summary>
        /// Method to Hide the Balloon window.
        /// </summary>
        public new void Hide()
        {
            // THIS ensures that the KillFocusEvent won't fire if
            // KeyboardAwareListBox is hidden:
            keyboardAwareListBox.KillFocusEvent -=
                new KeyboardAwareListBox.KillFocusEventHandler(keyboardAwareListBox_KillFocusEvent);
            
            // Clearing the owner raises BalloonOwnerChanged with a null new owner, whenever an
            // owner was set.
            TargetControl = null;
            SetBalloonOwner(null);
            base.Hide ();
        }

        /// <summary>
        /// Method to set the Balloon Owner.
        /// </summary>
        /// <param name="newBalloonOwner"> has the new BalloonOwner.</param>
        private void SetBalloonOwner(Control newBalloonOwner)
        {
            Control oldBalloonOwner = _BalloonOwner;
            _BalloonOwner = newBalloonOwner;

            bool balloonOwnerIsDifferent = false;
            
            if (oldBalloonOwner == null)
            {
                if (newBalloonOwner != null)
                {
                    balloonOwnerIsDifferent = true;
                }
            }
            else
            {
                // Equals is used, so a Control that overrides Equals decides on its own what
                // counts as a change.
                if (!oldBalloonOwner.Equals(newBalloonOwner))
                {
                    balloonOwnerIsDifferent = true;
                }
            }

            if (balloonOwnerIsDifferent && BalloonOwnerChanged != null)
            {
                BalloonOwnerChanged(this, new BalloonOwnerChangedEventArgs(oldBalloonOwner, newBalloonOwner));
            }
        }

        /// <summary>
        /// Method to Close the Balloon window.
        /// </summary>
        public new void Close()
        {
            // This flag is the only thing that lets OnClosing pass. Every other close request is
            // cancelled.
            _IsOkToClose = true;
            base.Close();
        }

        /// <summary>
        /// This event is used to prevent the window from being closed if the "_IsOkToClose" flag
        /// is false. All internal methods use this flag to be able to differentiate between 
        /// requested and unrequested closing.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling without calling base means Closing handlers are never raised for this
            // window.
            if (!_IsOkToClose)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Overrides OnSwallowedException on the BalloonWindow.
        /// Simply logs a debug message using the logging framework.
        /// </summary>
        protected override void OnSwallowedException()
        {
            Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
            base.OnSwallowedException();
        }

        #endregion

        #region Private Instance Methods

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.keyboardAwareListBox = new Zenrovio.Inspire.Controls.ListBoxBalloonWindow.KeyboardAwareListBox();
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
            // BalloonWindow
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

        /// <summary>
        /// Method called when the Focus from the balloon is removed.
        /// </summary>
        /// <param name="sender"> indicates sender.</param>
        /// <param name="e"> has the reference of KillFocusEventArgs.</param>
        private void keyboardAwareListBox_KillFocusEvent(object sender, KeyboardAwareListBox.KillFocusEventArgs e)
        {
            // Focus loss hides the window rather than closing it, so it can be shown again.
            this.Hide();
        }

        /// <summary>
        /// Method call when the mouse is moved on the Balloon window.
        /// </summary>
        /// <param name="sender"> indicates sender.</param>
        /// <param name="e"> has the reference of MouseEventArgs.</param>
        private void keyboardAwareListBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The selection follows the pointer on hover. IndexFromPoint returns -1 below the last
            // item, and that clears the selection.
            int index = keyboardAwareListBox.IndexFromPoint(e.X, e.Y);
            if (index != keyboardAwareListBox.SelectedIndex)
            {
                keyboardAwareListBox.SelectedIndex = index;
            }
        }
        
        #endregion 
 
        #region Internal Events

        /// <summary>
        /// The event fired when the Tab is Pressed.
        /// </summary>
        public event System.EventHandler TabPressed;
       
        #endregion

        #region Handlers for Internal Events

        /// <summary>
        /// Method to handle the Tab key press event.
        /// </summary>
        /// <param name="sender"> indicates sender.</param>
        /// <param name="e"> has the reference of EventArgs.</param>
        private void keyboardAwareListBox_TabPressed(object sender, System.EventArgs e)
        {
            if (TabPressed != null)
            {
                TabPressed(this, EventArgs.Empty);
            }
        }
               
        #endregion

        #region Public Events

        /// <summary>
        /// The event fired when the Esc key or any other key that should
        /// make the listbox go away without doing anything is pressed.
        /// </summary>
        public event System.EventHandler EscPressed;
        
        #endregion

        #region Handlers for Public Events

        /// <summary>
        /// Method to handle the Esc key press event.
        /// </summary>
        /// <param name="sender"> indicates sender.</param>
        /// <param name="e"> has the reference of EventArgs.</param>
        private void keyboardAwareListBox_EscPressed(object sender, System.EventArgs e)
        {
            if (EscPressed != null)
            {
                EscPressed(this, System.EventArgs.Empty);
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// The event fired when the item in the balloon is selected.
        /// </summary>
        public event System.EventHandler ItemSelected;
            
        #endregion

        #region Handlers for Public Events

        /// <summary>
        /// Handle the key press event when Enter is pressed.
        /// </summary>
        /// <param name="sender"> indicates sender.</param>
        /// <param name="e"> has the reference of EventArgs.</param>
        private void keyboardAwareListBox_EnterPressed(object sender, System.EventArgs e)
        {
            SelectCurrentItem();
        }

        /// <summary>
        /// Handle the click event when an item in the balloon is selected.
        /// </summary>
        /// <param name="sender"> indicates sender.</param>
        /// <param name="e"> has the reference of EventArgs.</param>
        private void keyboardAwareListBox_Click(object sender, System.EventArgs e)
        {
            SelectCurrentItem();
        }
        
        #endregion        

        #region Private Instance Methods

        /// <summary>
        /// Method to select the Current Item.
        /// </summary>
        private void SelectCurrentItem()
        {
            // Nothing is selected, for example after hovering off the items and then clicking, so
            // there is nothing to hand on.
            if (keyboardAwareListBox.SelectedItem == null)
            {
                return;
            }
            InstrumentListItem listItem = ((SideImageListBoxItem)keyboardAwareListBox.SelectedItem).InstrumentListItem;
            // An item already selected on every side it supports is not sent to the proxy again.
            // ItemSelected still fires.
            if (listItem.SelectedSide != listItem.SupportedSide) // Cannot select things that are not selectable
            {
                m_ListManagerProxy.SetSelectedItem(((SideImageListBoxItem)keyboardAwareListBox.SelectedItem).InstrumentListItem);
            }

            if (ItemSelected != null)
            {
                ItemSelected(this, System.EventArgs.Empty);
            }
        }

        #endregion

        #region Public Instance Properities

        /// <summary>
        /// Selected Color that controls the SelectedColor property of the KeyboardAwareListBox.
        /// Shared setting with the KeyboardAwareListBox.SelectedColor property.
        /// </summary>
        public Color SelectedColor
        {
            // The value is only stored here and is not copied onto the list box's own color
            // properties.
            get
            {
                return m_selectedColor;
            }
            set
            {
                //Update the local property
                m_selectedColor = value;
            }
        }

        /// <summary>
        /// Navigate Color that controls the NavigateColor property of the KeyboardAwareListBox.
        /// Shared setting with the KeyboardAwareListBox.NavigateColor property.
        /// </summary>
        public Color NavigateColor
        {
            get
            {
                return m_navigateColor;
            }
            set
            {
                //Update the local property
                m_navigateColor = value;
            }
        }

        /// <summary>
        /// Navigate Selected Color that controls the NavigateSelectedColor property of the KeyboardAwareListBox.
        /// Shared setting with the KeyboardAwareListBox.NavigateSelectedColor property.
        /// </summary>
        public Color NavigateSelectedColor
        {
            get
            {
                return m_navigateSelectedColor;
            }
            set
            {
                //Update the local property
                m_navigateSelectedColor = value;
            }
        }

        #endregion
    }

    #endregion
}
#endregion    
