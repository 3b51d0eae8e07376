/*
 * Draws a drop-down-list combo box whose closed area can show two selections at once: the native
 * SelectedIndex on top and a second index held by this class below it, each with an optional image
 * from an ImageList or from the item itself. OnPaint draws the closed area either as a sunken 3D
 * box with a combo button or, with UseGraphics, as left, middle and right skin images that
 * GetLeftMiddleRightImages picks from the hover, pressed, focus and enabled state kept up to date
 * by the mouse, focus and WndProc handlers. OnDrawItem renders list rows through an off-screen
 * bitmap, and OnSelectedIndexChanged steps the selection over items styled as lines. OnDropDown
 * snapshots both indices and OnDropDownClosed puts them back unless OnSelectionChangeCommitted has
 * cleared the snapshot first. The selection-field height is pushed to the native control with
 * CB_SETITEMHEIGHT when the reduced font changes, when skin mode is turned on and on every resize.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets.AccessibilityObjects;

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// Owner-drawn combo box with a second selection (SelectedIndex2 / SelectedItem2) that exists
    /// only in this class's fields; the native control keeps track of the first selection alone,
    /// and this class paints both.
    /// </summary>
    [TypeConverter(typeof(DoubleComboBoxTypeConverter))]
    public class DoubleComboBox : AutomationAccessibleControl
    {
        /// <summary>
        /// Raw Win32 message send, used only by SetComboEditHeight to resize the native selection
        /// field.
        /// </summary>
        [DllImport("user32.dll", CharSet=CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Handled in WndProc, which is the only place MouseIsOver is ever set back to false.
        /// </summary>
        private const int WM_MOUSELEAVE = 0x02A3;
        /// <summary>
        /// A WM_COMMAND reflected back to this control; the high word of its WParam carries the
        /// combo box notification code that WndProc inspects.
        /// </summary>
        private const int WM_REFLECT_COMMAND = 0x2111;
        /// <summary>
        /// Sent with wParam -1, which in Win32 addresses the selection field rather than the list
        /// items, so only the closed area's height changes.
        /// </summary>
        private const int CB_SETITEMHEIGHT = 0x0153;

        /// <summary>
        /// Second selected item; null means none, in which case the SelectedItem2 getter hands out
        /// NullSelectedItem2 instead.
        /// </summary>
        private object m_selectedItem2;
        /// <summary>
        /// Reduced font for the two-line layout; this class owns it and disposes the previous
        /// instance each time the size is set.
        /// </summary>
        private Font m_fontWhenTwoItemsSelected;
        private ImageList m_imageList;
        /// <summary>
        /// Default reduction in points: with an 8.25 pt control font the two-line font defaults to
        /// 7.25 pt.
        /// </summary>
        private const float DEFAULT_FONT_SIZE_DELTA_WHEN_TWO_ITEMS_SELECTED = 1.0f;
        private const int BORDER_WIDTH = 2;
        private const int DROPDOWN_BUTTON_WIDTH = 14;
        /// <summary>
        /// -1 means no second selection; kept in step with m_selectedItem2 by the two setters,
        /// which call each other.
        /// </summary>
        private int m_selectedIndex2 = -1;
        /// <summary>
        /// Last index that OnSelectedIndexChanged accepted (never a line item while the line rule
        /// is on); it is the fallback target when skipping a line has nowhere else to go.
        /// </summary>
        private int previousSelectedIndex = -1;
        private bool useDefaultSpecialItemStylesLineSelectableRule = true; //If true then "lines" in the special items list are not selectable.
        /// <summary>
        /// -2 is the "no snapshot" marker, kept distinct from -1, which is a real "nothing
        /// selected" value that can be snapshotted and restored.
        /// </summary>
        private int _selectedIndexToRestoreInOnCancel = -2;
        private int _selectedIndex2ToRestoreInOnCancel = -2;

        public DoubleComboBox()
        {
            // UserPaint sends painting of the closed control through OnPaint below; double
            // buffering keeps the frequent Invalidate calls from flickering.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer,
                     true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // Creates the reduced font before anything reads it: the FontSizeWhenTwoItemsSelected
            // getter, ShouldSerialize, RefreshOurHeight and OnPaint all dereference that field.
            ResetFontSizeWhenTwoItemsSelected();
            // A non-editable list style, so the closed area holds no text box and is drawn
            // entirely by OnPaint.
            DropDownStyle = ComboBoxStyle.DropDownList;
            // Fixed owner draw routes each list row through OnDrawItem with one shared item
            // height, which OnDrawItem compares against.
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        #region Public Methods

        /// <summary>
        /// Index in Items of the second selection, or -1. Setting it also sets SelectedItem2, whose
        /// setter sets this property back; the inequality checks on both sides end that round trip
        /// after one pass. Example: setting 3 stores 3, SelectedItem2 becomes Items[3], IndexOf
        /// returns 3, the inner call sees no change, and SelectedIndex2Changed fires once. If the
        /// same object sits at both 1 and 3, IndexOf returns 1, so the index settles on 1 and the
        /// event fires for both values. Values other than -1 outside Items throw from the Items
        /// indexer.
        /// </summary>
        [Browsable(false)]
        public int SelectedIndex2
        {
            get { return m_selectedIndex2; }
            set {
                if (m_selectedIndex2 != value)
                {
                    m_selectedIndex2 = value;
                    if (value == -1)
                        SelectedItem2 = null;
                    else
                        SelectedItem2 = Items[value];
                    OnSelectedIndex2Changed(EventArgs.Empty);
                }
            }
        }

        [Browsable(false)]
        public object SelectedItem2
        {
            // Returns NullSelectedItem2 when nothing is selected, so once a placeholder is
            // assigned this getter never returns null, and OnPaint then always treats a second
            // line as present.
            get {
                if (m_selectedItem2 == null)
                    return _nullSelectedItem2;
                return m_selectedItem2;
            }
            set { 
                
                // Reference comparison. An object not in Items maps to index -1: if the index was
                // already -1 the object is kept and painted; if it was some other index, the index
                // setter clears the item back to null.
                if (m_selectedItem2 != value)
                {
                    m_selectedItem2 = value;
                    if (m_selectedItem2 == null)
                        SelectedIndex2 = -1;
					else
                        SelectedIndex2 = Items.IndexOf(m_selectedItem2);

					// Repaint is needed because the second item appears only in the closed area
					// drawn by OnPaint.
					Invalidate();
                }
            }
        }
        #endregion

        /// <summary>
        /// Keeps line-styled items from becoming the selection by stepping one position further in
        /// the direction of travel. Example with items A, line, B and PreviousSelectedIndex 0:
        /// picking 1 is above 0, so the code sets SelectedIndex to 2. That re-enters this method,
        /// records 2 and raises the base event, while the outer call returns without raising it for
        /// 1. Moving up onto a line at index 0, or down onto a line at the last index, falls back
        /// to PreviousSelectedIndex. Consecutive lines are passed one re-entry at a time.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
		{
            if (UseDefaultSpecialItemStylesLineSelectableRule)
            {
                DoubleComboBoxItem selectedItem = null;
                // Guarded because -1 (no selection) must skip the lookup and fall through as an
                // ordinary change.
                if (this.SelectedIndex > -1)
                    selectedItem = SafeGetItem(this.SelectedIndex) as DoubleComboBoxItem;

                if (selectedItem != null
                    && selectedItem.SpecialItemStyle == DoubleComboBoxItem.SpecialItemStyles.Line)
                {
                    if (this.SelectedIndex < PreviousSelectedIndex)
                        this.SelectedIndex = (this.SelectedIndex == 0 ? PreviousSelectedIndex : this.SelectedIndex - 1);
                    else
                        this.SelectedIndex = (this.SelectedIndex == Items.Count - 1 ? PreviousSelectedIndex : this.SelectedIndex + 1);
                    // Returning here means listeners never see the line index; only the re-entrant
                    // call with the adjusted index reaches the base event.
                    return;
                }
            }

            // SelectedIndex is always within -1 to Count-1 here, which is the range the
            // PreviousSelectedIndex setter accepts.
            PreviousSelectedIndex = this.SelectedIndex;

            // The closed area is painted by OnPaint, so it has to be invalidated for the new text
            // to show.
            this.Invalidate();
			base.OnSelectedIndexChanged(e);
		}

		protected override void OnSelectedItemChanged(EventArgs e)
		{
			// Repaints the closed area, which OnPaint draws from SelectedItem.
			this.Invalidate();
			base.OnSelectedItemChanged (e);
		}

        /// <summary>
        /// Raised by the SelectedIndex2 setter only after both the index and the item fields hold
        /// the new value.
        /// </summary>
        public event System.EventHandler SelectedIndex2Changed;
        protected virtual void OnSelectedIndex2Changed(EventArgs e)
        {
            if (SelectedIndex2Changed != null)
                SelectedIndex2Changed(this, e);
        }


        /// <summary>
        /// Raised from WndProc when the reflected command carries notification code 10. It is
        /// independent of the index restore done in OnDropDownClosed.
        /// </summary>
        public event System.EventHandler SelectionChangeCanceled;
        protected virtual void OnSelectionChangeCanceled(EventArgs e)
        {
            if (SelectionChangeCanceled != null)
                SelectionChangeCanceled(this, e);
        }

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            // Clearing the snapshot makes OnDropDownClosed keep the new selection; a commit that
            // arrives after OnDropDownClosed has already run cannot stop the restore.
            _restoreIndicesOnCancel = false;
            _selectedIndex2ToRestoreInOnCancel = -2;
            _selectedIndexToRestoreInOnCancel = -2;
            this.Invalidate();
            base.OnSelectionChangeCommitted(e);
        }


        /// <summary>
        /// Index accepted before the current one, used as the fallback for line skipping. The
        /// setter throws ArgumentOutOfRangeException for anything below -1 or at or beyond
        /// Items.Count, and treats a null Items as zero items, so only -1 passes.
        /// </summary>
        [Browsable(false)]
        public int PreviousSelectedIndex
        {
            get { return previousSelectedIndex; }
            protected set
            {
                int itemsCount = 0;

                if (this.Items != null)
                    itemsCount = this.Items.Count;

                if (value < -1 || value >= itemsCount)
                    throw new System.ArgumentOutOfRangeException("PreviousSelectedIndex");

                this.previousSelectedIndex = value;
            }
        }


        /// <summary>
        /// The setter disposes the old font, builds a new one from the current Font's family at the
        /// given size and then re-sends the selection-field height. The family is read only at that
        /// moment; nothing in this class rebuilds the font when Font changes. The Font constructor
        /// rejects sizes of zero or less.
        /// </summary>
        [Category("DoubleComboBox")]
        [Description("The font size to reduce to when there are two items selected (which means both will be showing in the edit box).")]
        public float FontSizeWhenTwoItemsSelected
        {
            get { return m_fontWhenTwoItemsSelected.Size; }
            set {
                if (m_fontWhenTwoItemsSelected != null)
                    m_fontWhenTwoItemsSelected.Dispose();

                m_fontWhenTwoItemsSelected = new Font(this.Font.Name, value);

                RefreshOurHeight();
            }
        }

        /// <summary>
        /// Designer hook: the value is written out only when it differs from the default. Example:
        /// with a 9 pt Font, 8 pt is not written, 7 pt is.
        /// </summary>
        private bool ShouldSerializeFontSizeWhenTwoItemsSelected()
        {
            return (m_fontWhenTwoItemsSelected.Size != this.Font.Size - DEFAULT_FONT_SIZE_DELTA_WHEN_TWO_ITEMS_SELECTED);
        }

        /// <summary>
        /// Designer reset hook, also called by the constructor; it goes through the property
        /// setter, so it also re-sends the height.
        /// </summary>
        private void ResetFontSizeWhenTwoItemsSelected()
        {
            FontSizeWhenTwoItemsSelected = this.Font.Size - DEFAULT_FONT_SIZE_DELTA_WHEN_TWO_ITEMS_SELECTED;
        }

        /// <summary>
        /// Shared by OnPaint, for the selected items, and OnDrawItem, for the rows. An item
        /// ImageIndex at or beyond Images.Count is skipped instead of drawn.
        /// </summary>
        [Category("DoubleComboBox")]
		[Description("ImageList control to use when showing images next to the ComboBox items.")]
		public ImageList ImageList
		{
			get { return m_imageList; }
			set {
				if (m_imageList != value)
				{
					m_imageList = value;
					this.Invalidate();
				}
			}
		}


        #region DoubleComboBox enhancements for 1.2

        /// <summary>
        /// When true, OnPaint tiles the skin images instead of drawing the 3D border and button,
        /// and it drops the focus highlight.
        /// </summary>
        private bool _useGraphics;
              
        [Category("DoubleComboBox")]
        [Description("")]
        public bool UseGraphics
        {
            get { return _useGraphics; }
            set
            {
                if (_useGraphics != value)
                {
                    _useGraphics = value;
                    // Only switching on re-sends the height; switching off leaves the last height
                    // in place.
                    if (value)
                        RefreshOurHeight();
                    this.Invalidate();
                }
            }
        }

        #region Image property declarations

        /// <summary>
        /// Every skin image setter in this region ignores null, so an image once set cannot be
        /// cleared through its property. UseGraphics needs all three images of each state it can
        /// reach to be set, because OnPaint passes whatever GetLeftMiddleRightImages picks straight
        /// to DrawImage, which rejects null.
        /// </summary>
        private System.Drawing.Image _normalLeftImage;
        [Category("DoubleComboBox")]
        [Description("The Left Part of the Graphic when in the Normal State")]
        public System.Drawing.Image NormalLeftImage
        {
            get { return _normalLeftImage; }
            set
            {
                if (value == null)
                    return;

                if (_normalLeftImage != value)
                {
                    _normalLeftImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image _normalMiddleImage;
        [Category("DoubleComboBox")]
        [Description("The Middle Part of the Graphic when in the Normal State")]
        public System.Drawing.Image NormalMiddleImage
        {
            get { return _normalMiddleImage; }
            set
            {
                if (value == null)
                    return;

                if (_normalMiddleImage != value)
                {
                    _normalMiddleImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image _normalRightImage;
        [Category("DoubleComboBox")]
        [Description("The Right Part of the Graphic when in the Normal State")]
        public System.Drawing.Image NormalRightImage
        {
            get { return _normalRightImage; }
            set
            {
                if (value == null)
                    return;
                if (_normalRightImage != value)
                {
                    _normalRightImage = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The Over set is chosen when the mouse is over an enabled control that is not pressed and
        /// not focused.
        /// </summary>
        private System.Drawing.Image overLeftImage;
        [Category("DoubleComboBox")]
        [Description("The Left Part of the Graphic when the Mouse is Over")]
        public System.Drawing.Image OverLeftImage
        {
            get { return overLeftImage; }
            set
            {
                if (value == null)
                    return;

                if (overLeftImage != value)
                {
                    overLeftImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image overMiddleImage;
        [Category("DoubleComboBox")]
        [Description("The Middle Part of the Graphic when the Mouse is Over")]
        public System.Drawing.Image OverMiddleImage
        {
            get { return overMiddleImage; }
            set
            {
                if (value == null)
                    return;

                if (overMiddleImage != value)
                {
                    overMiddleImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image overRightImage;
        [Category("DoubleComboBox")]
        [Description("The Right Part of the Graphic when the Mouse is Over")]
        public System.Drawing.Image OverRightImage
        {
            get { return overRightImage; }
            set
            {
                if (value == null)
                    return;

                if (overRightImage != value)
                {
                    overRightImage = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The Focus set is chosen for a focused, enabled control that is neither hovered nor
        /// pressed.
        /// </summary>
        private System.Drawing.Image focusLeftImage;
        [Category("DoubleComboBox")]
        [Description("The Left Part of the Graphic when it has Focus")]
        public System.Drawing.Image FocusLeftImage
        {
            get { return focusLeftImage; }
            set
            {
                if (value == null)
                    return;

                if (focusLeftImage != value)
                {
                    focusLeftImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image focusMiddleImage;
        [Category("DoubleComboBox")]
        [Description("The Middle Part of the Graphic when it has Focus")]
        public System.Drawing.Image FocusMiddleImage
        {
            get { return focusMiddleImage; }
            set
            {
                if (value == null)
                    return;

                if (focusMiddleImage != value)
                {
                    focusMiddleImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image focusRightImage;
        [Category("DoubleComboBox")]
        [Description("The Right Part of the Graphic when it has Focus")]
        public System.Drawing.Image FocusRightImage
        {
            get { return focusRightImage; }
            set
            {
                if (value == null)
                    return;

                if (focusRightImage != value)
                {
                    focusRightImage = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The OverFocus set is chosen when the control is enabled, focused and hovered but not
        /// pressed.
        /// </summary>
        private System.Drawing.Image overFocusLeftImage;
        [Category("DoubleComboBox")]
        [Description("The Left Part of the Graphic when it has Focus and the Mouse is Over")]
        public System.Drawing.Image OverFocusLeftImage
        {
            get { return overFocusLeftImage; }
            set
            {
                if (value == null)
                    return;

                if (overFocusLeftImage != value)
                {
                    overFocusLeftImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image overFocusMiddleImage;
        [Category("DoubleComboBox")]
        [Description("The Middle Part of the Graphic when it has Focus and the Mouse is Over")]
        public System.Drawing.Image OverFocusMiddleImage
        {
            get { return overFocusMiddleImage; }
            set
            {
                if (value == null)
                    return;

                if (overFocusMiddleImage != value)
                {
                    overFocusMiddleImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image overFocusRightImage;
        [Category("DoubleComboBox")]
        [Description("The Right Part of the Graphic when it has Focus and the Mouse is Over")]
        public System.Drawing.Image OverFocusRightImage
        {
            get { return overFocusRightImage; }
            set
            {
                if (value == null)
                    return;

                if (overFocusRightImage != value)
                {
                    overFocusRightImage = value;
                    this.Invalidate();
                }
            }
        }


        /// <summary>
        /// The Down set wins over hover and focus whenever the left button is down on an enabled
        /// control.
        /// </summary>
        private System.Drawing.Image downLeftImage;
        [Category("DoubleComboBox")]
        [Description("The Left Part of the Graphic when the Mouse is Down")]
        public System.Drawing.Image DownLeftImage
        {
            get { return downLeftImage; }
            set
            {
                if (value == null)
                    return;

                if (downLeftImage != value)
                {
                    downLeftImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image downMiddleImage;
        [Category("DoubleComboBox")]
        [Description("The Middle Part of the Graphic when the Mouse is Down")]
        public System.Drawing.Image DownMiddleImage
        {
            get { return downMiddleImage; }
            set
            {
                if (value == null)
                    return;

                if (downMiddleImage != value)
                {
                    downMiddleImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image downRightImage;
        [Category("DoubleComboBox")]
        [Description("The Right Part of the Graphic when the Mouse is Down")]
        public System.Drawing.Image DownRightImage
        {
            get { return downRightImage; }
            set
            {
                if (value == null)
                    return;

                if (downRightImage != value)
                {
                    downRightImage = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The Disabled set wins over every other state while Enabled is false.
        /// </summary>
        private System.Drawing.Image disabledLeftImage;
        [Category("DoubleComboBox")]
        [Description("The Left Part of the Graphic when Disabled")]
        public System.Drawing.Image DisabledLeftImage
        {
            get { return disabledLeftImage; }
            set
            {
                if (value == null)
                    return;

                if (disabledLeftImage != value)
                {
                    disabledLeftImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image disabledMiddleImage;
        [Category("DoubleComboBox")]
        [Description("The Middle Part of the Graphic when Disabled")]
        public System.Drawing.Image DisabledMiddleImage
        {
            get { return disabledMiddleImage; }
            set
            {
                if (value == null)
                    return;

                if (disabledMiddleImage != value)
                {
                    disabledMiddleImage = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Image disabledRightImage;
        [Category("DoubleComboBox")]
        [Description("The Right Part of the Graphic when Disabled")]
        public System.Drawing.Image DisabledRightImage
        {
            get { return disabledRightImage; }
            set
            {
                if (value == null)
                    return;

                if (disabledRightImage != value)
                {
                    disabledRightImage = value;
                    this.Invalidate();
                }
            }
        }
        #endregion

        /// <summary>
        /// When false, OnSelectedIndexChanged skips the line check, so line-styled items can be
        /// selected like any other item.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        public bool UseDefaultSpecialItemStylesLineSelectableRule
        {
            get { return useDefaultSpecialItemStylesLineSelectableRule; }
            set { useDefaultSpecialItemStylesLineSelectableRule = value; }
        }


        /// <summary>
        /// Placeholder that SafeGetSelectedItem and SafeGetItem return when there is no selection
        /// or the index is out of range; OnPaint then draws it in the closed area in place of an
        /// empty field.
        /// </summary>
        private DoubleComboBoxItem _nullSelectedItem = null;
        public DoubleComboBoxItem NullSelectedItem
        {
            get { return _nullSelectedItem; }
            set { _nullSelectedItem = value; }
        }

        /// <summary>
        /// Placeholder for the second line, returned by the SelectedItem2 getter while no second
        /// item is selected.
        /// </summary>
        private DoubleComboBoxItem _nullSelectedItem2 = null;
        public DoubleComboBoxItem NullSelectedItem2
        {
            get { return _nullSelectedItem2; }
            set { _nullSelectedItem2 = value; }
        }

        #endregion // DoubleComboBox enhancements for 1.2

        protected override void OnResize(EventArgs e)
        {
            // Re-sends the selection-field height on every resize, taken from the reduced font
            // rather than from the new size.
            RefreshOurHeight();
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle outerClientRectangle = this.ClientRectangle;
            // Geometry example for a 120 x 30 control: buttonX = 120 - 14 - 2 = 104, buttonHeight
            // = 30 - 2 - 2 = 26, and the inner area is (2, 2, 102, 26), ending exactly where the
            // button begins.
            int buttonX = this.Width - DROPDOWN_BUTTON_WIDTH - BORDER_WIDTH;
            int buttonHeight = (this.Height - BORDER_WIDTH) - BORDER_WIDTH;
			Rectangle innerClientRectangle = Rectangle.Empty;
            innerClientRectangle = new Rectangle(BORDER_WIDTH, BORDER_WIDTH, (this.Width - DROPDOWN_BUTTON_WIDTH - BORDER_WIDTH) - BORDER_WIDTH, buttonHeight);

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            int textOffset = 0;
            int lineOffset = 0;

            if (UseGraphics)
            {
                Image leftImage, middleImage, rightImage;
                // Left image at x = 0, middle image tiled while a full tile still leaves room for
                // the right image, one last middle tile stretched to fill the gap, and the right
                // image flush with the right edge. Example: width 100 and widths 5/10/5 give tiles
                // at 5, 15 ... 75, a stretched tile of 100 - 85 - 5 = 10 at 85, and the right
                // image at 95.
                GetLeftMiddleRightImages(out leftImage, out middleImage, out rightImage);
                e.Graphics.DrawImage(leftImage, 0, 0, leftImage.Size.Width, leftImage.Size.Height);
                int pos = leftImage.Size.Width;
                while (pos < (this.Size.Width - (middleImage.Size.Width + rightImage.Size.Width)))
                {
                    e.Graphics.DrawImage(middleImage, pos, 0, middleImage.Size.Width, middleImage.Size.Height);
                    pos += middleImage.Size.Width;
                }
                e.Graphics.DrawImage(middleImage, pos, 0, (this.Size.Width - pos - rightImage.Size.Width), middleImage.Size.Height);
                e.Graphics.DrawImage(rightImage, this.Size.Width - rightImage.Size.Width, 0, rightImage.Size.Width, rightImage.Size.Height);
                using (Brush transparentBrush = new SolidBrush(Color.Transparent))
                {
                    e.Graphics.FillRectangle(transparentBrush, outerClientRectangle);
                }

                // In skin mode the text moves 3 px right, and the two lines each move 1 px toward
                // the middle: the top line down by lineOffset, the bottom line up by it.
                textOffset = 3;
                lineOffset = 1;
            }
            else
            {
                // Window colour when enabled, grey when disabled; the combo button is always drawn
                // in its normal, unpressed state.
                using (Brush backColorBrush = new SolidBrush((Enabled ? SystemColors.Window : Color.Gray)))
                {
                    e.Graphics.FillRectangle(backColorBrush, outerClientRectangle);
                }
                ControlPaint.DrawBorder3D(e.Graphics, outerClientRectangle, Border3DStyle.Sunken);
                ControlPaint.DrawComboButton(e.Graphics, buttonX, BORDER_WIDTH, DROPDOWN_BUTTON_WIDTH, buttonHeight, ButtonState.Normal);
            }

            Brush textBrush;
            // The highlight fill and highlight text colour apply only to the plain style; skin
            // mode always uses window text.
            if (this.Focused && UseGraphics == false)
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, innerClientRectangle);
                textBrush = SystemBrushes.HighlightText;
            }
            else
                textBrush = SystemBrushes.WindowText;

            // Because the SelectedItem2 getter returns NullSelectedItem2 for an empty second
            // selection, setting that placeholder makes this true whenever a first item or
            // NullSelectedItem exists.
            bool twoItemsSelected = (SafeGetSelectedItem() != null && SelectedItem2 != null);

            // Width of the image column left of the text. It starts from the first item's image;
            // the second item's ImageList image can only widen it, while a direct Image on the
            // second item replaces it outright.
            int figuredImageWidth = 0;
            if (SafeGetSelectedItem() != null && SafeGetSelectedItem() is DoubleComboBoxItem)
            {
                DoubleComboBoxItem item = (DoubleComboBoxItem)SafeGetSelectedItem();
                if (item.ImageIndex > -1)
                {
                    if (m_imageList != null && item.ImageIndex < m_imageList.Images.Count)
                    {
                        Image itemImage = m_imageList.Images[item.ImageIndex];
                        if (itemImage != null)
                            figuredImageWidth = itemImage.Width;
                    }
                }
                else if (item.Image != null)
                {
                    Image itemImage = item.Image;
                    if (itemImage != null)
                       figuredImageWidth = itemImage.Width;
                }
            }
            if (SelectedItem2 != null && SelectedItem2 is DoubleComboBoxItem)
            {
                DoubleComboBoxItem item2 = (DoubleComboBoxItem)SelectedItem2;
                if (item2.ImageIndex > -1)
                {
                    if (m_imageList != null && item2.ImageIndex < m_imageList.Images.Count)
                    {
                        Image itemImage2 = m_imageList.Images[item2.ImageIndex];
                        if (itemImage2 != null)
                            figuredImageWidth = Math.Max(figuredImageWidth, itemImage2.Width);
                    }
                }
                else if (item2.Image != null)
                {
                    Image itemImage2 = item2.Image;
                    if (itemImage2 != null)
                        figuredImageWidth = itemImage2.Width;
                }
            }

            Rectangle rect1;
            Rectangle rect2;
            RectangleF theText;
            RectangleF theText2;
            Font textFontToUse;
            if (twoItemsSelected)
            {
                // Each line gets half of the inner height. Example with inner height 26 and no
                // skin: the top line is y 2 to 15, the bottom starts at 2 + 13 + 1 = 16; with a 16
                // px image the text starts at x 18 and is 102 - 16 = 86 wide.
                rect1 = new Rectangle(innerClientRectangle.Left + textOffset, innerClientRectangle.Top + lineOffset, figuredImageWidth, innerClientRectangle.Height / 2);
                rect2 = new Rectangle(innerClientRectangle.Left + textOffset, ((innerClientRectangle.Top - lineOffset) + (innerClientRectangle.Height / 2)) + 1, figuredImageWidth, innerClientRectangle.Height / 2);
                theText = new RectangleF(innerClientRectangle.Left + textOffset + figuredImageWidth, innerClientRectangle.Top + lineOffset, innerClientRectangle.Width - figuredImageWidth, innerClientRectangle.Height / 2);
                theText2 = new RectangleF(innerClientRectangle.Left + textOffset + figuredImageWidth, (innerClientRectangle.Top - lineOffset) + (innerClientRectangle.Height / 2) + 1, innerClientRectangle.Width - figuredImageWidth, innerClientRectangle.Height / 2);
                // The reduced font is used only in the plain style; skin mode keeps the control's
                // own Font on both lines.
                textFontToUse = m_fontWhenTwoItemsSelected;
                if (UseGraphics)
                    textFontToUse = this.Font;
            }
            else
            {
                // Single-line layout over the full height. The copies into rect2 and theText2
                // matter when only a second item exists, which is then drawn in this full-height
                // spot with the normal font.
                rect1 = new Rectangle(innerClientRectangle.Left + textOffset, (innerClientRectangle.Top), figuredImageWidth, innerClientRectangle.Height);
                rect2 = rect1;
                theText = new RectangleF(innerClientRectangle.Left + figuredImageWidth + textOffset, (innerClientRectangle.Top), innerClientRectangle.Width - figuredImageWidth, innerClientRectangle.Height);
                theText2 = theText;
                textFontToUse = this.Font;
            }

            //vertically center the text...
            StringFormat vCenterAlign = new StringFormat();
            // Vertical centering only; horizontal alignment stays at the default near edge.
            vCenterAlign.LineAlignment = StringAlignment.Center;

            if (SafeGetSelectedItem() != null)
            {
                string itemText;
                if (SafeGetSelectedItem() is DoubleComboBoxItem)
                {
                    DoubleComboBoxItem item = (DoubleComboBoxItem) SafeGetSelectedItem();
                    itemText = item.Text;
                    if (item.ImageIndex > -1)
                    {
                        // The index is checked against the list's count before the image is drawn.
                        // The width pass above uses the same check.
                        if (m_imageList != null && item.ImageIndex < m_imageList.Images.Count)
                        {
                            Image itemImage = m_imageList.Images[item.ImageIndex];
                            // A shorter image is centred vertically. Example: rect1 height 26 and
                            // image height 16 give Y += 5 and height 16; a taller image is scaled
                            // to rect1 by DrawImage.
                            if (itemImage.Height < rect1.Height)
                            {
                                rect1.Y += (rect1.Height - itemImage.Height) / 2;
                                rect1.Height = itemImage.Height;
                            }
                            e.Graphics.DrawImage(itemImage, rect1);
                        }
                    }
                    else if (item.Image != null)
                    {
                        Image itemImage = item.Image;
                        if (itemImage.Height < rect1.Height)
                        {
                            rect1.Y += (rect1.Height - itemImage.Height) / 2;
                            rect1.Height = itemImage.Height;
                        }
                        e.Graphics.DrawImage(itemImage, rect1);
                    }

                }
                else
                    itemText = GetItemText(SafeGetSelectedItem());
                
                // Draws the text after the image, inside theText, which starts past the image
                // column.
                e.Graphics.DrawString(itemText, textFontToUse, textBrush, theText, vCenterAlign);
            }

            // Same rules as the first item, applied to rect2 and theText2, so a second item
            // without an image still starts after the shared image column.
            if (SelectedItem2 != null)
            {
                string item2Text;
                if (SelectedItem2 is DoubleComboBoxItem)
                {
                    DoubleComboBoxItem item2 = (DoubleComboBoxItem)SelectedItem2;
                    item2Text = item2.Text;
                    if (item2.ImageIndex > -1)
                    {
                        if (m_imageList != null && item2.ImageIndex < m_imageList.Images.Count)
                        {
                            Image itemImage2 = m_imageList.Images[item2.ImageIndex];
                            if (itemImage2.Height < rect2.Height)
                            {
                                rect2.Y += (rect2.Height - itemImage2.Height) / 2;
                                rect2.Height = itemImage2.Height;
                            }
                            e.Graphics.DrawImage(itemImage2, rect2);
                        }
                    }
                    else if (item2.Image != null)
                    {
                        Image itemImage2 = item2.Image;
                        if (itemImage2.Height < rect2.Height)
                        {
                            rect2.Y += (rect2.Height - itemImage2.Height) / 2;
                            rect2.Height = itemImage2.Height;
                        }
                        e.Graphics.DrawImage(itemImage2, rect2);
                    }
                }
                else
                {
                    item2Text = GetItemText(SelectedItem2);
                }

                e.Graphics.DrawString(item2Text, textFontToUse, textBrush, theText2, vCenterAlign);
            }

            if (this.Focused && UseGraphics == false)
            {
                // Drawn last so the dotted rectangle sits on top of the highlight and text.
                ControlPaint.DrawFocusRectangle(e.Graphics, innerClientRectangle);
            }

            // The base call runs after all custom drawing, so Paint subscribers draw over it.
            base.OnPaint(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Draws nothing when the bounds height differs from the list's item height, for
            // instance a request sized to the taller selection field set by RefreshOurHeight.
            if (GetItemHeight(e.Index) != e.Bounds.Height)
            {
                return;
            }
            // A selected row uses the highlight colour; a transparent row background is replaced
            // by white so the bitmap is opaque.
            Color backColor = this.BackColor;
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                backColor = SystemColors.Highlight;
            }
            else if (e.BackColor == Color.Transparent)
            {
                backColor = Color.White;
            }
            int bitmapWidth = e.Bounds.Width;
            Rectangle bounds = e.Bounds;
            // The row is composed in an off-screen bitmap and copied to the screen in one
            // DrawImage call, so the background, image and text appear together.
            using (Bitmap bitmap = new Bitmap(bitmapWidth, bounds.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    using (Brush backgroundBrush = new SolidBrush(backColor))
                    {
                        graphics.FillRectangle(backgroundBrush, 0, 0, e.Bounds.Width, e.Bounds.Height);
                    }
                    e.DrawFocusRectangle();
                    // Index -1 has no item, so the control's Text is drawn instead.
                    if (e.Index < 0)
                    {
                        using (Brush foreBrush = new SolidBrush(e.ForeColor))
                        {
							graphics.DrawString(this.Text, e.Font, foreBrush, 0f, 0f);
                        }
                    }
                    else if (Items[e.Index] is DoubleComboBoxItem)
                    {
                        DoubleComboBoxItem item = (DoubleComboBoxItem) Items[e.Index];
                        // A transparent item ForeColor means "no override", so the row's default
                        // colour is used.
                        Color textColor = ((item.ForeColor != Color.FromKnownColor(KnownColor.Transparent)) ? item.ForeColor : e.ForeColor);
                        if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                        {
                            textColor = SystemColors.HighlightText;
                        }
                        // The separator line is drawn across the row at half its height, and the
                        // item's text and image are still drawn afterwards.
                        if (item.SpecialItemStyle == DoubleComboBoxItem.SpecialItemStyles.Line)
                        {
                            using (Pen linePen = new Pen(Color.Black, 1f))
                            {
                                graphics.DrawLine(linePen, new Point(0, e.Bounds.Height / 2), new Point(e.Bounds.Width, e.Bounds.Height / 2));
                            }
                        }
                        // ImageList images are drawn square at the row height, with the text
                        // starting at x = row height; for a 16 px row the text begins at 16.
                        if ((item.ImageIndex != -1) && (m_imageList != null && item.ImageIndex < m_imageList.Images.Count))
                        {
                            using (Brush textBrush = new SolidBrush(textColor))
                            {
                                m_imageList.Draw(graphics, 0, 0, e.Bounds.Height, e.Bounds.Height, item.ImageIndex);
								graphics.DrawString(item.Text, e.Font, textBrush, e.Bounds.Height, 0f);
                            }
                        }
                        else if (item.Image != null)
                        {
                            using (Brush textBrush = new SolidBrush(textColor))
                            {
								graphics.DrawImage(item.Image, new Rectangle(0, 0, e.Bounds.Height, e.Bounds.Height));
								graphics.DrawString(item.Text, e.Font, textBrush, e.Bounds.Height, 0f);
                            }
                        }
                        else if (m_imageList != null)
                        {
                            using (Brush textBrush = new SolidBrush(textColor))
                            {
                                graphics.DrawString(item.Text, e.Font, textBrush, m_imageList.ImageSize.Width, 0f);
                            }
                        }
                        else
                        {
                            using (Brush textBrush = new SolidBrush(textColor))
                            {
							    graphics.DrawString(item.Text, e.Font, textBrush, 0f, 0f);
                            }
                        }
                    }
                    else
                    {
                        // Plain objects get the same ImageList indent and use GetItemText for
                        // their display string.
                        int imageOffset = 0;
                        if (m_imageList != null)
                        {
                            imageOffset = m_imageList.ImageSize.Width;
                        }
                        using (Brush textBrush = new SolidBrush(e.ForeColor))
                        {
                            graphics.DrawString(GetItemText(Items[e.Index]), e.Font, textBrush, imageOffset, 0f);
                        }
                    }
                }
                e.Graphics.DrawImage(bitmap, e.Bounds.Location);
            }
            base.OnDrawItem(e);
        }


        /// <summary>
        /// Hover flag: set by mouse enter and move, cleared only by WM_MOUSELEAVE in WndProc; every
        /// change repaints so the skin can switch.
        /// </summary>
        bool mouseIsOver = false;
        bool MouseIsOver
        {
            get
            {
                return mouseIsOver;
            }
            set
            {
                if (mouseIsOver != value)
                {
                    mouseIsOver = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Pressed flag: set by a left-button press, cleared on mouse up and when the drop-down
        /// closes; every change repaints.
        /// </summary>
        bool mouseIsDown = false;
        bool MouseIsDown
        {
            get
            {
                return mouseIsDown;
            }
            set
            {
                if (mouseIsDown != value)
                {
                    mouseIsDown = value;
                    this.Invalidate();
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Focus drives both the plain-style highlight and the skin choice, so gaining it
            // forces a repaint.
            this.Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Repaints to remove the focus highlight, rectangle or focused skin.
            this.Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            MouseIsOver = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button counts as pressed, but focus is taken for any button.
            if (e.Button == MouseButtons.Left)
                MouseIsDown = true;
            this.Focus();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            MouseIsDown = false;
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            MouseIsOver = true;
            base.OnMouseMove(e);
        }

        protected override void OnDropDown(EventArgs e)
        {
            // Snapshots both indices so that closing the list without a commit restores them.
            _restoreIndicesOnCancel = true;
            _selectedIndexToRestoreInOnCancel = this.SelectedIndex;
            _selectedIndex2ToRestoreInOnCancel = this.SelectedIndex2;
            base.OnDropDown(e);
        }
        
        /// <summary>
        /// The base call runs first, so DropDownClosed subscribers see the uncommitted selection.
        /// The restore then sets both indices, which raises the usual index-changed events again.
        /// Example: opened at 2, moved to 5 with the keyboard, closed without a commit: back to 2.
        /// </summary>
        protected override void OnDropDownClosed(EventArgs e)
        {
            MouseIsDown = false;
            base.OnDropDownClosed(e);
            if (_restoreIndicesOnCancel)
            {
                SelectedIndex = _selectedIndexToRestoreInOnCancel;
                SelectedIndex2 = _selectedIndex2ToRestoreInOnCancel;
                // The flag and both snapshot slots are reset only after both setters have run.
                _restoreIndicesOnCancel = false;
                _selectedIndex2ToRestoreInOnCancel = -2;
                _selectedIndexToRestoreInOnCancel = -2;
            }
        }

        /// <summary>
        /// True between OnDropDown and either a commit or the close that performs the restore.
        /// </summary>
        private bool _restoreIndicesOnCancel = false;
        protected override void WndProc(ref Message m)
        {
            try
            {
                int msgAsInt = m.Msg;
                switch (msgAsInt)
                {
                    case WM_MOUSELEAVE:
                        MouseIsOver = false;
                        break;
                    case WM_REFLECT_COMMAND:
                        // The notification code is the high word of WParam; for example (10 << 16)
                        // | 1000 shifts to 10, the value that raises SelectionChangeCanceled.
                        msgAsInt = m.WParam.ToInt32() >> 16;
                        if (msgAsInt == 10)
                        {
                            OnSelectionChangeCanceled(EventArgs.Empty);
                        }
                        break;
                }
                // Every message still reaches the base handler, including the two handled above,
                // so native behaviour continues unchanged.
                base.WndProc(ref m);
            }
            catch (NullReferenceException)
            {
                //This excption should be ignored. User is done.
            }
        }

        private void RefreshOurHeight()
        {
            try
            {
                // Height = twice the reduced font's line height plus both borders; for example a
                // 12 px font height gives 12 * 2 + 4 = 28. Any exception is swallowed, so a null
                // font or a failed handle leaves the height as it was.
                SetComboEditHeight(this, (m_fontWhenTwoItemsSelected.Height * 2) + (BORDER_WIDTH * 2));
            }
            catch (Exception)
            {
            }
        }

        /// <param name="cbo">ComboBox object</param>
        /// <param name="newHeight">Pixels</param>
        private void SetComboEditHeight(ComboBox cbo, int newHeight)
        {
            // Reading Handle creates the native window if it does not exist yet, so this call
            // forces creation when made from the constructor or a property setter.
            SendMessage(cbo.Handle, CB_SETITEMHEIGHT, -1, newHeight);
        }

        private object SafeGetSelectedItem()
        {
			// Falls back to NullSelectedItem, so the result is null only when there is no
			// selection and no placeholder.
			if (SelectedItem != null)
				return SelectedItem;
			return _nullSelectedItem;
        }

        private object SafeGetItem(int index)
        {
            // A null Items counts as empty, so every index then returns the placeholder.
            int itemsCount = 0;
            if (this.Items != null)
                itemsCount = this.Items.Count;

            if (index < 0 || index >= itemsCount)
                return _nullSelectedItem;
            return this.Items[index];
        }

        /// <summary>
        /// Chooses the skin images by priority: disabled, then pressed, then hovered and focused,
        /// then hovered, then focused, and otherwise normal. Example: an enabled, focused, hovered
        /// control that is not pressed gets the OverFocus set.
        /// </summary>
        private void GetLeftMiddleRightImages(out Image leftImage, out Image middleImage, out Image rightImage)
        {
            //Start with Normal then look for over etc and override
            leftImage = this.NormalLeftImage;
            middleImage = this.NormalMiddleImage;
            rightImage = this.NormalRightImage;

            if (this.Enabled == false)
            {
                leftImage = DisabledLeftImage;
                middleImage = DisabledMiddleImage;
                rightImage = DisabledRightImage;
                return;
            }

            if (MouseIsDown)
            {
                leftImage = DownLeftImage;
                middleImage = DownMiddleImage;
                rightImage = DownRightImage;
                return;
            }

            if (MouseIsOver)
            {
                if (this.Focused)
                {
                    leftImage = OverFocusLeftImage;
                    middleImage = OverFocusMiddleImage;
                    rightImage = OverFocusRightImage;
                    return;
                }
                else
                {
                    leftImage = OverLeftImage;
                    middleImage = OverMiddleImage;
                    rightImage = OverRightImage;
                    return;
                }
            }

            if (this.Focused)
            {
                leftImage = FocusLeftImage;
                middleImage = FocusMiddleImage;
                rightImage = FocusRightImage;
            }
        }
    }
}
