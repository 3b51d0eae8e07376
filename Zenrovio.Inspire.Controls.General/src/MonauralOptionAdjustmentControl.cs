using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// Class that represents a Monaural control for which the underlying adjustment is an <see cref="IUpDownAdjustment"/>
    /// It will loop through the positions of the underlying object and show appropriate values for the value.
    /// </summary>
    /// <remarks>
    /// The baseline for this class is still the single sided adjustment, but conditional logic can modify the visual and perhaps
    /// underlying behavior to simply and modify the behavior to allow it to work on binaural sides.
    /// </remarks>
    public class MonauralOptionAdjustmentControl : GenericMonauralAdjustmentControl
    {
        // Layout constants
        private const int NORMAL_ALLOCATED_OPTION_HEIGHT = 18;
        private const int SMALL_ALLOCATED_OPTION_HEIGHT = 14;
        private const int ALLOCATED_OPTION_WIDTH = 15;

        private bool _useSmallFonts;
        private bool _ForceAdjustmentDisabled;
        private RoundedOptionGroup roundedOptionGroup1;
        private Panel panelAdjustmentLabels;

        /// <summary>
        /// Gets/Sets whether the labels use the small font and the options use small spacing.
        /// </summary>
        public bool UseSmallFonts
        {
            get { return _useSmallFonts; }
            set
            {
                _useSmallFonts = value;
                roundedOptionGroup1.UseSmallSpacing = UseSmallFonts;
            }
        }

        /// <summary>
        /// Gets the height allocated to each option, depending on <see cref="UseSmallFonts"/>.
        /// </summary>
        public int AllocatedOptionHeight
        {
            get
            {
                if (UseSmallFonts)
                    return SMALL_ALLOCATED_OPTION_HEIGHT;
                return NORMAL_ALLOCATED_OPTION_HEIGHT;
            }
        }

        /// <summary>
        /// Gets/Sets an option to force the underlying adjustment to be Disabled.
        /// </summary>
        public bool ForceAdjustmentDisabled
        {
            get { return _ForceAdjustmentDisabled; }
            set
            {
                if (_ForceAdjustmentDisabled != value)
                {
                    _ForceAdjustmentDisabled = value;
                    HandleEnabledChanged();
                }
            }
        }

        // new public events
        public event CompositeUndoEventHandler PreAdjust;
        protected virtual void OnPreAdjust (CompositeUndoEventArgs e) 
        {
            if (PreAdjust != null)
                PreAdjust(this, e);
        }

        public event CompositeUndoEventHandler PostAdjust;
        protected virtual void OnPostAdjust(CompositeUndoEventArgs e)
        {
            if (PostAdjust != null) 
                PostAdjust(this, e);
        }

        private readonly Cursor _enabledCursor = Cursors.Hand;
        private readonly Cursor _disabledCursor = Cursors.Default;
        // Private member variables
        private Color _disabledColor = SystemColors.ControlText;
        private Color _enabledColor = SystemColors.ControlText;
        private Side _Side = Side.Binaural;
        private bool _ShowAdjustmentLabels = true;


        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MonauralOptionAdjustmentControl"/> class
        /// </summary>
        public MonauralOptionAdjustmentControl() {
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            BackColor = Color.Transparent;

            _disabledColor = ColorTheme.GetColor(ThemeColor.ControlTextInactive);
            _enabledColor = ColorTheme.GetColor(ThemeColor.ControlText);

            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Initializes the content controls for the control.
        /// </summary>
        private void InitializeComponent()
        {
            using (new LayoutSentry(this, true))
            {
                roundedOptionGroup1 = new RoundedOptionGroup();
                panelAdjustmentLabels = new DoubleBufferedPanel();

                this.roundedOptionGroup1.AutoScroll = true;
                this.roundedOptionGroup1.Name = "roundedOptionGroup1";
                this.roundedOptionGroup1.TabIndex = 0;
                this.roundedOptionGroup1.OptionCheckedChanged += new Zenrovio.Shared.Controls.Widgets.RoundedOptionGroup.OptionCheckedChangedEventHandler(this.roundedOptionGroup1_OptionCheckedChanged);
                this.roundedOptionGroup1.Width = ALLOCATED_OPTION_WIDTH;

                this.roundedOptionGroup1.Dock = System.Windows.Forms.DockStyle.Left;


                //
                // panelAdjustmentLabels
                //
                this.panelAdjustmentLabels.Padding = new Padding(0, 3, 0, 2);
                this.panelAdjustmentLabels.Dock = DockStyle.Left;
                this.Layout += new LayoutEventHandler(MonauralOptionAdjustmentControl_Layout);
                if (_ShowAdjustmentLabels)
                    this.Controls.Add(this.panelAdjustmentLabels);

                this.Controls.Add(this.roundedOptionGroup1);
            }
        }

        /// <summary>
        /// Updates the visual appearance of the control (without affecting the underlying adjustment)
        /// so that the appearance reflects the underlying adjustment, according to the control's present
        /// <see cref="Side"/> property.
        /// </summary>
        protected override void RefreshAdjustmentControl()
        {
            roundedOptionGroup1.OptionCheckedChanged -= new Zenrovio.Shared.Controls.Widgets.RoundedOptionGroup.OptionCheckedChangedEventHandler(this.roundedOptionGroup1_OptionCheckedChanged);

            switch (Side)
            {
                case Side.Left:
                    roundedOptionGroup1.RoundedBorderColor = ColorTheme.GetColor(ThemeColor.Highlight);
                    break;
                case Side.Right:
                    roundedOptionGroup1.RoundedBorderColor = ColorTheme.GetColor(ThemeColor.DataSelected);
                    break;
                default:
                    break;
            }

            if (Adjustment != null)
            {
                // The option index is the adjustment position, while labels are stored in reverse
                // order. So option i pairs with label Count-1-i.
                roundedOptionGroup1.SetOptionChecked(Adjustment.Position, true);

                if (ForceAdjustmentDisabled == false && Adjustment.Enabled)
                {
                    for (int i = 0; i < Adjustment.Taper.Count; i++)
                    {
                        bool enabled = Adjustment.Taper.EnabledStates[i];
                        // When the override is on, the currently selected position stays enabled
                        // even if its taper entry is disabled, so the chosen value is never shown
                        // as unavailable.
                        if (OverrideTaperEnabledIfPositionSelected)
                        {
                            if (i == Adjustment.Position)
                            {
                                enabled = true;
                            }
                        }
                        roundedOptionGroup1.SetOptionEnabled(i, enabled);
                    }
                }
                else
                {
                    // When the control is disabled, every option is greyed out, using the group's
                    // own count, which may differ from the taper count.
                    for (int i = 0; i < roundedOptionGroup1.OptionCount; i++)
                    {
                        roundedOptionGroup1.SetOptionEnabled(i, false);
                    }
                }

                // Note: the labels are stored in reverse order, so each position maps to its inverse index.
                for (int i = 0; i < Adjustment.Taper.Count; i++)
                {
                    // For example, with 4 labels, position 0 goes to label 3, the bottom one, and
                    // position 3 goes to label 0, the top one. Positions without a label are
                    // skipped.
                    if (i >= panelAdjustmentLabels.Controls.Count)
                        break;
                    panelAdjustmentLabels.Controls[CalcInversePosition(i)].Text = Adjustment.PerformanceStringList[i];
                }

                if (AutoSize)
                    this.Size = RecommendedMinimumSize;
            }

            roundedOptionGroup1.OptionCheckedChanged += new Zenrovio.Shared.Controls.Widgets.RoundedOptionGroup.OptionCheckedChangedEventHandler(this.roundedOptionGroup1_OptionCheckedChanged);
        }

        private int CalcInversePosition(int position)
        {
            // The result is Count-1-position. It is correct only while the panel holds exactly one
            // label per performance string.
            int inverpos = panelAdjustmentLabels.Controls.Count - 1;
            inverpos -= position;
            return inverpos;
        }

        #region Adjustment Event Handlers

        private void AdjustmentTaper_EnabledStateChanged(Object sender, EventArgs e)
        {
            HandleEnabledChanged();
        }

        private void HandleEnabledChanged()
        {
            RefreshAdjustmentControl();
            SetLabelsEnabledStatus();
        }

        private void Adjustment_EnabledChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentControl();
            SetLabelsEnabledStatus();
        }

        private void SetLabelsEnabledStatus()
        {
            for (int i=0; i < roundedOptionGroup1.OptionCount; i++)
            {
                // Each label takes its enabled state from the option control at the same position,
                // read from the group's Controls list by index.
                SetLabelEnabled(i,roundedOptionGroup1.Controls[i].Enabled);
            }
            OnLabelsRefreshed();
        }

        private void OnLabelsRefreshed()
        {
            if (LabelsRefreshed != null)
            {
                LabelsRefreshed(this, new LabelRefreshedEventArgs(roundedOptionGroup1.OptionCount));
            }
        }

        public delegate void LabelClickedEventHandler(object sender, OptionCheckedChangedEventArgs e);
        public delegate void LabelsRefreshedEventHandler (object sender, LabelRefreshedEventArgs e);
        public event LabelsRefreshedEventHandler LabelsRefreshed;
        internal bool IsLabelEnabled(int position)
        {
            bool result = false;
            // A position outside the option controls reads as disabled rather than throwing.
            if (roundedOptionGroup1.Controls.Count > position)
            {
                result = roundedOptionGroup1.Controls[position].Enabled;
            }

            return result;
        }

        internal void SetLabelEnabled(int position, bool isEnabled)
        {
            // Positions past the label count are ignored, so setting this without labels does
            // nothing.
            if (position < panelAdjustmentLabels.Controls.Count)
            {
                AntiAliasLabel aLabel = (AntiAliasLabel)panelAdjustmentLabels.Controls[CalcInversePosition(position)];
                aLabel.Enabled = isEnabled;
            }
        }

        #endregion

        /// <summary>
        /// Event handler for when the option selection is changed by the user.  This is rerouted 
        /// to handle adjustment data and enable/disable of other settings.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Arguments that contain the new index value selected</param>
        private void roundedOptionGroup1_OptionCheckedChanged(object sender, OptionCheckedChangedEventArgs e)
        {
            // Unchecks are ignored unless the adjustment is forced disabled. In that case
            // PreAdjust and PostAdjust still fire, but the position is never written.
            if (e.Checked == false && ForceAdjustmentDisabled == false)
            {
                return;
            }
            try
            {
                if (PreAdjust != null)
                {
                    PreAdjust(this, new CompositeUndoEventArgs(Adjustment.UndoText));  
                }
                // The flag is raised only for the duration of the write and is cleared in the
                // finally block, even if setting the position throws.
                _DoingUserAction = true;
                //INSP-2708. We don't want to refresh this if Force Adjustment Disabled is checked (as this just sets the display).
                if (e.Checked && ForceAdjustmentDisabled == false)
                {
                    Adjustment.Position = e.Index;
                }
            }
            finally
            {
                // PostAdjust is raised in the finally block so that every PreAdjust is matched,
                // even when the position write fails.
                if (PostAdjust != null)
                {
                    PostAdjust(this, new CompositeUndoEventArgs(Adjustment.UndoText));
                }
                _DoingUserAction = false;
            }
        }

        private bool _DoingUserAction = false;
        /// <summary>
        /// Represents whether or not this control is the originator of an 
        /// adjustment change
        /// </summary>
        public bool DoingUserAction
        {
            get
            {
                return _DoingUserAction;
            }
        }

        /// <summary>
        /// Gets or sets the side of the control.  Drives the color theme.
        /// Note this is normally only used in an AEM Control
        /// </summary>
        public Side Side
        {
            get { return _Side; }
            set 
            {
                _Side = value; 
                RefreshAdjustmentControl(); 
            }
        }
 
        #region Public Methods

        /// <summary>
        /// Sets the control to use the specified <see cref="IAdjustment"/>.
        /// </summary>
        protected override void BindToAdjustment()
        {
            base.BindToAdjustment();
            Adjustment.EnabledChanged += new EventHandler(Adjustment_EnabledChanged);
            Adjustment.Taper.EnabledStateChanged += new EventHandler(AdjustmentTaper_EnabledStateChanged);

            // Build the backwards label panel. That's right, backwards, 
            // so that the loudest thing is up and the silence is down.
            roundedOptionGroup1.OptionCount = 0;
            panelAdjustmentLabels.SuspendLayout();
            panelAdjustmentLabels.Visible = false;
            panelAdjustmentLabels.Controls.Clear();

            try
            {
                // Look through the performance string list from the adjustment object 
                // and create our new list to show on the screen as we walk through it
                if (Adjustment.PerformanceStringList != null)
                {
                    // The loop walks backwards, so the first label added holds the highest
                    // position. The Tag keeps the real position for clicks.
                    for (int i = Adjustment.PerformanceStringList.Length - 1; i >= 0; i--)
                    {
                        string item = (string)Adjustment.PerformanceStringList.GetValue(i);
                        roundedOptionGroup1.OptionCount++;

                        AntiAliasLabel labelPerformanceString = new AntiAliasLabel();

                        //rounded option
                        labelPerformanceString.BackColor = Color.Transparent;
                        labelPerformanceString.Font = FontTheme.GetFont(UseSmallFonts ? ThemeFont.ControlTextSmall : ThemeFont.ControlText);
                        labelPerformanceString.ForeColor = _enabledColor;
                        labelPerformanceString.DisabledTextColor = _disabledColor;
                        labelPerformanceString.Height = AllocatedOptionHeight;
                        labelPerformanceString.Cursor = _enabledCursor;

                        labelPerformanceString.Text = item;

                        labelPerformanceString.TextAlign = ContentAlignment.MiddleLeft;
                        labelPerformanceString.Dock = DockStyle.Top;
                        labelPerformanceString.Click += new EventHandler(labelPerformanceString_Click);

                        panelAdjustmentLabels.Controls.Add(labelPerformanceString);

                        // Save the Index as part of the tag.
                        labelPerformanceString.Tag = i;
                    }
                }
            }
            catch (System.Exception)
            {
                // If the performance strings cannot be read, fall back to the number of taper positions.
                BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1);
                // If the strings fail, the option count falls back to the taper count with no
                // labels. RefreshAdjustmentControl then indexes an empty label panel, so this path
                // depends on that refresh tolerating no labels.
                roundedOptionGroup1.OptionCount = Adjustment.Taper.Count;
            }

            // Make the backwards labels app display correctly with the correct enabled status
            RefreshAdjustmentControl();
            SetLabelsEnabledStatus();
            RefreshToolTips();

            panelAdjustmentLabels.ResumeLayout();
            panelAdjustmentLabels.Visible = true;
        }


        /// <summary>
        /// Removes the assoicated adjustment from the control.
        /// </summary>
        protected override void UnbindFromAdjustment()
        {
            base.UnbindFromAdjustment();
            Adjustment.EnabledChanged -= new EventHandler(Adjustment_EnabledChanged);
            Adjustment.Taper.EnabledStateChanged -= new EventHandler(AdjustmentTaper_EnabledStateChanged);
        }

        #endregion

        public event LabelClickedEventHandler LabelClicked;

        private void labelPerformanceString_Click(Object sender, EventArgs e)
        {
            // The Tag holds the real adjustment position, not the label's index within the panel.
            int tag = (int)(sender as AntiAliasLabel).Tag;

            // Jump through some hoops to get this to work the right way...
            OnPreAdjust(new CompositeUndoEventArgs(String.Empty, Side.None));
            try
            {
                if (ForceAdjustmentDisabled == false)
                {
                    Adjustment.Position = tag;
                }

                OnLabelClicked(tag);
            }
            finally
            {
                OnPostAdjust(new CompositeUndoEventArgs(String.Empty, Side.None));
            }
        }

        /// <summary>
        /// Invokes the <see cref="LabelClicked"/> event.
        /// </summary>
        /// <param name="index"></param>
        public void OnLabelClicked(int index)
        {
            if (this.LabelClicked != null)
                this.LabelClicked(this, new OptionCheckedChangedEventArgs(index, true));
        }

        private void MonauralOptionAdjustmentControl_Layout(object sender, LayoutEventArgs e)
        {
            roundedOptionGroup1.Width = ALLOCATED_OPTION_WIDTH;
            // The labels take all the width left beside the fixed 15-pixel option column.
            panelAdjustmentLabels.Width = Width - roundedOptionGroup1.Width;
        }

        #region Properties

        /// <summary>
        /// Gets/Sets the visibility of the labels (not visible = fully Aem).
        /// </summary>
        public bool ShowAdjustmentLabels
        {
            get { return _ShowAdjustmentLabels; }
            set
            {
                if (value != _ShowAdjustmentLabels)
                {
                    _ShowAdjustmentLabels = value;
                    if (_ShowAdjustmentLabels)
                    {
                        Controls.Add(panelAdjustmentLabels);
                    }
                    else
                    {
                        Controls.Remove(panelAdjustmentLabels);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the <see cref="MonauralOptionAdjustmentControl"/> should auto size
        /// itself to best reflect the size of the control and underlying adjustment object.
        /// </summary>
        public override bool AutoSize
        {
            get
            {
                return _AutoSize;
            }
            set
            {
                // whether value is true or false, this control will always autoSize itself.
                _AutoSize = true;
            }
        }

        /// <summary>
        /// Returns the Recommended minumum size of the control based on the size of the labels and the number of positions.
        /// </summary>
        public Size RecommendedMinimumSize
        {
            get
            {
                float widthOfWidest = 0;
                if ((ShowAdjustmentLabels) && (panelAdjustmentLabels.Controls.Count > 0))
                {
                    using (Graphics g = panelAdjustmentLabels.Controls[0].CreateGraphics())
                    {
                        foreach (Control c in panelAdjustmentLabels.Controls)
                        {
                            if (c is AntiAliasLabel)
                            {
                                float tempWidth = g.MeasureString(((AntiAliasLabel)c).Text, c.Font).Width;
                                if (tempWidth > widthOfWidest)
                                    widthOfWidest = tempWidth;
                            }
                        }
                    }
                }
                // For example, with a widest label of 60.4 pixels and 3 normal options, the size
                // is (60+1)+15+0+0 = 76 wide and 3*18+3+2 = 59 high.
                return new Size((Convert.ToInt32(widthOfWidest) + 1) + ALLOCATED_OPTION_WIDTH + panelAdjustmentLabels.Padding.Left + panelAdjustmentLabels.Padding.Right, (roundedOptionGroup1.OptionCount * AllocatedOptionHeight) + panelAdjustmentLabels.Padding.Top + panelAdjustmentLabels.Padding.Bottom);
            }
        }

        #endregion

        private bool _AutoSize;
        private bool _OverrideTaperEnabledIfPositionSelected;

        /// <summary>
        /// Gets / Sets whether to override the Taper enabled state for the 
        /// selected position.
        /// </summary>
        /// <remarks>
        /// This property was added for the A800 Adaptive adjustment in which some
        /// Taper options are disabled but you are still able to select a 
        /// "For Absolute" value.
        /// </remarks>
        public bool OverrideTaperEnabledIfPositionSelected 
        { 
            get { return _OverrideTaperEnabledIfPositionSelected; }
            set
            {
                if (_OverrideTaperEnabledIfPositionSelected != value)
                {
                    _OverrideTaperEnabledIfPositionSelected = value;
                    RefreshAdjustmentControl();
                    SetLabelsEnabledStatus();
                }
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            SetLabelsEnabledStatus();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Listeners are told the position count again when visibility changes, because labels
            // that are now shown may need to be re-laid out.
            OnLabelsRefreshed();
        }
    }

    /// <summary>
    /// Provides information about the refresh event.
    /// </summary>
    public class LabelRefreshedEventArgs : EventArgs
    {
        private int _numberOfPositions;
        /// <summary>
        /// Constructs the event.
        /// </summary>
        /// <param name="NumberOfPositions">Number of positions.</param>
        public LabelRefreshedEventArgs (int NumberOfPositions) 
        {
            _numberOfPositions = NumberOfPositions;
        }

        /// <summary>
        /// Gets the number of positions.
        /// </summary>
        /// <value>Number of positions.</value>
        public int NumberOfPositions
        {
            get { return _numberOfPositions; }
        }
    }
}
