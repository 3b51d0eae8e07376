/*
 * Shows a pair of left and right adjustments in one two-selection combo box. The first selection
 * tracks the right adjustment's position and the second tracks the left's; when both positions
 * match, they collapse to one selection marked with the binaural image. Binding subscribes to both
 * adjustments' position-change-attempted events and rebuilds the list. A user commit moves both
 * adjustments to the chosen position inside one undo transaction, while a change from either
 * adjustment re-marks the images and rebuilds. Positions and list indexes differ when disabled
 * taper items are removed, so two helpers translate between them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Controls.General
{
    public class BinauralComboBoxAdjustmentControl : GenericBinauralAdjustmentControl
    {
        /// <summary>
        /// Control to enable a single combobox to be used for both left and right adjustments.
        /// </summary>
        private DoubleComboBox _doubleComboBox;

        /// <summary>
        /// Flag set when a change is in progress in the 'Side' adjustment.
        /// </summary>
        private bool sideAdjustmentChangesInProgress = false;

        /// <summary>
        /// Property that is used to determine whether to remove disabled taper items.
        /// </summary>
        private bool _RemoveDisabledTaperItems = false;

        /// <summary>
        /// Images placed on combo box items: the binaural image when both sides share a position,
        /// otherwise the right image on the first selection and the left image on the second.
        /// </summary>
        private Image _BinauralImage;
        private Image _RightImage;
        private Image _LeftImage;

        /// <summary>
        /// Main constructor.
        /// </summary>
        public BinauralComboBoxAdjustmentControl()
        {
            // Double buffering and transparent-background support go with the inner combo box,
            // whose back color is transparent.
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.DoubleBuffer, true);

            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "BinauralComboBoxAdjustmentControl";
            this._doubleComboBox = new DoubleComboBox();
            this._doubleComboBox.Name = this.Name + "_innerDoubleCB";
            this._doubleComboBox.Dock = DockStyle.Fill;
            this._doubleComboBox.BackColor = Color.Transparent;
            this.Controls.Add(this._doubleComboBox);
        }

        public void SetName(string name)
        {
            this.Name = name; 
            // Keeps the inner control named "<name>_innerDoubleCB" after a rename.
            this._doubleComboBox.Name = name + "_innerDoubleCB";
        }

        private bool ShowBinauralImage
        {
            get
            {
                // True only when both adjustments exist and share a position. For example,
                // positions 3 and 3 give true here and false for the left and right flags.
                return (RightAdjustment != null && LeftAdjustment != null && RightAdjustment.Position == LeftAdjustment.Position);
            }
        }

        private bool ShowLeftImage
        {
            get
            {
                // True when the left adjustment exists and the right is absent or at another
                // position; ShowRightImage mirrors this for the right side.
                return (LeftAdjustment != null && (RightAdjustment == null || RightAdjustment.Position != LeftAdjustment.Position));
            }
        }

        private bool ShowRightImage
        {
            get
            {
                return (RightAdjustment != null && (LeftAdjustment == null || RightAdjustment.Position != LeftAdjustment.Position));
            }
        }

        /// <summary>
        /// Overriden method to bind to the adjustment(s).
        /// </summary>
        protected override void BindToAdjustment()
        {
            base.BindToAdjustment();

            // Bind to the adjustment position events. 
            RightAdjustment.PositionChangeAttempted += new AdjustmentPositionChangeAttemptedEventHandler(RightAdjustment_PositionChangeAttempted);
            // Both sides route to HandlePositionChangeAttempted. UnbindFromAdjustment removes the
            // same pair, and both adjustments are dereferenced, so both must be set at this point.
            LeftAdjustment.PositionChangeAttempted += new AdjustmentPositionChangeAttemptedEventHandler(LeftAdjustment_PositionChangeAttempted);

            // Make sure the eventhandler is disabled.
            _doubleComboBox.SelectionChangeCommitted -= new EventHandler(_doubleComboBox_SelectionChangeCommitted);

            // The rebuild reattaches the commit handler at its end, so the removal just above
            // holds only until then.
            RefreshContentsAndSelection();
        }

        /// <summary>
        /// The left adjustment's performance strings define the item list for both sides. Positions
        /// disabled on both sides are skipped when RemoveDisabledTaperItems is set. A null or empty
        /// list leaves the combo box empty, and any exception switches to the rounded taper values.
        /// The rebuild then maps both positions to list indexes and places the images.
        /// </summary>
        private void RefreshContentsAndSelection()
        {
            _doubleComboBox.Items.Clear();

            try
            {
                if (LeftAdjustment.PerformanceStringList != null && LeftAdjustment.PerformanceStringList.Length != 0)
                {
                    int index = 0;
                    // Clears any selection left from before the items were cleared.
                    _doubleComboBox.SelectedIndex = -1;
                    _doubleComboBox.SelectedIndex2 = -1;

                    foreach (string performanceString in LeftAdjustment.PerformanceStringList)
                    {
                        // Exclude displaying the taper item if both sides are disabled.
                        if (!SkipAdjustmentPosition(index++))
                        {
                            _doubleComboBox.Items.Add(new DoubleComboBoxItem(performanceString));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Fallback list: every taper value is rounded half away from zero (2.5 gives 3,
                // -2.5 gives -3) and formatted in the current culture. No positions are skipped
                // here, so list index equals position.
                foreach (double taperItem in LeftAdjustment.Taper)
                {
                    double item = Math.Round(taperItem, MidpointRounding.AwayFromZero);
                    _doubleComboBox.Items.Add(new DoubleComboBoxItem(item.ToString(CultureInfo.CurrentCulture)));
                }
            }

            // Detached while selections are set from code and reattached at the end. Removing a
            // handler that is not attached does nothing, so the -= before += leaves exactly one
            // subscription.
            _doubleComboBox.SelectionChangeCommitted -= new EventHandler(_doubleComboBox_SelectionChangeCommitted);

            // The first selection is the right side and the second is the left, both as list
            // indexes after skipping.
            _doubleComboBox.SelectedIndex = GetIndexFromAdjustmentPosition(RightAdjustment);
            _doubleComboBox.SelectedIndex2 = GetIndexFromAdjustmentPosition(LeftAdjustment);

            // Show the correct images for left and right or binaural
            if (_doubleComboBox.SelectedIndex2 == _doubleComboBox.SelectedIndex)
            {
                // Equal sides collapse to a single selection, which gets the binaural image.
                _doubleComboBox.SelectedIndex2 = -1;
                if (BinauralImage != null)
                {
                    ((DoubleComboBoxItem)_doubleComboBox.Items[_doubleComboBox.SelectedIndex]).Image = BinauralImage;
                }
            }
            else
            {
                if (RightImage != null)
                {
                    ((DoubleComboBoxItem)_doubleComboBox.Items[_doubleComboBox.SelectedIndex]).Image = RightImage;
                }
                if (LeftImage != null)
                {
                    ((DoubleComboBoxItem)_doubleComboBox.Items[_doubleComboBox.SelectedIndex2]).Image = LeftImage;
                }
            }

            _doubleComboBox.SelectionChangeCommitted += new EventHandler(_doubleComboBox_SelectionChangeCommitted);

            this.Invalidate();
        }

        /// <summary>
        /// Overriden method for unbinding from adjustment.
        /// </summary>
        protected override void UnbindFromAdjustment()
        {
            base.UnbindFromAdjustment();

            // Unbind from the adjustment position events. 
            RightAdjustment.PositionChangeAttempted -= new AdjustmentPositionChangeAttemptedEventHandler(RightAdjustment_PositionChangeAttempted);
            // Removal with a new delegate instance works because delegate equality compares target
            // and method.
            LeftAdjustment.PositionChangeAttempted -= new AdjustmentPositionChangeAttemptedEventHandler(LeftAdjustment_PositionChangeAttempted);

            // Clear display
            _doubleComboBox.Text = "";
        }


        /// <summary>
        /// Settable / gettable property to control whether disabled taper items should be removed from the combobox control.
        /// </summary>
        public bool RemoveDisabledTaperItems
        {
            get
            {
                return _RemoveDisabledTaperItems;
            }

            set
            {
                // Rebuilds only on an actual change, which reruns the filtering and remaps both
                // selections to the new indexes.
                if (_RemoveDisabledTaperItems != value)
                {
                    _RemoveDisabledTaperItems = value;
                    RefreshContentsAndSelection();
                }
            }
        }

        public Image BinauralImage
        {
            get
            {
                return _BinauralImage;
            }
            set
            {
                _BinauralImage = value;

                // The visibility test reads the adjustments' positions, so the image goes straight
                // onto the current first selection when both sides match.
                if(ShowBinauralImage)
                {
                    ((DoubleComboBoxItem)_doubleComboBox.SelectedItem).Image = _BinauralImage;
                }
            }
        }

        public Image RightImage
        {
            get
            {
                return _RightImage;
            }
            set
            {
                _RightImage = value;

                if(ShowRightImage)
                {
                    ((DoubleComboBoxItem)_doubleComboBox.SelectedItem).Image = _RightImage;
                }
            }
        }

        public Image LeftImage
        {
            get
            {
                return _LeftImage;
            }
            set
            {
                _LeftImage = value;

                // The left image belongs to the second selection, so it is set through
                // SelectedItem2.
                if(ShowLeftImage)
                {
                    ((DoubleComboBoxItem) _doubleComboBox.SelectedItem2).Image = _LeftImage;
                }
            }
        }

        /// <summary>
        /// Settable / gettable property to control whether to use the graphical images instead of / with the text in the combox.
        /// </summary>
        public bool UseGraphics
        {
            get
            {
                return _doubleComboBox.UseGraphics;
            }

            set
            {
                if (value)
                {
                    // The theme is applied only when graphics are switched on; switching off does
                    // not revert it.
                    ThemeManager.Instance.ApplyTheme(_doubleComboBox);
                }

                _doubleComboBox.UseGraphics = value;
                // The two-selection font size is set on every assignment, whatever the value.
                _doubleComboBox.FontSizeWhenTwoItemsSelected = 10;
            }
        }

        /// <summary>
        /// Determines if the given adjustment position should be skipped. 
        /// An adjustment position should be skipped if RemoveDisabledTaperItems is true and the values over taper are disabled for both adjustments.
        /// </summary>
        private bool SkipAdjustmentPosition(int index)
        {
            // Skips only if removal is enabled and the position is disabled on both sides. For
            // example, left disabled and right enabled keeps the item.
            return (RemoveDisabledTaperItems && !LeftAdjustment.Taper.EnabledStates[index] && !RightAdjustment.Taper.EnabledStates[index]);
        }

        /// <summary>
        /// Counts non-skipped positions below the adjustment's position. Example: positions 0 to 4
        /// with 1 and 2 disabled on both sides and removal on. Position 4 counts 0 and 3, giving
        /// index 2, and position 0 gives 0.
        /// </summary>
        private int GetIndexFromAdjustmentPosition(IAdjustment adjustment)
        {
            int index = 0;

            for (int i = 0; i < adjustment.Position; i++)
            {
                if (!SkipAdjustmentPosition(i))
                {
                    index++;
                }
            }

            return index;
        }

        /// <summary>
        /// Inverse of GetIndexFromAdjustmentPosition: walks positions 0 to the left adjustment's
        /// MaxPosition and returns the position of the index-th shown item. With the same example,
        /// index 2 gives position 4; an index past the last item gives -1.
        /// </summary>
        private int GetAdjustmentPositionFromIndex(int index)
        {
            int itemsSoFar = 0;

            for (int i = 0; i <= LeftAdjustment.MaxPosition; i++)
            {
                if (!SkipAdjustmentPosition(i))
                {
                    if (itemsSoFar++ == index)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        private void _doubleComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Detached first so that the position writes and the rebuild below cannot re-enter
            // this handler.
            _doubleComboBox.SelectionChangeCommitted -= new EventHandler(_doubleComboBox_SelectionChangeCommitted);

            // Only the first selection is read, and both sides are set to it, so a user commit
            // always makes the pair binaural.
            int index = _doubleComboBox.SelectedIndex;
            if (!sideAdjustmentChangesInProgress)
            {
                // Brackets both position writes so they form one undo step labelled with the
                // binaural adjustment's undo text.
                OnUndoCompositeTransactionBegin(new CompositeUndoEventArgs(BinauralAdjustment.UndoText));
                LeftAdjustment.Position = GetAdjustmentPositionFromIndex(index);
                RightAdjustment.Position = GetAdjustmentPositionFromIndex(index);
                OnUndoCompositeTransactionEnd(new CompositeUndoEventArgs(BinauralAdjustment.UndoText));
            }

            RefreshContentsAndSelection();

            _doubleComboBox.SelectionChangeCommitted -= new EventHandler(_doubleComboBox_SelectionChangeCommitted);
            _doubleComboBox.SelectionChangeCommitted += new EventHandler(_doubleComboBox_SelectionChangeCommitted);
        }

        /// <summary>
        /// Clears the images on the old selections, converts both adjustments' new positions to
        /// list indexes, marks those items, then rebuilds. The newRightPosition and newLeftPosition
        /// values are list indexes, and -1 guards keep them in range.
        /// </summary>
        private void HandlePositionChangeAttempted()
        {
            _doubleComboBox.SelectionChangeCommitted -= new EventHandler(_doubleComboBox_SelectionChangeCommitted);

            sideAdjustmentChangesInProgress = true;

            int index = _doubleComboBox.SelectedIndex;
            int index2 = _doubleComboBox.SelectedIndex2;
            int newRightPosition = GetIndexFromAdjustmentPosition(RightAdjustment);
            int newLeftPosition = GetIndexFromAdjustmentPosition(LeftAdjustment);

            // Make sure the item(s) that was(were) selected no longer have anything in the image.
            if(index >= 0)
            {
                ((DoubleComboBoxItem)_doubleComboBox.Items[index]).Image = null;
            }
            
            if(index2 >= 0)
            {
                ((DoubleComboBoxItem)_doubleComboBox.Items[index2]).Image = null;
            }

            // Now show the correct images for left and right or binaural.
            if (newRightPosition == newLeftPosition)
            {
                // A shared index means one selection with the binaural image.
                _doubleComboBox.SelectedIndex2 = -1;
                if (BinauralImage != null && newRightPosition != -1)
                {
                    ((DoubleComboBoxItem)_doubleComboBox.Items[newRightPosition]).Image = BinauralImage;
                }
            }
            else
            {
                if (RightImage != null && newRightPosition != -1)
                {
                    ((DoubleComboBoxItem)_doubleComboBox.Items[newRightPosition]).Image = RightImage;
                }
                if (LeftImage != null && newLeftPosition != -1)
                {
                    ((DoubleComboBoxItem)_doubleComboBox.Items[newLeftPosition]).Image = LeftImage;
                }
            }

            // Cleared before the rebuild so later user commits write positions again.
            sideAdjustmentChangesInProgress = false;
            RefreshContentsAndSelection();
            _doubleComboBox.SelectionChangeCommitted -= new EventHandler(_doubleComboBox_SelectionChangeCommitted);
            // Reattached once after the detach at the top, because the rebuild already added it
            // and -= first avoids a double subscription.
            _doubleComboBox.SelectionChangeCommitted += new EventHandler(_doubleComboBox_SelectionChangeCommitted);
        }

        private void LeftAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Both sides share one handler and ignore the event arguments.
            HandlePositionChangeAttempted();
        }

        private void RightAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HandlePositionChangeAttempted();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // Passes the enabled state to the inner combo box and repaints it before the base
            // class raises EnabledChanged.
            _doubleComboBox.Enabled = this.Enabled;
            _doubleComboBox.Invalidate();
            base.OnEnabledChanged(e);
        }
    }
} 
