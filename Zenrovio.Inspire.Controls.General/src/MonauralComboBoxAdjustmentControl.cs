using System;
using System.Drawing;
using System.Globalization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// Class this represents a Monaural control for which the underlying adjustment is an <see cref="IUpDownAdjustment"/>.
    /// This control will display the <see cref="IAdjustment.Taper"/>.
    /// </summary>
    public class MonauralComboBoxAdjustmentControl : GenericMonauralAdjustmentControl
    {
        private DoubleComboBox _doubleComboBox;

        public MonauralComboBoxAdjustmentControl()
        {
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.SupportsTransparentBackColor | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
            InitializeComponent();
            // Docking, cursor, font and handler are set after InitializeComponent, because the
            // combo box only exists once that method has run.
            _doubleComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _doubleComboBox.Cursor = System.Windows.Forms.Cursors.Hand;
            _doubleComboBox.Font = FontTheme.GetFont(ThemeFont.ComboBoxText);
            _doubleComboBox.SelectionChangeCommitted += new EventHandler(_doubleComboBox_SelectionChangeCommitted);

            this.Controls.Add(_doubleComboBox);
        }

        /// <summary>
        /// Initializes the combo box and various event handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "MonauralComboBoxAdjustmentControl";
            _doubleComboBox = new DoubleComboBox() { Name = "dcbo" + this.Name };
        }

        /// <summary>
        /// Binds the current control to the adjustment.
        /// </summary>
        protected override void BindToAdjustment()
        {
            base.BindToAdjustment();

            Adjustment.TaperChanged += new EventHandler(this.adjustment_TaperChanged);

            Adjustment.Taper.EnabledStateChanged += new EventHandler(this.Taper_EnabledStateChanged);
            
            RefreshContents();
        }

        /// <summary>
        /// Unbinds the current control.
        /// </summary>
        protected override void UnbindFromAdjustment()
        {
            base.UnbindFromAdjustment();

            Adjustment.TaperChanged -= new EventHandler(this.adjustment_TaperChanged);
            Adjustment.Taper.EnabledStateChanged -= new EventHandler(this.Taper_EnabledStateChanged);
        }

        #region Layout / Redraw Handlers

        protected override void OnEnabledChanged(EventArgs e)
        {
            // The inner combo box does not follow this control's Enabled state by itself, so it is
            // copied across and the box is repainted.
            _doubleComboBox.Enabled = this.Enabled;
            _doubleComboBox.Invalidate(); // forces the DoubleComboBox to redraw itself based on Enabled state
            base.OnEnabledChanged(e);
        }

        #endregion

        /// <summary>
        /// Sets the name to the specified value.
        /// </summary>
        /// <param name="name"></param>
        public void SetName(string name)
        {
            this.Name = "MonauralCombobox_" + name;
            _doubleComboBox.Name = "dcbo_" + name;
        }

        /// <summary>
        /// Gets/sets the font of the control.
        /// Set to production font by default.
        /// </summary>
        public override System.Drawing.Font Font 
        { 
            get { return _doubleComboBox.Font; }
            set { _doubleComboBox.Font = value; }
        }

        #region Event Handlers

        /// <summary>
        /// Refreshes the contents of the list box by removing prior items and adding back new items.
        /// <para>
        /// Wrap is off for each control. This is intentional.
        /// </para>
        /// </summary>
        private void RefreshContents()
        {
            // The list is cleared before refilling, so items are never duplicated. If the
            // adjustment has no performance strings, the box stays empty apart from what the
            // fallback adds.
            _doubleComboBox.Items.Clear();
            try
            {
                if (Adjustment.PerformanceStringList != null && Adjustment.PerformanceStringList.Length > 0)
                {
                    using (Graphics g = this.CreateGraphics())
                    {
                        System.Drawing.StringFormat f = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoWrap);
                        int j = 0;
                        foreach (String item in Adjustment.PerformanceStringList)
                        {
                            // The counter j moves forward for every performance string, skipped or
                            // not, so j always equals the adjustment position and not the combo
                            // index.
                            if (!SkipAdjustmentPosition(j++))
                            {
                                _doubleComboBox.Items.Add(item);
                                // The drop-down only ever widens. For example, an item measuring
                                // 73.6 pixels gives 10 + 73 = 83, which replaces a DropDownWidth
                                // of 80, while a narrower item leaves the width unchanged.
                                int tempWidth = 10 + (int)(g.MeasureString(item, this.Font, int.MaxValue, f).Width);
                                if (tempWidth > _doubleComboBox.DropDownWidth)
                                {
                                    _doubleComboBox.DropDownWidth = tempWidth;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) 
            {
                // This fallback ignores RemoveDisabledTaperItems and adds one item for every taper
                // value. Taper values round half away from zero, so 2.5 shows as "3" and -2.5 as
                // "-3".
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;

                // When the performance strings cannot be read, the exception is swallowed here
                // and the rounded taper values are shown instead.

                foreach (double val in Adjustment.Taper)
                {
                    double roundedVal = Math.Round(val, MidpointRounding.AwayFromZero);
                    _doubleComboBox.Items.Add(roundedVal.ToString(cultureInfo));
                }
            }

            // The selection is resynchronised after every rebuild, because Items.Clear leaves no
            // item selected.
            RefreshAdjustmentControl();
        }

        /// <summary>
        /// Refreshes the contents of the adjustment control to match what is stored
        /// in the underlying adjustment.
        /// </summary>
        /// <remarks>
        /// Used to make the contents of the control mimic the visible settings, according
        /// to the particular control or control collection being used.
        /// </remarks>
        protected override void RefreshAdjustmentControl()
        {
            this._doubleComboBox.SelectionChangeCommitted -= new EventHandler(this._doubleComboBox_SelectionChangeCommitted);

            // The event is unhooked so that setting SelectedIndex from code cannot be treated as a
            // user commit. In any case, SelectionChangeCommitted fires only for user actions.
            this._doubleComboBox.SelectedIndex = GetIndexFromAdjustmentPosition(Adjustment);

            this._doubleComboBox.SelectionChangeCommitted += new EventHandler(this._doubleComboBox_SelectionChangeCommitted);
        }

        /// <summary>
        /// Refreshes the contents when disabled taper items are being removed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Taper_EnabledStateChanged(object sender, EventArgs e)
        {
            // Enabled-state changes alter the item list only when disabled positions are hidden.
            // Otherwise the list keeps the same items.
            if (RemoveDisabledTaperItems)
            {
                RefreshContents();
            }
        }

        /// <summary>
        /// Handles the Taper changed event of the adjustment.  Force a refresh of the box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void adjustment_TaperChanged(Object sender, EventArgs e)
        {
            RefreshContents();
        }

        /// <summary>
        /// When the selected index of the combo box changes, update the adjustment.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _doubleComboBox_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            // The begin and end calls share one args object, so the position change becomes a
            // single undo step.
            CompositeUndoEventArgs cA = new CompositeUndoEventArgs(Adjustment.UndoText);
            OnUndoCompositeTransactionBegin(cA);
            // The combo index must be mapped back to a position because hidden positions leave
            // gaps. If the index matches no visible position, the mapping returns -1.
            Adjustment.Position = GetAdjustmentPositionFromIndex(_doubleComboBox.SelectedIndex);
            OnUndoCompositeTransactionEnd(cA);

            // the bound adjustment object probably modifies the adjustment of its peer,
            // according to AlignmentStatus. it is (typically in SELECT) important that
            // the shown value of UI elements is refreshed to show the values stored in the device.
            RefreshContents();
        }

        private Side _Side = Side.Binaural;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the side.
        /// </summary>
        /// <value>The side.</value>
        public Side Side
        {
            get { return _Side; }
            set { _Side = value; }
        }

        /// <summary>
        /// Gets the size of the double combo box.
        /// </summary>
        /// <value>The size of the double combo box.</value>
        public System.Drawing.Size DoubleComboBoxSize
        {
            get { return _doubleComboBox.Size; }
        }

        /// <summary>
        /// Sets whether this <see cref="MonauralComboBoxAdjustmentControl"/> uses graphics or not.
        /// </summary>
        public bool UseGraphics
        {
            set
            {
                if (value)
                    ThemeManager.Instance.ApplyTheme(_doubleComboBox); // theme all of the things
                // The theme is applied only when graphics are switched on. The font size used for
                // two selected items is reset to 10 on every set, whatever the value.
                _doubleComboBox.UseGraphics = value;
                _doubleComboBox.FontSizeWhenTwoItemsSelected = 10f;
            }
            get { return _doubleComboBox.UseGraphics; }
        }

        private bool _RemoveDisabledTaperItems;
        /// <summary>
        /// Gets or sets a value indicating whether disabled taper items should be removed from the list of selections.
        /// </summary>
        /// <value><c>true</c> if removing; otherwise, <c>false</c>.</value>
        public bool RemoveDisabledTaperItems
        {
            get { return _RemoveDisabledTaperItems; }
            set
            {
                // Rebuilding happens only on a real change. This also means the setter can call
                // RefreshContents before any adjustment is bound, if it is set to true early.
                if (_RemoveDisabledTaperItems != value)
                {
                    _RemoveDisabledTaperItems = value;
                    // force a refresh
                    RefreshContents();
                }
            }
        }

        /// <summary>
        /// Called from RefreshContents.  If we are removing disabled taper items from the list then
        /// see if the current adjustment position's taper element is disabled or not.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool SkipAdjustmentPosition(int index)
        {
            // EnabledStates is indexed by position, so it must hold at least as many entries as
            // the highest position checked.
            return ((RemoveDisabledTaperItems == true) && (Adjustment.Taper.EnabledStates[index] == false));
        }

        /// <summary>
        /// get which item to select based on the adjustment position. we need this in particular when the 
        /// the adjustment position != index in the DoubleComboBox.
        /// </summary>
        /// <param name="adjustment"></param>
        /// <returns></returns>
        private int GetIndexFromAdjustmentPosition(IAdjustment adjustment)
        {
            int index = 0;
            // The result counts the visible positions below the current one. For example, with
            // position 3 and position 1 hidden, positions 0 and 2 are counted, giving index 2.
            for (int i = 0; i < adjustment.Position; i++)
            {
                if (!SkipAdjustmentPosition(i))
                    index++;
            }
            return index;
        }

        /// <summary>
        /// Allow two-way mapping. When we click a combo box item, we need to map
        /// its index to a particular adjustment position. Do not simply set the adjuster
        /// to the selectedIndex in the combobox, because there may be shenanigans going on.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetAdjustmentPositionFromIndex(int index)
        {
            int itemsIndex = 0;
            // This walks positions 0 to MaxPosition, counting only visible ones. For example, with
            // position 1 hidden, index 1 maps to position 2.
            for (int position = 0; position <= Adjustment.MaxPosition; position++)
            {
                if (!SkipAdjustmentPosition(position))
                {
                    if (itemsIndex++ == index)
                        return position;
                }
            }
            return -1;
        }

        private bool _ForceAdjustmentDisabled;
        /// <summary>
        /// Gets/Sets an option to force the underlying adjustment to be Disabled.
        /// </summary>
        public bool ForceAdjustmentDisabled
        {
            get { return _ForceAdjustmentDisabled; }
            set
            {
                _ForceAdjustmentDisabled = value;
                RefreshEnabledState();
            }
        }

        protected override void RefreshEnabledState()
        {
            // A forced disable wins over the adjustment's own enabled state. Clearing it hands the
            // decision back to the base class.
            if (ForceAdjustmentDisabled == true)
                Enabled = false;
            else
                base.RefreshEnabledState();
        }

        #endregion 
    }

}
