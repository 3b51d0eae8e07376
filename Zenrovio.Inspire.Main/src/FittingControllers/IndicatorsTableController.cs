/*
 * Builds a table of indicator-tone rows in a panel, one row per entry of
 * IndicatorsPanel.IndicatorToneAdjustmentAttributesList. Each row holds the right-side level,
 * frequency and enable controls, a centered push-to-test button, and the mirrored left-side
 * controls. Update fills the panel on its first run. It then rebinds every control to the
 * adjustment of its side's instrument, hiding controls that have no adjustment, and refreshes the
 * push-to-test buttons. A click plays the tone through the button's TonePlayer and keeps every
 * button disabled until the player reports it is finished. Each IndicatorsTableRow lays out its
 * seven controls and turns its controls' undo transactions into begin/end events that pair the
 * changed side's adjustment with the other side's.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

// This controller has the following responsibilities:
//
// * Adds the adjustment controls to the panel.
// * Controls the visibility of controls.
// * Performs the push to test functionality.

namespace Zenrovio.Inspire.Main.FittingControllers {
    /// <summary>
    /// Panel must be assigned before Update or PopulateWithControls runs. The rows, the binding
    /// list and the tone-player map are built and rebuilt together by PopulateWithControls.
    /// </summary>
    [System.ComponentModel.Designer(typeof(IPopulateWithControlsComponentDesigner))]
    public class IndicatorsTableController : FittingControllerBase, IPopulateWithControls {

        /// <summary>
        /// Read once when the class is first used, and its order sets the order of rows in the
        /// table.
        /// </summary>
        static private IndicatorToneAdjustmentAttributes[] AdjustmentAttributes = IndicatorsPanel.IndicatorToneAdjustmentAttributesList;

        private DoubleBufferedPanel _Panel;

        /// <summary>
        /// Update checks this flag so the panel is filled only on the first Update. A later
        /// PopulateWithControls call sees it set and tears the old controls down first.
        /// </summary>
        private bool _PopulatedWithControls;

        /// <summary>
        /// Rows are kept in attribute order, and each row's Layout positions its own controls.
        /// </summary>
        internal List<IndicatorsTableRow> _ControlRows = new List<IndicatorsTableRow>();

        /// <summary>
        /// Holds one entry per combo box and check box, six per row, each remembering which side's
        /// instrument it binds to. Every Update walks this list.
        /// </summary>
        private List<AdjustmentControlInfo> _AdjustmentControlsInfo = new List<AdjustmentControlInfo>();
        /// <summary>
        /// Maps each push-to-test button to the TonePlayer made for its row. The click handler
        /// looks the player up by the sender button.
        /// </summary>
        private Dictionary<Button, TonePlayer> _PushToTestTonePlayers = new Dictionary<Button, TonePlayer>();

        /// <summary>
        /// Update replaces this with a new listener each time it runs. The callback re-runs
        /// UpdatePushToTestButtons against the currently bound fitting state, not against the state
        /// passed to the Update that created the listener.
        /// </summary>
        private InstrumentIsReadyListener _InstrumentIsReadyListener;

        public IndicatorsTableController(System.ComponentModel.IContainer container)
            : base(container) {
        }

        public DoubleBufferedPanel Panel
        {
            get => _Panel;
            set => _Panel = value;
        }

        /// <summary>
        /// The order of steps matters. The panel must be populated before the binding list can be
        /// walked, and PerformLayout runs last, after the visibility of controls and buttons has
        /// been set.
        /// </summary>
        public override void Update(FittingModel state, InspireFittingController mainController) {
            base.Update(state, mainController);

            if (!_PopulatedWithControls) {
                PopulateWithControls(state);
            }

            // Only the instruments of the current side are filled in. For a one-sided fitting the
            // other side is null, so that side's controls get no adjustment and are hidden.
            InstrumentPair instrumentPair = new InstrumentPair(state);
            foreach (AdjustmentControlInfo info in _AdjustmentControlsInfo) {
                info.UpdateControls(instrumentPair);
            }

            UpdatePushToTestButtons(state);

            _InstrumentIsReadyListener = new InstrumentIsReadyListener(
                state.CurrentSide,
                state.FittingDataManager.CommServices,
                (side) => UpdatePushToTestButtons(CurrentViewManager.Instance.BoundFittingState));

            _Panel.PerformLayout();
        }

        /// <summary>
        /// A button is shown only when its player reports a playable side other than None. It is
        /// enabled only if every single side yielded for that side has finished reading its
        /// instrument. enabled starts true and is ANDed, so one unfinished side disables the
        /// button.
        /// </summary>
        private void UpdatePushToTestButtons(FittingModel state) {
            foreach (KeyValuePair<Button, TonePlayer> pair in _PushToTestTonePlayers) {
                pair.Value.Update(state);

                Side side = pair.Value.TonePlayableSide;
                pair.Key.Visible = side != Side.None;

                bool enabled = true;
                SideHelper sideHelper = new SideHelper(side);
                foreach (Side singleTonePlayableSide in sideHelper.SingleSideIterator) {
                    enabled &= state.FittingDataManager.GetInstrument(singleTonePlayableSide).ReadCompleteState.IsReadCompletelyFinished;
                }
                pair.Key.Enabled = enabled;
            }
        }

        #region Push to Test

        /// <summary>
        /// All buttons are disabled first so no second tone can start while this one plays. The
        /// player is found through the clicked button, which is the map key.
        /// </summary>
        private void pushToTestButton_Click(object sender, EventArgs e) {
            SetAllButtonsEnabled(false);

            TonePlayer player = _PushToTestTonePlayers[(Button)sender];
            // Subscribed on each click and removed again in player_FinishedPlaying, so repeated
            // plays don't pile up handlers on the same player.
            player.FinishedPlaying += new EventHandler(player_FinishedPlaying);
            player.Play(CurrentViewManager.Instance.BoundFittingState);
        }

        private void SetAllButtonsEnabled(bool enabled) {
            foreach (Button button in _PushToTestTonePlayers.Keys) {
                button.Enabled = enabled;
            }
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal by target and
        /// method. Every button is set enabled here, and UpdatePushToTestButtons applies the
        /// read-state rule again the next time it runs.
        /// </summary>
        private void player_FinishedPlaying(object sender, EventArgs e) {
            TonePlayer player = (TonePlayer)sender;
            player.FinishedPlaying -= new EventHandler(player_FinishedPlaying);
            SetAllButtonsEnabled(true);
        }

        #endregion Push to Test

        /// <summary>
        /// Creates the adjustment controls and populates the <see cref="Panel"/> with them.
        /// </summary>
        public void PopulateWithControls() {
            // Passes a null state, so the MemoryChangeBeepTonesEnabled push-to-test button gets an
            // empty tooltip while the other buttons still get their adjustment text.
            PopulateWithControls(null);
        }

        /// <summary>
        /// Calling this again drops the old rows and the control info and disposes every control in
        /// the panel. _PushToTestTonePlayers is cleared as well, so only the new buttons are kept
        /// in it.
        /// </summary>
        public void PopulateWithControls(FittingModel state) {
            // Every control created below is added to Panel, so it must be set.
            Debug.Assert(Panel != null);

            if (_PopulatedWithControls) {
                _AdjustmentControlsInfo.Clear();
                _ControlRows.Clear();
                _PushToTestTonePlayers.Clear();
                RemoveAndDisposeControls();
            }
            // Set before building so that a later call knows there is something to tear down.
            _PopulatedWithControls = true;

            using (new LayoutSentry(Panel, true)) {
                for (int i = 0; i < AdjustmentAttributes.Length; i++) {
                    IndicatorToneAdjustmentAttributes attributes = AdjustmentAttributes[i];
                    // Arguments are evaluated left to right, so _AdjustmentControlsInfo and the
                    // tone-player map fill in this column order. The frequency adjustment goes
                    // into the row's Presentation fields. For an entry whose level, frequency and
                    // enable names are L, F and E, the controls are named L_Right, F_Right,
                    // E_Right, then E_Left, L_Left, F_Left.
                    IndicatorsTableRow row = new IndicatorsTableRow(
                                                    CreateAdjustmentComboBox(attributes._LevelAdjustmentName, Side.Right),
                                                    CreateAdjustmentComboBox(attributes._FrequencyAdjustmentName, Side.Right),
                                                    CreateAdjustmentCheckBox(attributes._EnabledAdjustmentName, Side.Right),
                                                    CreatePushToTestButton(attributes, state),
                                                    CreateAdjustmentCheckBox(attributes._EnabledAdjustmentName, Side.Left),
                                                    CreateAdjustmentComboBox(attributes._LevelAdjustmentName, Side.Left),
                                                    CreateAdjustmentComboBox(attributes._FrequencyAdjustmentName, Side.Left)
                                                );
                    _ControlRows.Add(row);
                    // GetControls yields the controls in the same column order, so the panel's
                    // child order follows the table from right-side level to left-side frequency.
                    foreach (Control control in row.GetControls()) {
                        Panel.Controls.Add(control);
                    }  // Iterating over controls and adding to Panel
                }  // Iterating over attributes
            }  // LayoutSentry
        }

        /// <summary>
        /// The control's own Side stays None. The instrument that feeds it is chosen by the
        /// AdjustmentControlInfo recorded below, which uses the right instrument for Side.Right and
        /// the left one otherwise.
        /// </summary>
        private MonauralComboBoxAdjustmentControl CreateAdjustmentComboBox(string adjustmentName, Side side) {
            MonauralComboBoxAdjustmentControl ret = new MonauralComboBoxAdjustmentControl {
                Side = Side.None,
            };
            ret.Size = ret.DoubleComboBoxSize;
            ret.Font = FontTheme.GetFont(ThemeFont.ComboBox);

            // For testability, we append the side to specify which, if there are two
            ret.SetName(adjustmentName + "_" + side);
            // Registering the control here is what lets Update bind it. A control left out of
            // _AdjustmentControlsInfo would never get an adjustment.
            _AdjustmentControlsInfo.Add(new AdjustmentControlInfo(ret, side, adjustmentName));

            return ret;
        }

        /// <summary>
        /// Uses the same naming and registration as the combo boxes, so for example a left
        /// self-diagnostics box would be named SelfDiagEnable_Left.
        /// </summary>
        private MonauralCheckBoxAdjustmentControl CreateAdjustmentCheckBox(string adjustmentName, Side side) {
            MonauralCheckBoxAdjustmentControl ret = new MonauralCheckBoxAdjustmentControl {
                CheckAlign = System.Drawing.ContentAlignment.MiddleCenter,
            };

            // For testability, we append the side to specify which, if there are two
            ret.SetName(adjustmentName + "_" + side);

            // Only the SelfDiagEnable check box gets a tooltip, and it is set for the side the box
            // sits on.
            if (adjustmentName == "SelfDiagEnable") {
                ret.SetToolTipText(UITranslator.GetString(InspireStringKeys.RemoteAssistStateError_Self_Diagnostics_Description), side);
            }

            _AdjustmentControlsInfo.Add(new AdjustmentControlInfo(ret, side, adjustmentName));

            return ret;
        }

        /// <summary>
        /// The tooltip is the row's adjustment text, with one exception. For
        /// MemoryChangeBeepTonesEnabled it stays empty without a state, and it becomes text + "/" +
        /// the translated power-on tones string when either instrument supports the power-on
        /// indicator.
        /// </summary>
        private Button CreatePushToTestButton(IndicatorToneAdjustmentAttributes attributes, FittingModel state) {
            string toolTipText = String.Empty;

            if (attributes._EnabledAdjustmentName == "MemoryChangeBeepTonesEnabled") {
                if (state != null) {
                    if (SupportsPowerOnIndicator(state)) {
                        toolTipText = attributes._AdjustmentText + "/" + UITranslator.GetString(InspireStringKeys.IndicatorNavigationGrid_PowerOnTones);
                    } else {
                        toolTipText = attributes._AdjustmentText;
                    }
                }
            } else {
                toolTipText = attributes._AdjustmentText;
            }
            GraphicButton pushToTestButton = new GraphicButton { Selectable = false, Cursor = Cursors.Hand };
            ThemeManager.Instance.ApplyTheme(pushToTestButton, attributes._TestButtonTheme);
            this.ToolTip.SetToolTip(pushToTestButton, toolTipText);

            pushToTestButton.Click += new EventHandler(pushToTestButton_Click);
            // Named after the enable adjustment, for example btn_MemoryChangeBeepTonesEnabled.
            pushToTestButton.Name = "btn_" + attributes._EnabledAdjustmentName;

            // Save a mapping for handling clicks:
            _PushToTestTonePlayers.Add(pushToTestButton, attributes._TonePlayerFactory.CreateTonePlayer(attributes));

            return pushToTestButton;
        }

        /// <summary>
        /// Returns true if either side's instrument exists and its definition supports
        /// SupportsMemoryPowerOnOffIndicator. A missing instrument only drops that side from the
        /// check, and with neither instrument present the result is false.
        /// </summary>
        private bool SupportsPowerOnIndicator(FittingModel state) {
            FittingInstrument instrument_li = null;
            FittingInstrument instrument_ri = null;
            IAudiologyInstrument audiologyInstrument_left = null;
            IAudiologyInstrument audiologyInstrument_right = null;

            instrument_li = state.FittingDataManager.GetInstrument(Side.Left);
            instrument_ri = state.FittingDataManager.GetInstrument(Side.Right);

            if (instrument_li != null) {
                audiologyInstrument_left = instrument_li.Instrument;
            }

            if (instrument_ri != null) {
                audiologyInstrument_right = instrument_ri.Instrument;
            }

            if ((audiologyInstrument_left != null && audiologyInstrument_left.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsMemoryPowerOnOffIndicator)) ||
             (audiologyInstrument_right != null && audiologyInstrument_right.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsMemoryPowerOnOffIndicator))) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// The children are copied first because removing from Panel.Controls while enumerating it
        /// would change the collection under the enumerator. Each control is disposed after it has
        /// been removed.
        /// </summary>
        private void RemoveAndDisposeControls() {
            // Layout is suspended so the panel doesn't lay itself out again after every single
            // removal.
            Panel.SuspendLayout();

            List<Control> controls = new List<Control>();
            foreach (Control control in Panel.Controls) {
                controls.Add(control);
            }

            foreach (Control control in controls) {
                Panel.Controls.Remove(control);
                control.Dispose();
            }

            Panel.ResumeLayout();
        }

        /// <summary>
        /// Links one control to a side and an adjustment name so that it can be rebound whenever
        /// the instruments change.
        /// </summary>
        private class AdjustmentControlInfo {
            private readonly GenericMonauralAdjustmentControl _AdjustmentControl;
            private readonly Side _Side;
            private readonly string _AdjustmentName;

            public AdjustmentControlInfo(GenericMonauralAdjustmentControl adjustmentControl, Side side, string adjustmentName) {
                _AdjustmentControl = adjustmentControl;
                _Side = side;
                _AdjustmentName = adjustmentName;
            }

            /// <summary>
            /// Any side other than Right reads the left instrument, so Side.Left and any other
            /// value both bind to the left.
            /// </summary>
            public void UpdateControls(InstrumentPair instruments) {
                IAudiologyInstrument instrument = (_Side == Side.Right) ? instruments.right : instruments.left;
                BindAdjustment(GetAdjustment(instrument, _AdjustmentName));
            }

            private IAdjustment GetAdjustment(IAudiologyInstrument ai, string adjustmentName) {
                // A missing instrument gives a null adjustment, which hides the control.
                return (ai == null) ? null : ai.Adjustments[adjustmentName];
            }

            /// <summary>
            /// Visibility follows whether an adjustment exists. The Adjustment setter runs only
            /// when the bound adjustment actually changes, so an Update with the same instruments
            /// leaves the binding untouched.
            /// </summary>
            private void BindAdjustment(IAdjustment adjustment) {
                _AdjustmentControl.Visible = adjustment != null;
                if (_AdjustmentControl.Adjustment != adjustment) {
                    _AdjustmentControl.Adjustment = adjustment;
                }
            }
        }
    }

    /// <summary>
    /// Holds one table row's seven controls and relays undo transactions from its six adjustment
    /// controls as events that pair the two sides.
    /// </summary>
    public class IndicatorsTableRow {

        public readonly MonauralCheckBoxAdjustmentControl leftEnabledCheckBox;

        public readonly MonauralCheckBoxAdjustmentControl rightEnabledCheckBox;

        public readonly MonauralComboBoxAdjustmentControl leftPresentationComboBox;
        public readonly MonauralComboBoxAdjustmentControl leftLevelComboBox;

        public readonly MonauralComboBoxAdjustmentControl rightPresentationComboBox;
        public readonly MonauralComboBoxAdjustmentControl rightLevelComboBox;

        public readonly Button tonePlayerButton;

        /// <summary>
        /// Each control has its own Begin handler so it knows which side changed. All six End
        /// events share one handler, which reports whatever pair the latest Begin stored.
        /// </summary>
        public IndicatorsTableRow(
                MonauralComboBoxAdjustmentControl rightLevelComboBox,
                MonauralComboBoxAdjustmentControl rightPresentationComboBox,
                MonauralCheckBoxAdjustmentControl rightEnabledCheckBox,
                Button tonePlayerButton,
                MonauralCheckBoxAdjustmentControl leftEnabledCheckBox,
                MonauralComboBoxAdjustmentControl leftLevelComboBox,
                MonauralComboBoxAdjustmentControl leftPresentationComboBox
            ) {

            this.rightLevelComboBox = rightLevelComboBox;
            this.rightPresentationComboBox = rightPresentationComboBox;
            this.rightEnabledCheckBox = rightEnabledCheckBox;
            this.tonePlayerButton = tonePlayerButton;
            this.leftEnabledCheckBox = leftEnabledCheckBox;
            this.leftLevelComboBox = leftLevelComboBox;
            this.leftPresentationComboBox = leftPresentationComboBox;

            this.rightLevelComboBox.UndoCompositeTransactionBegin += new CompositeUndoEventHandler(rightLevelComboBox_UndoCompositeTransactionBegin);
            this.rightLevelComboBox.UndoCompositeTransactionEnd += new CompositeUndoEventHandler(adjustmentControl_UndoCompositeTransactionEnd);
            this.rightEnabledCheckBox.UndoCompositeTransactionBegin += new CompositeUndoEventHandler(rightEnabledCheckBox_UndoCompositeTransactionBegin);
            this.rightEnabledCheckBox.UndoCompositeTransactionEnd += new CompositeUndoEventHandler(adjustmentControl_UndoCompositeTransactionEnd);
            this.rightPresentationComboBox.UndoCompositeTransactionBegin += new CompositeUndoEventHandler(rightPresentationComboBox_UndoCompositeTransactionBegin);
            this.rightPresentationComboBox.UndoCompositeTransactionEnd += new CompositeUndoEventHandler(adjustmentControl_UndoCompositeTransactionEnd);
            this.leftLevelComboBox.UndoCompositeTransactionBegin += new CompositeUndoEventHandler(leftLevelComboBox_UndoCompositeTransactionBegin);
            this.leftLevelComboBox.UndoCompositeTransactionEnd += new CompositeUndoEventHandler(adjustmentControl_UndoCompositeTransactionEnd);
            this.leftEnabledCheckBox.UndoCompositeTransactionBegin += new CompositeUndoEventHandler(leftEnabledCheckBox_UndoCompositeTransactionBegin);
            this.leftEnabledCheckBox.UndoCompositeTransactionEnd += new CompositeUndoEventHandler(adjustmentControl_UndoCompositeTransactionEnd);
            this.leftPresentationComboBox.UndoCompositeTransactionBegin += new CompositeUndoEventHandler(leftPresentationComboBox_UndoCompositeTransactionBegin);
            this.leftPresentationComboBox.UndoCompositeTransactionEnd += new CompositeUndoEventHandler(adjustmentControl_UndoCompositeTransactionEnd);
        }

        /// <summary>
        /// Yields the controls in column order, from the right-side level box to the left-side
        /// frequency box. Both the panel filling and Layout's vertical pass use this order.
        /// </summary>
        internal IEnumerable<Control> GetControls() {
            yield return rightLevelComboBox;
            yield return rightPresentationComboBox;
            yield return rightEnabledCheckBox;
            yield return tonePlayerButton;
            yield return leftEnabledCheckBox;
            yield return leftLevelComboBox;
            yield return leftPresentationComboBox;
        }

        /// <summary>
        /// Each control is capped at rowHeight and centered vertically: rowHeight 30 and height 24
        /// give a top of rowTop+3. The button is centered horizontally, and the other controls are
        /// placed outward from it with horizontalMargin gaps, the frequency boxes taking the
        /// leftover width. With totalWidth 400, button width 40, margin 5, levelWidth 80,
        /// enabledWidth 20 and check boxes already 20 wide, the button is at 180. Right side: level
        /// 5..85, frequency 90..150, enable 155..175. Left side: enable 225..245, level 250..330,
        /// frequency 335..395.
        /// </summary>
        internal void Layout(int totalWidth, ref int rowTop, int rowHeight, int horizontalMargin, int levelWidth, int enabledWidth) {
            foreach (Control control in this.GetControls()) {
                control.Height = Math.Min(control.Height, rowHeight);
                int verticalMargin = (rowHeight - control.Height) / 2;
                control.Top = rowTop + verticalMargin;
            }

            tonePlayerButton.Left = (totalWidth - tonePlayerButton.Width) / 2;

            rightLevelComboBox.Left = horizontalMargin;
            rightLevelComboBox.Width = levelWidth;

            // Uses the check box's width as it is at this point, since enabledWidth is applied on
            // the next line.
            rightEnabledCheckBox.Left = tonePlayerButton.Left - (rightEnabledCheckBox.Width + horizontalMargin);
            rightEnabledCheckBox.Width = enabledWidth;

            rightPresentationComboBox.Left = rightLevelComboBox.Right + horizontalMargin;
            rightPresentationComboBox.Width = rightEnabledCheckBox.Left - (rightPresentationComboBox.Left + horizontalMargin);

            leftEnabledCheckBox.Left = tonePlayerButton.Right + horizontalMargin;
            leftEnabledCheckBox.Width = enabledWidth;

            leftLevelComboBox.Left = leftEnabledCheckBox.Right + horizontalMargin;
            leftLevelComboBox.Width = levelWidth;

            leftPresentationComboBox.Left = leftLevelComboBox.Right + horizontalMargin;
            leftPresentationComboBox.Width = totalWidth - (leftPresentationComboBox.Left + horizontalMargin);

            // When a row's button is hidden, rowTop is not advanced and the next row gets the same
            // top, so hidden rows leave no gap.
            if (tonePlayerButton.Visible) {
                rowTop += rowHeight;
            }
        }

        public delegate void DoubleMonauralAdjustmentEventHandler(object sender, DoubleMonauralAdjustmentEventArgs args);
        
        public event DoubleMonauralAdjustmentEventHandler DoubleMonauralAdjustmentBegin;
        public event DoubleMonauralAdjustmentEventHandler DoubleMonauralAdjustmentEnd;

        /// <summary>
        /// A level change pairs the changed side with the other side and passes adjustRelative
        /// true, while the presentation and enable handlers pass false.
        /// </summary>
        private void rightLevelComboBox_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e) {
            _CurrentDoubleMonauralAdjustment = new DoubleMonauralAdjustment(rightLevelComboBox.Adjustment, leftLevelComboBox.Adjustment, adjustRelative: true);

            this.FireDoubleMonauralAdjustmentBegin();
        }

        private void rightPresentationComboBox_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e) {
            _CurrentDoubleMonauralAdjustment = new DoubleMonauralAdjustment(rightPresentationComboBox.Adjustment, leftPresentationComboBox.Adjustment, adjustRelative: false);

            this.FireDoubleMonauralAdjustmentBegin();
        }

        private void leftLevelComboBox_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e) {
            _CurrentDoubleMonauralAdjustment = new DoubleMonauralAdjustment(leftLevelComboBox.Adjustment, rightLevelComboBox.Adjustment, adjustRelative: true);

            this.FireDoubleMonauralAdjustmentBegin();
        }

        private void leftPresentationComboBox_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e) {
            _CurrentDoubleMonauralAdjustment = new DoubleMonauralAdjustment(leftPresentationComboBox.Adjustment, rightPresentationComboBox.Adjustment, adjustRelative: false);

            this.FireDoubleMonauralAdjustmentBegin();
        }

        /// <summary>
        /// Fires only when there is a subscriber, and the args carry the pair just stored by the
        /// calling Begin handler.
        /// </summary>
        private void FireDoubleMonauralAdjustmentBegin() {
            if (this.DoubleMonauralAdjustmentBegin != null) {
                this.DoubleMonauralAdjustmentBegin(this, new DoubleMonauralAdjustmentEventArgs(_CurrentDoubleMonauralAdjustment));
            }
        }

        /// <summary>
        /// Reports the pair set by this row's most recent Begin handler. If End arrives before any
        /// Begin, the args carry null.
        /// </summary>
        private void adjustmentControl_UndoCompositeTransactionEnd(object sender, CompositeUndoEventArgs e) {
            if (this.DoubleMonauralAdjustmentEnd != null) {
                this.DoubleMonauralAdjustmentEnd(this, new DoubleMonauralAdjustmentEventArgs(_CurrentDoubleMonauralAdjustment));
            }
        }

        /// <summary>
        /// Written by each Begin handler and read by the End handler. There is one field per row,
        /// so only one transaction's pair is held at a time.
        /// </summary>
        DoubleMonauralAdjustment _CurrentDoubleMonauralAdjustment;

        private void rightEnabledCheckBox_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e) {
            _CurrentDoubleMonauralAdjustment = new DoubleMonauralAdjustment(rightEnabledCheckBox.Adjustment, leftEnabledCheckBox.Adjustment, adjustRelative: false);

            this.FireDoubleMonauralAdjustmentBegin();
        }

        private void leftEnabledCheckBox_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e) {
            _CurrentDoubleMonauralAdjustment = new DoubleMonauralAdjustment(leftEnabledCheckBox.Adjustment, rightEnabledCheckBox.Adjustment, adjustRelative: false);

            this.FireDoubleMonauralAdjustmentBegin();
        }
    }

    /// <summary>
    /// Carries the pair of adjustments for one undo transaction to DoubleMonauralAdjustmentBegin
    /// and DoubleMonauralAdjustmentEnd subscribers.
    /// </summary>
    public class DoubleMonauralAdjustmentEventArgs : EventArgs {
        public readonly DoubleMonauralAdjustment doubleMonauralAdjustment;

        public DoubleMonauralAdjustmentEventArgs(DoubleMonauralAdjustment doubleMonauralAdjustment) {
            this.doubleMonauralAdjustment = doubleMonauralAdjustment;
        }
    }

    /// <summary>
    /// Both fills both fields, while Left or Right fills only its own. Any other CurrentSide leaves
    /// both fields null, which hides every control bound through AdjustmentControlInfo.
    /// </summary>
    public class InstrumentPair {
        public readonly IAudiologyInstrument left = null;
        public readonly IAudiologyInstrument right = null;

        public InstrumentPair(FittingModel state) {
            switch(state.CurrentSide) {
                case Side.Both: {
                    right = state.RightContext.Instrument;
                    left = state.LeftContext.Instrument;
                    break;
                }
                case Side.Left: {
                    left = state.LeftContext.Instrument;
                    break;
                }
                case Side.Right: {
                    right = state.RightContext.Instrument;
                    break;
                }
            }
        }
    }
}
