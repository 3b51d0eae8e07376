/*
 * Drives a WinForms fitting panel for hearing aid test modes. Three toggle buttons enter or exit
 * full-on gain, user gain and reference gain per side through the HearingAidTestPanelDirector, and
 * a return button exits the active modes. Update passes the fitting model to the embedded
 * HearingAidTestController, caches the current side and then calls UpdateUI. UpdateUI resyncs the
 * buttons from the director's side test mode manager, picks the content area and header, sets
 * adjustment locks and, while reference gain is active on any side, rebuilds the memory radios and
 * compression grid. Every handler and update path reads Director, so it must be assigned before
 * use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.Widgets.OptionControls;
using System.Windows.Threading;

namespace Zenrovio.Inspire.Main.FittingPanels
{
	/// <summary>
	/// Two notions of the current side are read here. _CurrentSide, cached by Update, drives the
	/// toggles, images, compression writes and column visibility. The RTG labels and the choice of
	/// instrument for the memory radios read Director.State.CurrentSide directly.
	/// </summary>
	public class HearingAidTestPanel : FittingPanel, IFittingPanelController
	{
        /// <summary>
        /// Created lazily by the ToolTip property from the components container, so the constructor
        /// and SetupMemories share one instance.
        /// </summary>
        private PFSToolTip _ToolTip;
        /// <summary>
        /// Set through BlinkOnNextUpdate and consumed by the next Update, which clears it before
        /// starting the timer.
        /// </summary>
        private bool _blinkOnNextUpdate = false;
        /// <summary>
        /// Non-null only while a one-shot timer is pending. BlinkInstructions and Dispose both
        /// treat null as meaning no timer.
        /// </summary>
        Timer _blinkTimer;
	    /// <summary>
	    /// Row 0 is the 1:1 row and row 1 the 3:1 row, in the order the rows are added in
	    /// InitializeComponent.
	    /// </summary>
	    const int OMNI_POSITION = 0;
        const int DIRECTIONAL_POSITION = 1;
        /// <summary>
        /// The narrow width is used for memoriesGroup when the instrument has one memory. The wide
        /// width is used for two or for four or more. compressionGroup always uses the narrow
        /// width.
        /// </summary>
        const int TWO_MEMORIES__PANEL_WIDTH = 203;
        const int FOUR_MEMORIES__PANEL_WIDTH = 397;
        /// <summary>
        /// Clamped memory count from the last SetupMemories call: 1, 2 or 4. It stays 0 until the
        /// reference gain controls are first built, so until then the radio handlers take their
        /// fewer-than-four branches.
        /// </summary>
        int _numberOfMemories = 0;
        HearingAidTestPanelDirector _Director;
        private ButtonEmphasizer _returnToUserSettingsButtonEmpahsizer;
        private IContainer components;
        private ResourceContextChooser resourceContextPicker;
        private ControlThemeProvider controlThemeProvider;
	    /// <summary>
	    /// Side.None until the first Update. A handler that runs before then acts on no side.
	    /// </summary>
	    Side _CurrentSide = Side.None;
        private DoubleBufferedTableLayoutPanel mainTableLayout;
        private DoubleBufferedTableLayoutPanel optionsLayoutPanel;
        private RoundButton fullOnGainButton;
        private RoundButton userGainButton;
        private RoundButton returnToUserSettingsButton;
        private PictureBox fullOnGainSidePictureBox;
        private OutlineGroupBox adaptiveFeaturesGroupBox;
        private DoubleBufferedTableLayoutPanel adaptiveFeaturesLayoutPanel;
        private HearingAidTestController hearingAidTestController;
        private PictureBox userGainSidePictureBox;
        private RoundButton referenceGainButton;
        private PictureBox referenceGainSidePictureBox;
        private DoubleBufferedTableLayoutPanel referenceGainLayoutPanel;
        private OutlineGroupBox compressionGroup;
        private OutlineGroupBox memoriesGroup;
        private AntiAliasRadioButton radioMemory1;
        private AntiAliasRadioButton radioMemory2;
        private AntiAliasRadioButton radioMemory3;
        private AntiAliasRadioButton radioMemory4;
        private AntiAliasLabel testModesDifferLabel;
        private RadioButtonGroup radioGroupCompressionOptions;

	    /// <summary>
	    /// Nothing here reads Director. It is assigned after construction through the internal
	    /// property, and its event subscriptions are made there.
	    /// </summary>
	    public HearingAidTestPanel() { 
			InitializeComponent();

            // Workaround for gap bug in underlying TLP control (PFS edit) http://support.microsoft.com/kb/312090
            adaptiveFeaturesLayoutPanel.Dock = DockStyle.Fill;
            referenceGainLayoutPanel.Dock = DockStyle.Fill;

            // The label fills the group box, and the 20 pixel padding keeps its centred text away
            // from the border.
            testModesDifferLabel.Dock = DockStyle.Fill;
            testModesDifferLabel.Padding = new Padding( 20 );

            // Row indices OMNI_POSITION and DIRECTIONAL_POSITION must match the row order added in
            // InitializeComponent.
            radioGroupCompressionOptions.RadioButtonRows[OMNI_POSITION].Text = UITranslator.GetString(InspireStringKeys.Omni);
            radioGroupCompressionOptions.RadioButtonRows[DIRECTIONAL_POSITION].Text = UITranslator.GetString(InspireStringKeys.Directional);
            // Column 0 is the left ear and column 1 the right, matching GetColumnOfSide.
            radioGroupCompressionOptions.RadioButtonColumns[0].Color = ColorTheme.GetColor(ThemeColor.ReferenceGainCompressionRowBorder);
            radioGroupCompressionOptions.RadioButtonColumns[1].Color = ColorTheme.GetColor(ThemeColor.ReferenceGainCompressionRowBorderRight);
            // UpdateReferenceGainUI detaches the RadioButtonChecked handler while it checks cells
            // from code, and reattaches it afterwards. The label-clicked handler stays attached.
            radioGroupCompressionOptions.RadioButtonChecked += radioGroupCompressionOptions_RadioButtonChecked;
            radioGroupCompressionOptions.RadioButtonLabelClicked += radioGroupCompressionOptions_RadioButtonLabelClicked;

            SetToolTips();

		    _returnToUserSettingsButtonEmpahsizer = new ButtonEmphasizer(returnToUserSettingsButton);
		}

        /// <summary>
        /// Lazy creation lets SetToolTips, which runs from the constructor, and later SetupMemories
        /// calls reuse the same tooltip.
        /// </summary>
        private PFSToolTip ToolTip
        {
            get
            {
                if (this._ToolTip == null)
                    _ToolTip = PFSToolTip.CreateToolTip(components);

                return _ToolTip;
            }
        }

        /// <summary>
        /// The radioMemory1 tooltip set here is replaced by SetupMemories whenever the reference
        /// gain controls are rebuilt.
        /// </summary>
        private void SetToolTips()
        {
            ToolTip.SetToolTip(fullOnGainButton, UITranslator.GetString(InspireStringKeys.FullOnGain_ToolTip));
            ToolTip.SetToolTip(userGainButton, UITranslator.GetString(InspireStringKeys.UserGain_ToolTip));
            ToolTip.SetToolTip(referenceGainButton, UITranslator.GetString(InspireStringKeys.ReferenceGain_ToolTip));
            ToolTip.SetToolTip(returnToUserSettingsButton, UITranslator.GetString(InspireStringKeys.ReturnToUserSettings_ToolTip));
            ToolTip.SetToolTip(radioMemory1, UITranslator.GetString(InspireStringKeys.OmniFlatReference_ToolTip));
            radioGroupCompressionOptions.RadioButtonRows[OMNI_POSITION].ToolTip = UITranslator.GetString(InspireStringKeys.Omni_ToolTip);
            radioGroupCompressionOptions.RadioButtonRows[DIRECTIONAL_POSITION].ToolTip = UITranslator.GetString(InspireStringKeys.Directional_ToolTip);
        }

        /// <summary>
        /// The order matters. The controller updates first, then _CurrentSide is taken from the
        /// model, and only then does UpdateUI read it. Caching the side after UpdateUI would leave
        /// the buttons and images one update behind.
        /// </summary>
        public override void Update(FittingModel model, InspireFittingController mainController)
        {
            // Only memory indexes 0 to 3 are handled by this panel. A higher current memory is
            // reset to the first memory before the controller updates.
            if (model.CurrentMemoryIndex > 3)
                model.SetCurrentMemory(0);

            hearingAidTestController.Update(model, mainController);

            _CurrentSide = model.CurrentSide;

		    // The flag is cleared before the timer starts, so each request acts once. A request
		    // made while a timer is still pending is dropped in BlinkInstructions.
		    if (this.BlinkOnNextUpdate)
		    {
		        this.BlinkOnNextUpdate = false;
                this.BlinkInstructions();
		    }

            UpdateUI();
        }

	    /// <summary>
	    /// Read and reset only by Update. Setting it has no effect until the next model update
	    /// arrives.
	    /// </summary>
	    public bool BlinkOnNextUpdate
	    {
	        get
	        {
	            return _blinkOnNextUpdate;
	        }
	        set
	        {
	            _blinkOnNextUpdate = value;
	        }
	    }

	    private void BlinkInstructions()
        {
            // At most one blink timer exists at a time. A repeat request while it runs is ignored.
            // The timer removes itself after a single 500 ms tick.
            if(_blinkTimer != null)
                return;

            // This is a Windows Forms timer, so Tick is raised on the UI thread and can touch the
            // panel's fields directly.
            _blinkTimer = new Timer();
            _blinkTimer.Interval = 500;
            _blinkTimer.Tick += BlinkTimer_Tick;
            _blinkTimer.Start();
        }

        private void BlinkTimer_Tick(object sender, EventArgs e)
        {
            // Stop and dispose on the first tick, so the timer fires exactly once.
            _blinkTimer.Stop();
            _blinkTimer.Dispose();
            // Clearing the field lets the next request create a new timer and tells Dispose there
            // is nothing left to stop.
            _blinkTimer = null;
        }

        internal HearingAidTestPanelDirector Director
        {
            get
            {
                // The Director must be assigned before any UI handler or update uses it. Otherwise
                // this throws.
                if (_Director == null)
                    throw new Exception("Director required");
                return _Director;
            }
            set
            {
                // Reassigning moves both event subscriptions from the old director to the new one.
                // A director whose State is null gets no side-change subscription.
                if (_Director != value)
                {
                    if (_Director != null)
                    {
                        _Director.ReferenceGainOptionChanged -= Director_ReferenceGainOptionChanged;
                        if (_Director.State != null)
                            _Director.State.SideChanged -= State_SideChanged;
                    }
                    // The new value is dereferenced without a check, so the value assigned must be
                    // non-null.
                    _Director = value;
                    _Director.ReferenceGainOptionChanged += Director_ReferenceGainOptionChanged;
                    if (_Director.State != null)
                        _Director.State.SideChanged += State_SideChanged;
                }
            }
        }

        /// <summary>
        /// Pass-through to the embedded controller. The panel keeps no copy of this flag.
        /// </summary>
        public bool ForceLowestLevelRefreshOnNextUpdate
        {
            get { return this.hearingAidTestController.ForceLowestLevelRefreshOnNextUpdate; }
            set { this.hearingAidTestController.ForceLowestLevelRefreshOnNextUpdate = value; }
        }

        /// <summary>
        /// Unknown modes fall back to the full-on gain picture box.
        /// </summary>
        private PictureBox GetPictureBox(TestMode testMode)
        {
            switch (testMode)
            {
                case TestMode.FullOnGain:
                    return this.fullOnGainSidePictureBox;
                case TestMode.ReferenceGain:
                    return this.referenceGainSidePictureBox;
                case TestMode.UserGain:
                    return this.userGainSidePictureBox;
                default:
                    return this.fullOnGainSidePictureBox;
            }
        }

        /// <summary>
        /// This public entry point exits every active mode on both ears, whatever side is currently
        /// selected.
        /// </summary>
        public void ReturnToUserSettings()
        {
            ReturnToUserSettings(Side.Both);
        }

        private void ReturnToUserSettings(Side side)
        {
            // Enum.GetValues walks every TestMode value, so a newly added mode is also exited
            // here.
            foreach (TestMode testMode in Enum.GetValues(typeof(TestMode)))
            {
                // Exit each mode only on the part of the requested side where that mode is active.
                // Modes that do not touch that side are left alone.
                var intersection = Director.SideTestModeManager.GetTestModeSide(testMode).GetIntersection(side);
                // For example, with reference gain on Both and a request for Left, the
                // intersection is Left, so only the left ear leaves reference gain and the right
                // stays in it.
                if (intersection != Side.None)
                    Director.ExitTestMode(intersection, testMode);
            }
            // UpdateUI turns the now inactive buttons off with their handlers detached, so no
            // further exit calls are made.
            UpdateUI();
        }

        private void returnToUserSettingsButton_Click(object sender, EventArgs e)
		{
            // The button returns only the currently selected side, while the public overload
            // returns both sides.
            ReturnToUserSettings(_CurrentSide);
		}

        private void fullOnGainButton_ToggledChanged(object sender, EventArgs e)
        {
            // The button's Toggled value at the time of the event decides whether the mode is
            // entered (true) or exited (false).
            HandleTestModeToggle(TestMode.FullOnGain, fullOnGainButton.Toggled);
        }

        private void userGainButton_ToggledChanged(object sender, EventArgs e)
        {
            HandleTestModeToggle(TestMode.UserGain, userGainButton.Toggled);
        }

        private void referenceGainButton_ToggledChanged(object sender, EventArgs e)
        {
            HandleTestModeToggle(TestMode.ReferenceGain, referenceGainButton.Toggled);

            // The RTG text is refreshed only when reference gain is switched on. Switching it off
            // leaves the labels as they are.
            if (referenceGainButton.Toggled)
                UpdateRTGLabels(true);
        }

        private void State_SideChanged(object sender, EventArgs e)
        {
            // A side change only shows or hides the labels. The text is kept from the last
            // refresh.
            UpdateRTGLabels(false);
        }

        /// <summary>
        /// With updateRTGText false, only visibility changes. With true, the text of each visible
        /// label is also rewritten from that side's instrument. Both shows both labels, Left or
        /// Right shows only that label, and a current side of None matches no branch and leaves the
        /// labels untouched.
        /// </summary>
        private void UpdateRTGLabels(bool updateRTGText)
        {
            // The label is "RTG:" plus a newline plus the rounded gain. Math.Round rounds to even,
            // so 12.6 shows as 13 and 12.5 shows as 12.
            string initialText = string.Format(CultureInfo.CurrentCulture, "{0}:{1}", UITranslator.GetString(InspireStringKeys.RTG), Environment.NewLine);

            if (Director.State.CurrentSide == Side.Both)
            {
                // In the reference gain table, column 0 of row 0 holds the left RTG label and
                // column 2 holds the right. Cells without an AntiAliasLabel are skipped.
                var rtgLeftLbl = referenceGainLayoutPanel.GetControlFromPosition(0, 0) as AntiAliasLabel;
                if (rtgLeftLbl != null)
                {
                    rtgLeftLbl.Visible = true;

                    if (updateRTGText)
                        rtgLeftLbl.Text = initialText + GetRTGTextForSide(Side.Left);
                }

                var rtgRightLbl = referenceGainLayoutPanel.GetControlFromPosition(2, 0) as AntiAliasLabel;
                if (rtgRightLbl != null)
                {
                    rtgRightLbl.Visible = true;

                    if (updateRTGText)
                        rtgRightLbl.Text = initialText + GetRTGTextForSide(Side.Right);
                }
            }
            else if (Director.State.CurrentSide == Side.Left)
            {
                var rtgLeftLbl = referenceGainLayoutPanel.GetControlFromPosition(0, 0) as AntiAliasLabel;
                if (rtgLeftLbl != null)
                {
                    rtgLeftLbl.Visible = true;

                    if (updateRTGText)
                        rtgLeftLbl.Text = initialText + GetRTGTextForSide(Side.Left);
                }

                var rtgRightLbl = referenceGainLayoutPanel.GetControlFromPosition(2, 0) as AntiAliasLabel;
                if (rtgRightLbl != null)
                    rtgRightLbl.Visible = false;
            }
            else if (Director.State.CurrentSide == Side.Right)
            {
                var rtgLeftLbl = referenceGainLayoutPanel.GetControlFromPosition(0, 0) as AntiAliasLabel;
                if (rtgLeftLbl != null)
                    rtgLeftLbl.Visible = false;

                var rtgRightLbl = referenceGainLayoutPanel.GetControlFromPosition(2, 0) as AntiAliasLabel;
                if (rtgRightLbl != null)
                {
                    rtgRightLbl.Visible = true;

                    if (updateRTGText)
                        rtgRightLbl.Text = initialText + GetRTGTextForSide(Side.Right);
                }
            }
        }

        private string GetRTGTextForSide(Side side)
        {
            // Example: a ReferenceTestGain of 21.7 gives "22", so the label shows the RTG prefix
            // with 22 on the next line.
            var hiaInstrument = Director.State.GetHostInstrument(side) as HIAInstrument;
            // An instrument that is not an HIAInstrument yields an empty value, leaving only the
            // "RTG:" prefix.
            return hiaInstrument != null ? Math.Round(hiaInstrument.ReferenceTestGain).ToString(CultureInfo.CurrentCulture) : string.Empty;
        }

        private void HandleTestModeToggle(TestMode testMode, bool toggled)
        {
            // Entering or exiting a mode is wrapped in a binaural event transaction, with binaural
            // roll-off control disabled. The disposal order is inner first: roll-off is restored,
            // then the transaction ends.
            using (Director.State.FittingDataManager.CreateBinauralEventTransaction(string.Empty))
            {
                using (this.hearingAidTestController.CreateDisableBinauralRollOffControlTransaction())
                {
                    if (toggled)
                    {
                        // Tracking records only mode entries, using the enum name as text. Exits
                        // are not tracked.
                        TrackData.HearingAidTestClicked(testMode.ToString());
                        // _CurrentSide comes from the last Update, so a click acts on whichever
                        // ear or ears were last shown.
                        Director.EnterTestMode(_CurrentSide, testMode);
                    }
                    else
                    {
                        Director.ExitTestMode(_CurrentSide, testMode);
                    }

                    // UpdateUI runs inside both transactions, so the buttons and options resync
                    // before roll-off control is restored and the binaural transaction ends.
                    UpdateUI();

                    if (toggled)
                    {
                        // Auto-centering is queued at Background priority. It runs after the
                        // current UI update and the enclosing transactions have finished, not
                        // inside them. This happens only when a mode is entered.
                        Dispatcher.CurrentDispatcher.BeginInvoke((Action) (() => Director.PerformAutoCenterAllSides()), DispatcherPriority.Background);
                    }
                }
            }
        }

        private bool ShouldBeToggled(TestMode testMode)
        {
            // A button counts as toggled if the mode is active on the current side or is held in
            // the saved test mode manager. A mode can therefore show as on even when it is not
            // applied.
            return Director.SideTestModeManager.GetTestModeSide(testMode).DoesSideIntersect(_CurrentSide) || Director.SaveSideTestModeManager.GetTestModeSide(testMode).DoesSideIntersect(_CurrentSide);
        }

		/// <summary>
		/// Called after every model update, toggle and return. Each toggle button is flipped only
		/// when it differs from ShouldBeToggled. Then the return button, side images, visible
		/// content area, header text, adjustment locks and reference gain controls are set, in that
		/// order.
		/// </summary>
		private void UpdateUI()
		{
		    // Update toggle buttons
            if (userGainButton.Toggled != ShouldBeToggled(TestMode.UserGain))
            {
                // Detach the handler before flipping the button from code, so syncing the UI to
                // the model does not call HandleTestModeToggle and enter or exit a test mode a
                // second time. The handler is reattached right after.
                userGainButton.ToggledChanged -= userGainButton_ToggledChanged;
                userGainButton.Toggled = !userGainButton.Toggled;
                userGainButton.ToggledChanged += userGainButton_ToggledChanged;
            }

            if (fullOnGainButton.Toggled != ShouldBeToggled(TestMode.FullOnGain))
            {
                // Same detach and reattach as for the user gain button, so the programmatic toggle
                // does not re-enter the test mode logic.
                fullOnGainButton.ToggledChanged -= fullOnGainButton_ToggledChanged;
                fullOnGainButton.Toggled = !fullOnGainButton.Toggled;
                fullOnGainButton.ToggledChanged += fullOnGainButton_ToggledChanged;

                // Called only when the full-on gain button actually changed state, not on every
                // refresh.
                Director.CheckMemoryIndex(TestMode.FullOnGain);
            }

            if (referenceGainButton.Toggled != ShouldBeToggled(TestMode.ReferenceGain))
            {
                // Same detach and reattach pattern. When the button turns on here,
                // referenceGainButton_ToggledChanged does not run, so the RTG label text is not
                // refreshed by this path.
                referenceGainButton.ToggledChanged -= referenceGainButton_ToggledChanged;
                referenceGainButton.Toggled = !referenceGainButton.Toggled;
                referenceGainButton.ToggledChanged += referenceGainButton_ToggledChanged;

                Director.CheckMemoryIndex(TestMode.ReferenceGain);
            }

            // Because ShouldBeToggled also counts the saved manager, the return button stays
            // enabled for a mode that is only saved.
            bool areAnyToggled = userGainButton.Toggled || fullOnGainButton.Toggled || referenceGainButton.Toggled;

            // Update return to user settings button
            if (areAnyToggled)
                returnToUserSettingsButton.Enabled = true;
            else
                returnToUserSettingsButton.Enabled = false;

            // Update images
            bool showSameTestMode = false;
            // Side images appear only when both ears are shown. For a single side, all three
            // images are cleared.
            if (_CurrentSide == Side.Both)
            {
                int numToggledModes = 0;
                foreach (TestMode testMode in Enum.GetValues(typeof(TestMode)))
                {
                    SideHelper sideHelper = Director.SideTestModeManager.GetTestModeSide(testMode);
                    // Only a mode that is on exactly one side gets a side image. A mode on both
                    // sides or on none shows no image.
                    if (sideHelper.IsSingleSide)
                    {
                        // The image shows which single ear the mode covers. For example, user gain
                        // on Left only puts the left icon next to the user gain button.
                        GetPictureBox(testMode).Image = SideSmallImageList.GetSideImage(sideHelper.Side);
                        ++numToggledModes;
                    }
                    else
                    {
                        GetPictureBox(testMode).Image = null;
                    }
                }

                // More than one test mode applied to a single side means the two ears are in
                // different modes. The feature area is then replaced by the "modes differ" label.
                if (numToggledModes > 1)
                    showSameTestMode = true;
            }
            else
            {
                foreach (TestMode testMode in Enum.GetValues(typeof(TestMode)))
                {
                    GetPictureBox(testMode).Image = null;
                }
            }

            // The differ label replaces both layouts and the group box header is blanked, because
            // no one header fits two different modes.
            if (showSameTestMode)
            {
                this.adaptiveFeaturesLayoutPanel.Visible = false;
                this.referenceGainLayoutPanel.Visible = false;
                this.testModesDifferLabel.Visible = true;
                this.adaptiveFeaturesGroupBox.Text = String.Empty;
            }
            else
            {
                // The memory and compression options are shown only when reference gain covers
                // part of the current side. Otherwise the adaptive features layout is shown.
                bool customizeMemoryShowing = Director.SideTestModeManager.GetTestModeSide(TestMode.ReferenceGain).GetIntersection(_CurrentSide) == Side.None;
                this.adaptiveFeaturesLayoutPanel.Visible = customizeMemoryShowing;
                this.referenceGainLayoutPanel.Visible = !customizeMemoryShowing;
                this.testModesDifferLabel.Visible = false;

                if(customizeMemoryShowing)
                {
                    string soundEnvironment = Director.State.FittingDataManager.GetWinningTranslatedSynonym(Synonyms.SoundEnvironment); // localized
                    string listeningTube = Director.State.FittingDataManager.GetWinningTranslatedSynonym(Synonyms.ListeningTube); // localized
                    // With no listening tube, the header is the sound environment alone. Otherwise
                    // it is "Environment - Tube", for example "Quiet - Thin".
                    if (listeningTube == "")
                    {
                        this.adaptiveFeaturesGroupBox.Text = soundEnvironment;
                    }
                    else
                    {
                        // Both parts are already translated strings. The format only joins them
                        // with a spaced hyphen.
                        this.adaptiveFeaturesGroupBox.Text = string.Format(CultureInfo.InvariantCulture, "{0} - {1}", soundEnvironment, listeningTube);
                    }
                }
                else
                {
                    this.adaptiveFeaturesGroupBox.Text = UITranslator.GetString(InspireStringKeys.ReferenceGainAdaptiveFeatures_Label);
                }
            }

            // The sides in user gain mode get forced-disabled set to false. Every other side of
            // Both gets it set to true. For example, user gain on Left only gives Left false and
            // Right true. With no user gain, both sides are set to true.
            Side lockedSide = Director.SideTestModeManager.GetTestModeSide(TestMode.UserGain).Side;
            SideHelper shouldBeUnlockedSide = new SideHelper(Side.Both);
            shouldBeUnlockedSide.Remove(lockedSide);

            // Side.None is skipped, so the controller is only called for real sides. The two calls
            // together cover each ear of Both exactly once.
            if (lockedSide != Side.None)
                hearingAidTestController.SetForceAdjustmentDisabled(lockedSide, false);

            if (shouldBeUnlockedSide.Side != Side.None)
            {
                hearingAidTestController.SetForceAdjustmentDisabled(shouldBeUnlockedSide.Side, true);
            }

            // Update Reference Gain
            if (Director.SideTestModeManager.GetTestModeSide(TestMode.ReferenceGain).Side != Side.None)
            {
                UpdateReferenceGainUI();
            }
        }

        /// <summary>
        /// The pending timer is stopped before disposal so that its Tick cannot run against a
        /// disposed panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_blinkTimer != null)
                {
                    _blinkTimer.Stop();
                    _blinkTimer.Dispose();
                    _blinkTimer = null;
                }

                // components holds the resource chooser, the theme provider and the
                // HearingAidTestController, which were all created with it in InitializeComponent.
                if (components != null)
                    components.Dispose();

                // Unhook from the director so a disposed panel no longer receives option-changed
                // updates.
                if (_Director != null)
                    _Director.ReferenceGainOptionChanged -= Director_ReferenceGainOptionChanged;
            }
            base.Dispose(disposing);
        }

        private string GetCoilIndication(Side side)
        {
            // For Both, identical indications are shown once, different ones as "left/right", and
            // a single available one alone. If neither side has one, the result is empty.
            if (side == Side.Both)
            {
                var left = GetCoilIndication(Side.Left);
                var right = GetCoilIndication(Side.Right);

                // For example, telecoil on the left and autocoil on the right gives the two
                // translated strings joined by a slash. Telecoil on both ears gives the telecoil
                // string once.
                if (left.Length > 0 && right.Length > 0)
                {
                    if (left == right)
                        return left;
                    else
                        return left + "/" + right;
                }
                else if (left.Length > 0)
                    return left;
                else if (right.Length > 0)
                    return right;
            }
            else
            {
                // Telecoil takes precedence over autocoil when a side supports both.
                if (Director.IsTelecoilSupported(side))
                    return UITranslator.GetString(InspireStringKeys.AnalogTelecoilMaxDeviation);
                if (Director.IsAutocoilSupported(side))
                    return UITranslator.GetString(InspireStringKeys.Autocoil);
            }
            return string.Empty;
        }

        /// <summary>
        /// Each memory radio handler ignores the unchecking event. A switch between radios
        /// therefore calls the director once, for the radio that became checked.
        /// </summary>
        private void radioMemory1_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioMemory1.Checked)
                return;
            // Radio 1 selects memory index 0 in every memory layout.
            Director.SetReferenceGainMemory(0);

            // With one or two memories, returning to memory 1 resets Directionality on memory 0.
            // This happens only when the second option is enabled.
            if (_numberOfMemories == 1 || _numberOfMemories == 2)
            {
                if (radioMemory2.Enabled)
                    Director.SetReferenceGainMemoryAdjustment(0, "Directionality", 0);
            }
        }

        private void radioMemory2_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioMemory2.Checked)
                return;

            // With four memories, each radio selects its own memory index. With fewer, radio 2
            // uses memory 0 with Directionality set to 1.
            if (_numberOfMemories == 4)
            {
                // With one memory only radios 1 and 2 are visible, so in that layout this branch
                // also selects memory 0 with Directionality 1.
                Director.SetReferenceGainMemory(1);
            }
            else
            {
                Director.SetReferenceGainMemory(0);
                Director.SetReferenceGainMemoryAdjustment(0, "Directionality", 1);
            }
        }

        private void radioMemory3_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioMemory3.Checked)
                return;

            // With fewer than four memories, radios 3 and 4 both use memory 1 set to the induction
            // coil. They differ only in EnableMT, 0 or 1.
            if (_numberOfMemories == 4)
            {
                Director.SetReferenceGainMemory(2);
            }
            else
            {
                Director.SetReferenceGainMemory(1);
                // The one-memory layout hides radios 3 and 4, so this branch serves the two-memory
                // layout, whose second memory is index 1.
                Director.SetReferenceGainMemoryEnvironmentToInductionCoil(1);
                Director.SetReferenceGainMemoryAdjustment(1, "EnableMT", 0);
            }
        }

        private void radioMemory4_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioMemory4.Checked)
                return;

            if (_numberOfMemories == 4)
            {
                // Index 3 is the fourth memory. Counts above four are clamped, so radio 4 still
                // maps to index 3.
                Director.SetReferenceGainMemory(3);
            }
            else
            {
                Director.SetReferenceGainMemory(1);
                Director.SetReferenceGainMemoryEnvironmentToInductionCoil(1);
                Director.SetReferenceGainMemoryAdjustment(1, "EnableMT", 1);
            }
        }

        private HearingAidTestPanelDirector.ReferenceGainCompression GetCompressionOfRow(int row)
        {
            // Row 1 (directional) maps to 3:1. Every other row maps to 1:1.
            if (row == DIRECTIONAL_POSITION)
                return HearingAidTestPanelDirector.ReferenceGainCompression.ThreeToOne;

            return HearingAidTestPanelDirector.ReferenceGainCompression.OneToOne;
        }

        /// <summary>
        /// Reached only for user clicks on a cell, because the handler is detached while
        /// UpdateReferenceGainUI checks cells from code.
        /// </summary>
        private void radioGroupCompressionOptions_RadioButtonChecked(object sender, RadioButtonCheckedEventArgs e)
        {
            ProcessCompressionSelection(e.Row);
        }

        private void radioGroupCompressionOptions_RadioButtonLabelClicked(object sender, RadioButtonLabelClickedEventArgs e)
        {
            // Clicking a label applies the row unless both the left and right columns of that row
            // are already checked. Re-applying an unchanged selection is skipped.
            if (!(radioGroupCompressionOptions[e.Row, GetColumnOfSide(Side.Left)].Checked && radioGroupCompressionOptions[e.Row, GetColumnOfSide(Side.Right)].Checked))
            {
                ProcessCompressionSelection(e.Row);
            }
        }

        private void ProcessCompressionSelection(int row)
        {
            // The compression is applied to the whole cached current side, not to the clicked
            // column. With Both shown, a click in either column sets both ears.
            Director.SetReferenceGainCompression(_CurrentSide, GetCompressionOfRow(row));
        }

        private int GetColumnOfSide(Side side)
        {
            if (side == Side.Left)
                return 0;
            // Any side other than Left, including Both and None, maps to column 1.
            return 1;
        }

        /// <summary>
        /// Memory radios are rebuilt first, then the director's compression state is mirrored into
        /// the grid, then column visibility and enablement are set. Enablement reads the radio
        /// checks and _numberOfMemories, so it must come after SetupMemories.
        /// </summary>
        private void UpdateReferenceGainUI()
        {
            hearingAidTestController.UpdateReferenceControls(Director.SideTestModeManager.GetTestModeSide(TestMode.ReferenceGain));

            // Memory selection changed
            if (Director.State.CurrentSide == Side.Both || Director.State.CurrentSide == Side.Left)
            {
                // Both uses the left instrument's memories, so the layout follows the left ear.
                // For a current side of None, no setup happens and _numberOfMemories keeps its
                // previous value.
                this.SetupMemories(Director.State.GetHostInstrument(Side.Left).Memories);
            }
            else if (Director.State.CurrentSide == Side.Right)
            {
                this.SetupMemories(Director.State.GetHostInstrument(Side.Right).Memories);
            }
            
            // Listening configuration changed
            radioGroupCompressionOptions.RadioButtonChecked -= radioGroupCompressionOptions_RadioButtonChecked;
            // A side in both helpers ends up with the 3:1 row checked, because it is applied last.
            foreach (var side in Director.GetReferenceGainCompressionSideHelper(HearingAidTestPanelDirector.ReferenceGainCompression.OneToOne).SingleSideIterator)
            {
                // These writes do not reach the director because RadioButtonChecked is detached
                // until the loop below has finished.
                radioGroupCompressionOptions[0, GetColumnOfSide(side)].Checked = true;
            }

            foreach (var side in Director.GetReferenceGainCompressionSideHelper(HearingAidTestPanelDirector.ReferenceGainCompression.ThreeToOne).SingleSideIterator)
            {
                radioGroupCompressionOptions[1, GetColumnOfSide(side)].Checked = true;
            }
            radioGroupCompressionOptions.RadioButtonChecked += radioGroupCompressionOptions_RadioButtonChecked;

            // Check which columns are showing
            var currentSides = new SideHelper(this._CurrentSide);
            var refTestModeSide = Director.SideTestModeManager.GetTestModeSide(TestMode.ReferenceGain);
            // Iterates each single side of Both, so both columns are updated on every call, even
            // when one of them is hidden.
            foreach (var side in new SideHelper(Side.Both).SingleSideIterator)
            {
                // Change visibilities
                this.radioGroupCompressionOptions.RadioButtonColumns[this.GetColumnOfSide(side)].Visible = currentSides.IsSideIncluded(side);
                
                // Change enabled states
                bool enabled = false;
                bool isRefSideIncluded = refTestModeSide.IsSideIncluded(side);
                if(isRefSideIncluded)
                {
                    // Compression is editable only for sides in reference gain. With four memories
                    // it requires the first memory. With two, it requires either of the first two
                    // options. Otherwise it is always allowed.
                    if (_numberOfMemories == 4)
                        enabled = radioMemory1.Checked;
                    else if (_numberOfMemories == 2)
                        enabled = radioMemory1.Checked || radioMemory2.Checked;
                    else
                        enabled = true;
                }
                // Both rows of a column share one enabled state. For example, with four memories
                // and radio 2 checked, both cells of a side are disabled even when that side is in
                // reference gain.
                this.radioGroupCompressionOptions[OMNI_POSITION, this.GetColumnOfSide(side)].Enabled =
                  this.radioGroupCompressionOptions[DIRECTIONAL_POSITION, this.GetColumnOfSide(side)].Enabled = enabled;
            }
        }

        private void SetupMemories(Memories mems)
        {
            // Supported counts are 1, 2 and 4 or more. A count of 0 or 3 throws before
            // _numberOfMemories is updated.
            this.radioMemory3.Visible = true;
            this.radioMemory4.Visible = true;
            if(mems.Count >= 4)
            {
                this.memoriesGroup.Size = new Size(FOUR_MEMORIES__PANEL_WIDTH, 68);
                this.radioMemory1.Text = UITranslator.GetString(InspireStringKeys.ReferenceGainOmni);
                this.radioMemory2.Text = UITranslator.GetString(InspireStringKeys.ReferenceGainDirectional);
                this.radioMemory3.Text = UITranslator.GetString(InspireStringKeys.ReferenceGainAutocoil);
                this.radioMemory4.Text = UITranslator.GetString(InspireStringKeys.ReferenceGainMTEnabled);
                ToolTip.SetToolTip(radioMemory1, UITranslator.GetString(InspireStringKeys.ReferenceMemory1_ToolTip));
                ToolTip.SetToolTip(radioMemory2, UITranslator.GetString(InspireStringKeys.ReferenceMemory2_ToolTip));
                ToolTip.SetToolTip(radioMemory3, UITranslator.GetString(InspireStringKeys.ReferenceMemory3_ToolTip));
                ToolTip.SetToolTip(radioMemory4, UITranslator.GetString(InspireStringKeys.ReferenceMemory4_ToolTip));
                // The four-memory layout reads mems[1] to mems[3], and the two-memory layout reads
                // mems[1]. Each branch therefore depends on its count guard.
                this.radioMemory2.Enabled = this.Director.IsReferenceMemory2Enabled && mems[1].Enabled;
                this.radioMemory3.Enabled = this.Director.IsReferenceMemory3Or4Enabled && mems[2].Enabled;
                this.radioMemory4.Enabled = this.Director.IsReferenceMemory3Or4Enabled && mems[3].Enabled;
            }
            else if (mems.Count == 2)
            {
                // The two-memory layout uses the wide width, like four memories, because all four
                // radios stay visible.
                this.memoriesGroup.Size = new Size(FOUR_MEMORIES__PANEL_WIDTH, 68);
                this.radioMemory1.Text = UITranslator.GetString(InspireStringKeys.Analog);
                this.radioMemory2.Text = UITranslator.GetString(InspireStringKeys.Digital);
                this.radioMemory3.Text = UITranslator.GetString(InspireStringKeys.DigitalTelecoil);
                this.radioMemory4.Text = UITranslator.GetString(InspireStringKeys.DigitalTelecoilMT);
                // The coil indication is inserted into the radio 3 and 4 tooltips through the
                // format placeholders in their translated strings. An empty indication leaves
                // those placeholders blank.
                string coilIndication = GetCoilIndication(this._CurrentSide);
                ToolTip.SetToolTip(radioMemory1, UITranslator.GetString(InspireStringKeys.AnalogMemory_ToolTip));
                ToolTip.SetToolTip(radioMemory2, UITranslator.GetString(InspireStringKeys.DigitalMemory_ToolTip));
                ToolTip.SetToolTip(radioMemory3, string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.AnalogTelecoilMemory_SomeCoilsNoneAnalog_ToolTip), coilIndication));
                ToolTip.SetToolTip(radioMemory4, string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.AnalogTelecoilMemory_MixedAnalog_ToolTip), coilIndication));
                // Radio 2 depends only on the director here. Radios 3 and 4 share the second
                // memory's enabled flag, since both map to memory index 1.
                this.radioMemory2.Enabled = this.Director.IsReferenceMemory2Enabled;
                this.radioMemory3.Enabled = this.Director.IsReferenceMemory3Or4Enabled && mems[1].Enabled;
                this.radioMemory4.Enabled = this.Director.IsReferenceMemory3Or4Enabled && mems[1].Enabled;
            }
            else if (mems.Count == 1)
            {
                this.memoriesGroup.Size = new Size(TWO_MEMORIES__PANEL_WIDTH, 68);
                this.radioMemory1.Text = UITranslator.GetString(InspireStringKeys.AnalogOnly);
                this.radioMemory2.Text = UITranslator.GetString(InspireStringKeys.AnalogTelecoil);
                this.radioMemory3.Visible = false;
                this.radioMemory4.Visible = false;
                ToolTip.SetToolTip(radioMemory1, UITranslator.GetString(InspireStringKeys.AnalogOnlyMemory_ToolTip));
                ToolTip.SetToolTip(radioMemory2, UITranslator.GetString(InspireStringKeys.AnalogTelecoilMemory_ToolTip));
                this.radioMemory2.Enabled = this.Director.IsReferenceMemory2Enabled;
            }
            else
            {
                throw new Exception("Unexpected number of memories");
            }
            // Clamped so that counts above four behave as four in the radio handlers.
            this._numberOfMemories = Math.Min(4, mems.Count);
        }

        /// <summary>
        /// Subscribed in the Director setter and removed on reassignment and in Dispose. Each raise
        /// rebuilds the memory radios and the compression grid.
        /// </summary>
        void Director_ReferenceGainOptionChanged(object sender, EventArgs e)
        {
            UpdateReferenceGainUI();
        }

        /// <summary>
        /// Designer layout. The options column holds the three toggle buttons with their side
        /// picture boxes and the bottom-anchored return button. The right group box stacks the
        /// differ label, the reference gain table and the adaptive features table, which the
        /// constructor then docks to fill. The embedded controller is given both tables, and themes
        /// set fonts, colours and translated text keys. The memories group starts at the wide width
        /// until SetupMemories resizes it.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.PictureBoxTheme pictureBoxTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.PictureBoxTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme4 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme5 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme6 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme7 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme8 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme9 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme10 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.RadioButtonGroupTheme radioButtonGroupTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.RadioButtonGroupTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme roundButtonControlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme roundButtonControlTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.PictureBoxTheme pictureBoxTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.PictureBoxTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme roundButtonControlTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme roundButtonControlTheme4 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.PictureBoxTheme pictureBoxTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.PictureBoxTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme11 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            this.resourceContextPicker = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser(this.components);
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.fullOnGainSidePictureBox = new System.Windows.Forms.PictureBox();
            this.adaptiveFeaturesGroupBox = new Zenrovio.Shared.Controls.Widgets.OutlineGroupBox();
            this.testModesDifferLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.referenceGainLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.memoriesGroup = new Zenrovio.Shared.Controls.Widgets.OutlineGroupBox();
            this.radioMemory1 = new Zenrovio.Shared.Controls.Widgets.AntiAliasRadioButton();
            this.radioMemory2 = new Zenrovio.Shared.Controls.Widgets.AntiAliasRadioButton();
            this.radioMemory3 = new Zenrovio.Shared.Controls.Widgets.AntiAliasRadioButton();
            this.radioMemory4 = new Zenrovio.Shared.Controls.Widgets.AntiAliasRadioButton();
            this.compressionGroup = new Zenrovio.Shared.Controls.Widgets.OutlineGroupBox();
            this.radioGroupCompressionOptions = new Zenrovio.Shared.Controls.Widgets.OptionControls.RadioButtonGroup();
            this.adaptiveFeaturesLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.mainTableLayout = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.optionsLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.fullOnGainButton = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.userGainButton = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.userGainSidePictureBox = new System.Windows.Forms.PictureBox();
            this.returnToUserSettingsButton = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.referenceGainButton = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.referenceGainSidePictureBox = new System.Windows.Forms.PictureBox();
            this.hearingAidTestController = new Zenrovio.Inspire.Main.FittingControllers.HearingAidTestController(this.components);
            this._content.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fullOnGainSidePictureBox)).BeginInit();
            this.adaptiveFeaturesGroupBox.SuspendLayout();
            this.referenceGainLayoutPanel.SuspendLayout();
            this.memoriesGroup.SuspendLayout();
            this.compressionGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupCompressionOptions)).BeginInit();
            this.mainTableLayout.SuspendLayout();
            this.optionsLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fullOnGainButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userGainButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userGainSidePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.returnToUserSettingsButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.referenceGainButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.referenceGainSidePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _content
            // 
            this._content.Controls.Add(this.mainTableLayout);
            this._content.Size = new System.Drawing.Size(703, 346);
            // 
            // fullOnGainSidePictureBox
            // 
            this.fullOnGainSidePictureBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.fullOnGainSidePictureBox.Location = new System.Drawing.Point(175, 8);
            this.fullOnGainSidePictureBox.Name = "fullOnGainSidePictureBox";
            this.fullOnGainSidePictureBox.Size = new System.Drawing.Size(16, 16);
            pictureBoxTheme1.ThemeImage = new Zenrovio.Inspire.Framework.GlobalResources.ThemeImage?(Zenrovio.Inspire.Framework.GlobalResources.ThemeImage.SideLeft_small);
            this.controlThemeProvider.SetTheme(this.fullOnGainSidePictureBox, pictureBoxTheme1);
            // 
            // adaptiveFeaturesGroupBox
            // 
            this.adaptiveFeaturesGroupBox.AntiAliased = true;
            this.adaptiveFeaturesGroupBox.BorderWidth = 1;
            this.adaptiveFeaturesGroupBox.Controls.Add(this.testModesDifferLabel);
            this.adaptiveFeaturesGroupBox.Controls.Add(this.referenceGainLayoutPanel);
            this.adaptiveFeaturesGroupBox.Controls.Add(this.adaptiveFeaturesLayoutPanel);
            this.adaptiveFeaturesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.adaptiveFeaturesGroupBox.Location = new System.Drawing.Point(210, 5);
            this.adaptiveFeaturesGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.adaptiveFeaturesGroupBox.Name = "adaptiveFeaturesGroupBox";
            this.adaptiveFeaturesGroupBox.Padding = new System.Windows.Forms.Padding(3, 0, 3, 1);
            this.adaptiveFeaturesGroupBox.Size = new System.Drawing.Size(483, 336);
            controlTheme6.Font = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(ThemeFont.GroupBoxHeader);
            controlTheme6.ForeColor = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(ThemeColor.GroupBoxHeader__M_);
            this.controlThemeProvider.SetTheme(this.adaptiveFeaturesGroupBox, controlTheme6);
            // 
            // testModesDifferLabel
            // 
            this.testModesDifferLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.testModesDifferLabel.HighlightBackColor = System.Drawing.Color.White;
            this.testModesDifferLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.testModesDifferLabel.HighlightText = false;
            this.testModesDifferLabel.Location = new System.Drawing.Point(8, 111);
            this.testModesDifferLabel.Margin = new System.Windows.Forms.Padding(0);
            this.testModesDifferLabel.Name = "testModesDifferLabel";
            this.testModesDifferLabel.Size = new System.Drawing.Size(451, 24);
            this.testModesDifferLabel.TabIndex = 2;
            this.testModesDifferLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            controlTheme1.Font = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(ThemeFont.GroupBoxContent);
            controlTheme1.ForeColor = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(ThemeColor.GroupBoxDescription);
            controlTheme1.Text = new Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.ReferenceGainSameTestMode_Label);
            this.controlThemeProvider.SetTheme(this.testModesDifferLabel, controlTheme1);
            // 
            // referenceGainLayoutPanel
            // 
            this.referenceGainLayoutPanel.ColumnCount = 4;
            this.referenceGainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.referenceGainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.referenceGainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.referenceGainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.referenceGainLayoutPanel.Controls.Add(this.memoriesGroup, 3, 0);
            this.referenceGainLayoutPanel.Controls.Add(this.compressionGroup, 3, 1);
            this.referenceGainLayoutPanel.Location = new System.Drawing.Point(3, 135);
            this.referenceGainLayoutPanel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.referenceGainLayoutPanel.Name = "referenceGainLayoutPanel";
            this.referenceGainLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.referenceGainLayoutPanel.RowCount = 2;
            this.referenceGainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.referenceGainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.referenceGainLayoutPanel.Size = new System.Drawing.Size(471, 195);
            // 
            // memoriesGroup
            // 
            this.memoriesGroup.AntiAliased = true;
            this.memoriesGroup.BorderWidth = 1;
            this.memoriesGroup.Controls.Add(this.radioMemory1);
            this.memoriesGroup.Controls.Add(this.radioMemory2);
            this.memoriesGroup.Controls.Add(this.radioMemory3);
            this.memoriesGroup.Controls.Add(this.radioMemory4);
            this.memoriesGroup.Location = new System.Drawing.Point(238, 0);
            this.memoriesGroup.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.memoriesGroup.Name = "memoriesGroup";
            this.memoriesGroup.Size = new System.Drawing.Size(397, 68);
            controlTheme8.Font = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(ThemeFont.GroupBoxHeader);
            controlTheme8.ForeColor = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(ThemeColor.GroupBoxHeader__M_);
            controlTheme8.Text = new Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.ReferenceGainMemories_Label);
            this.controlThemeProvider.SetTheme(this.memoriesGroup, controlTheme8);
            // 
            // radioMemory1
            // 
            this.radioMemory1.AutoSize = true;
            this.radioMemory1.Checked = true;
            this.radioMemory1.Location = new System.Drawing.Point(15, 20);
            this.radioMemory1.Name = "radioMemory1";
            this.radioMemory1.Size = new System.Drawing.Size(65, 21);
            this.radioMemory1.TabIndex = 0;
            controlTheme2.Font = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(ThemeFont.Body);
            this.controlThemeProvider.SetTheme(this.radioMemory1, controlTheme2);
            this.radioMemory1.UseVisualStyleBackColor = true;
            this.radioMemory1.CheckedChanged += new System.EventHandler(this.radioMemory1_CheckedChanged);
            // 
            // radioMemory2
            // 
            this.radioMemory2.AutoSize = true;
            this.radioMemory2.Location = new System.Drawing.Point(15, 40);
            this.radioMemory2.Name = "radioMemory2";
            this.radioMemory2.Size = new System.Drawing.Size(65, 21);
            this.radioMemory2.TabIndex = 1;
            controlTheme3.Font = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(ThemeFont.Body);
            this.controlThemeProvider.SetTheme(this.radioMemory2, controlTheme3);
            this.radioMemory2.UseVisualStyleBackColor = true;
            this.radioMemory2.CheckedChanged += new System.EventHandler(this.radioMemory2_CheckedChanged);
            // 
            // radioMemory3
            // 
            this.radioMemory3.AutoSize = true;
            this.radioMemory3.Location = new System.Drawing.Point(195, 20);
            this.radioMemory3.Name = "radioMemory3";
            this.radioMemory3.Size = new System.Drawing.Size(65, 21);
            this.radioMemory3.TabIndex = 2;
            controlTheme4.Font = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(ThemeFont.Body);
            this.controlThemeProvider.SetTheme(this.radioMemory3, controlTheme4);
            this.radioMemory3.UseVisualStyleBackColor = true;
            this.radioMemory3.CheckedChanged += new System.EventHandler(this.radioMemory3_CheckedChanged);
            // 
            // radioMemory4
            // 
            this.radioMemory4.AutoSize = true;
            this.radioMemory4.Location = new System.Drawing.Point(195, 40);
            this.radioMemory4.Name = "radioMemory4";
            this.radioMemory4.Size = new System.Drawing.Size(65, 21);
            this.radioMemory4.TabIndex = 3;
            controlTheme5.Font = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(ThemeFont.Body);
            this.controlThemeProvider.SetTheme(this.radioMemory4, controlTheme5);
            this.radioMemory4.UseVisualStyleBackColor = true;
            this.radioMemory4.CheckedChanged += new System.EventHandler(this.radioMemory4_CheckedChanged);
            // 
            // compressionGroup
            // 
            this.compressionGroup.AntiAliased = true;
            this.compressionGroup.BorderWidth = 1;
            this.compressionGroup.Controls.Add(this.radioGroupCompressionOptions);
            this.compressionGroup.Enabled = true;
            this.compressionGroup.Location = new System.Drawing.Point(238, 93);
            this.compressionGroup.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.compressionGroup.Name = "compressionGroup";
            this.compressionGroup.Size = new System.Drawing.Size(TWO_MEMORIES__PANEL_WIDTH, 68);
            controlTheme7.Font = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(ThemeFont.GroupBoxHeader);
            controlTheme7.ForeColor = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(ThemeColor.GroupBoxHeader__M_);
            controlTheme7.Text = new Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.ReferenceGainCompression_Label);
            this.controlThemeProvider.SetTheme(this.compressionGroup, controlTheme7);
            // 
            // radioGroupCompressionOptions
            // 
            this.radioGroupCompressionOptions.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.radioGroupCompressionOptions.BackColor = System.Drawing.Color.Transparent;
            this.radioGroupCompressionOptions.LabelColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.radioGroupCompressionOptions.LabelDisabledColor = System.Drawing.Color.Empty;
            this.radioGroupCompressionOptions.LabelFont = new System.Drawing.Font("Segoe UI", 10F);
            this.radioGroupCompressionOptions.LabelText = "";
            this.radioGroupCompressionOptions.LabelToolTip = "";
            this.radioGroupCompressionOptions.LabelVisible = false;
            this.radioGroupCompressionOptions.Location = new System.Drawing.Point(13, 23);
            this.radioGroupCompressionOptions.Name = "radioGroupCompressionOptions";
            this.radioGroupCompressionOptions.RadioButtonColumns.Add(new Zenrovio.Shared.Controls.Widgets.OptionControls.RadioButtonColumn(System.Drawing.SystemColors.ControlText, 1, true));
            this.radioGroupCompressionOptions.RadioButtonColumns.Add(new Zenrovio.Shared.Controls.Widgets.OptionControls.RadioButtonColumn(System.Drawing.SystemColors.ControlText, 1, true));
            this.radioGroupCompressionOptions.RadioButtonColumnShowRoundedCornerBorder = true;
            this.radioGroupCompressionOptions.RadioButtonCursor = System.Windows.Forms.Cursors.Hand;
            this.radioGroupCompressionOptions.RadioButtonFlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.radioGroupCompressionOptions.RadioButtonRows.Add(new Zenrovio.Shared.Controls.Widgets.OptionControls.RadioButtonRow("*1:1", "", 0));
            this.radioGroupCompressionOptions.RadioButtonRows.Add(new Zenrovio.Shared.Controls.Widgets.OptionControls.RadioButtonRow("*3:1", "", 0));
            this.radioGroupCompressionOptions.RadioButtonTextAntiAlias = true;
            this.radioGroupCompressionOptions.RadioButtonTextAutoSize = false;
            this.radioGroupCompressionOptions.RadioButtonTextCursor = System.Windows.Forms.Cursors.Hand;
            this.radioGroupCompressionOptions.RadioButtonTextSizeString = "radioButton";
            this.radioGroupCompressionOptions.Size = new System.Drawing.Size(186, 38);
            radioButtonGroupTheme1.RadioButtonTextColor = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(ThemeColor.GroupBoxHeader__M_);
            radioButtonGroupTheme1.RadioButtonTextDisabledColor = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(ThemeColor.RadioButtonText_disabled);
            radioButtonGroupTheme1.RadioButtonTextFont = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(ThemeFont.Body);
            this.controlThemeProvider.SetTheme(this.radioGroupCompressionOptions, radioButtonGroupTheme1);
            this.radioGroupCompressionOptions.ToolTipsActive = true;
            // 
            // adaptiveFeaturesLayoutPanel
            // 
            this.adaptiveFeaturesLayoutPanel.ColumnCount = 3;
            this.adaptiveFeaturesLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.adaptiveFeaturesLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.adaptiveFeaturesLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.adaptiveFeaturesLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.adaptiveFeaturesLayoutPanel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.adaptiveFeaturesLayoutPanel.Name = "adaptiveFeaturesLayoutPanel";
            this.adaptiveFeaturesLayoutPanel.RowCount = 3;
            this.adaptiveFeaturesLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.adaptiveFeaturesLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.adaptiveFeaturesLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.adaptiveFeaturesLayoutPanel.Size = new System.Drawing.Size(471, 88);
            // 
            // mainTableLayout
            // 
            this.mainTableLayout.ColumnCount = 2;
            this.mainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayout.Controls.Add(this.optionsLayoutPanel, 0, 1);
            this.mainTableLayout.Controls.Add(this.adaptiveFeaturesGroupBox, 1, 1);
            this.mainTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTableLayout.Location = new System.Drawing.Point(0, 0);
            this.mainTableLayout.Name = "mainTableLayout";
            this.mainTableLayout.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.mainTableLayout.RowCount = 2;
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayout.Size = new System.Drawing.Size(703, 346);
            controlTheme11.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.GroupBoxHeader__M_);
            this.controlThemeProvider.SetTheme(this.mainTableLayout, controlTheme11);
            // 
            // optionsLayoutPanel
            // 
            this.optionsLayoutPanel.AutoSize = true;
            this.optionsLayoutPanel.ColumnCount = 2;
            this.optionsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.optionsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.optionsLayoutPanel.Controls.Add(this.fullOnGainButton, 0, 0);
            this.optionsLayoutPanel.Controls.Add(this.userGainButton, 0, 1);
            this.optionsLayoutPanel.Controls.Add(this.fullOnGainSidePictureBox, 1, 0);
            this.optionsLayoutPanel.Controls.Add(this.userGainSidePictureBox, 1, 1);
            this.optionsLayoutPanel.Controls.Add(this.returnToUserSettingsButton, 0, 3);
            this.optionsLayoutPanel.Controls.Add(this.referenceGainButton, 0, 2);
            this.optionsLayoutPanel.Controls.Add(this.referenceGainSidePictureBox, 1, 2);
            this.optionsLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.optionsLayoutPanel.Location = new System.Drawing.Point(13, 8);
            this.optionsLayoutPanel.Name = "optionsLayoutPanel";
            this.optionsLayoutPanel.RowCount = 4;
            this.optionsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.optionsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.optionsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.optionsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.optionsLayoutPanel.Size = new System.Drawing.Size(194, 330);
            // 
            // fullOnGainButton
            // 
            this.fullOnGainButton.BackColor = System.Drawing.Color.Transparent;
            this.fullOnGainButton.ButtonType = Zenrovio.Shared.Controls.Widgets.RoundButtonType.Toggle;
            this.fullOnGainButton.Location = new System.Drawing.Point(3, 3);
            this.fullOnGainButton.Name = "fullOnGainButton";
            this.fullOnGainButton.PushedStyle = new Zenrovio.Shared.Controls.Widgets.RoundButtonStyle(System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))), System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.White, System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))));
            this.fullOnGainButton.Size = new System.Drawing.Size(175, 26);
            this.fullOnGainButton.TabIndex = 0;
            roundButtonControlTheme1.RoundButtonTheme = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme>(RoundButtonTheme.Primary);
            roundButtonControlTheme1.Text = new Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.HrAidTF_FullOnGain);
            this.controlThemeProvider.SetTheme(this.fullOnGainButton, roundButtonControlTheme1);
            this.fullOnGainButton.UseVisualStyleBackColor = true;
            this.fullOnGainButton.ToggledChanged += new System.EventHandler(this.fullOnGainButton_ToggledChanged);
            // 
            // userGainButton
            // 
            this.userGainButton.BackColor = System.Drawing.Color.Transparent;
            this.userGainButton.ButtonType = Zenrovio.Shared.Controls.Widgets.RoundButtonType.Toggle;
            this.userGainButton.Location = new System.Drawing.Point(3, 42);
            this.userGainButton.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.userGainButton.Name = "userGainButton";
            this.userGainButton.PushedStyle = new Zenrovio.Shared.Controls.Widgets.RoundButtonStyle(System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))), System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.White, System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))));
            this.userGainButton.Size = new System.Drawing.Size(175, 26);
            this.userGainButton.TabIndex = 1;
            roundButtonControlTheme3.RoundButtonTheme = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme>(RoundButtonTheme.Primary);
            roundButtonControlTheme3.Text = new Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.HrAidTF_UserGain);
            this.controlThemeProvider.SetTheme(this.userGainButton, roundButtonControlTheme3);
            this.userGainButton.UseVisualStyleBackColor = true;
            this.userGainButton.ToggledChanged += new System.EventHandler(this.userGainButton_ToggledChanged);
            // 
            // userGainSidePictureBox
            // 
            this.userGainSidePictureBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.userGainSidePictureBox.Location = new System.Drawing.Point(175, 47);
            this.userGainSidePictureBox.Name = "userGainSidePictureBox";
            this.userGainSidePictureBox.Size = new System.Drawing.Size(16, 16);
            pictureBoxTheme2.ThemeImage = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeImage>(Zenrovio.Inspire.Framework.GlobalResources.ThemeImage.SideLeft_small);
            this.controlThemeProvider.SetTheme(this.userGainSidePictureBox, pictureBoxTheme2);
            // 
            // returnToUserSettingsButton
            // 
            this.returnToUserSettingsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.returnToUserSettingsButton.BackColor = System.Drawing.Color.Transparent;
            this.returnToUserSettingsButton.Location = new System.Drawing.Point(3, 301);
            this.returnToUserSettingsButton.Name = "returnToUserSettingsButton";
            this.returnToUserSettingsButton.PushedStyle = new Zenrovio.Shared.Controls.Widgets.RoundButtonStyle(System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))), System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.White, System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))));
            this.returnToUserSettingsButton.Size = new System.Drawing.Size(175, 26);
            this.returnToUserSettingsButton.TabIndex = 3;
            roundButtonControlTheme4.RoundButtonTheme = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme>(RoundButtonTheme.Primary);
            roundButtonControlTheme4.Text = new Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.HrAidTF_ReturnToUser);
            this.controlThemeProvider.SetTheme(this.returnToUserSettingsButton, roundButtonControlTheme4);
            this.returnToUserSettingsButton.UseVisualStyleBackColor = true;
            this.returnToUserSettingsButton.Click += new System.EventHandler(this.returnToUserSettingsButton_Click);
            // 
            // referenceGainButton
            // 
            this.referenceGainButton.BackColor = System.Drawing.Color.Transparent;
            this.referenceGainButton.ButtonType = Zenrovio.Shared.Controls.Widgets.RoundButtonType.Toggle;
            this.referenceGainButton.Location = new System.Drawing.Point(3, 81);
            this.referenceGainButton.Name = "referenceGainButton";
            this.referenceGainButton.PushedStyle = new Zenrovio.Shared.Controls.Widgets.RoundButtonStyle(System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))), System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.White, System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))));
            this.referenceGainButton.Size = new System.Drawing.Size(175, 26);
            this.referenceGainButton.TabIndex = 2;
            roundButtonControlTheme2.RoundButtonTheme = new Nullable<Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme>(RoundButtonTheme.Primary);
            roundButtonControlTheme2.Text = new Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.HrAidTF_ReferenceGain);
            this.controlThemeProvider.SetTheme(this.referenceGainButton, roundButtonControlTheme2);
            this.referenceGainButton.UseVisualStyleBackColor = true;
            this.referenceGainButton.ToggledChanged += new System.EventHandler(this.referenceGainButton_ToggledChanged);
            // 
            // referenceGainSidePictureBox
            // 
            this.referenceGainSidePictureBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.referenceGainSidePictureBox.Location = new System.Drawing.Point(175, 86);
            this.referenceGainSidePictureBox.Name = "referenceGainSidePictureBox";
            this.referenceGainSidePictureBox.Size = new System.Drawing.Size(16, 16);
            pictureBoxTheme3.ThemeImage = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeImage>(Zenrovio.Inspire.Framework.GlobalResources.ThemeImage.SideLeft_small);
            this.controlThemeProvider.SetTheme(this.referenceGainSidePictureBox, pictureBoxTheme3);
            // 
            // hearingAidTestController
            // 
            this.hearingAidTestController.AdaptiveFeaturesTableLayoutPanel = this.adaptiveFeaturesLayoutPanel;
            this.hearingAidTestController.ReferenceGainTableLayoutPanel = this.referenceGainLayoutPanel;
            // 
            // HearingAidTestPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "HearingAidTestPanel";
            this.Size = new System.Drawing.Size(707, 383);
            controlTheme9.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.GroupBoxHeader__M_);
            this.controlThemeProvider.SetTheme(this, controlTheme9);
            this._content.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fullOnGainSidePictureBox)).EndInit();
            this.adaptiveFeaturesGroupBox.ResumeLayout(false);
            this.referenceGainLayoutPanel.ResumeLayout(false);
            this.memoriesGroup.ResumeLayout(false);
            this.memoriesGroup.PerformLayout();
            this.compressionGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupCompressionOptions)).EndInit();
            this.mainTableLayout.ResumeLayout(false);
            this.mainTableLayout.PerformLayout();
            this.optionsLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fullOnGainButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userGainButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userGainSidePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.returnToUserSettingsButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.referenceGainButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.referenceGainSidePictureBox)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
