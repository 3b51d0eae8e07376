/*
 * Runs the hearing aid test screen. Show takes a per-side snapshot of each supported instrument,
 * either at once or through a ready listener. It also records mute states, subscribes to
 * instrument-change, HAT-change and pre-save events, and registers four switch mediators. Hide
 * undoes those steps and restores the snapshots. EnterTestMode and ExitTestMode move single sides
 * into and out of a TestMode, tracked in one SideTestModeManager that the nested mediators also
 * read to redirect side and memory clicks. Reference gain options (compression, coil and
 * directional sides, reference memories) come from each side's instrument, and a compression
 * change raises a weak event. Show must run before a side exits a test mode, because the exit
 * reads the snapshot taken from Show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Printing;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// Director for the test panel, built on FittingMainDirector. Its Show/Hide pair brackets a
    /// session in which sides can be put into ReferenceUserGain, ReferenceGain or FullOnGain test
    /// modes.
    /// </summary>
    public class HearingAidTestPanelDirector : FittingMainDirector
    {
        /// <summary>
        /// Compression choice for the full-on gain test. SetReferenceGainCompression turns OneToOne
        /// into a GLoud position of 0 and ThreeToOne into 100 on every channel of memory 0.
        /// </summary>
        public enum ReferenceGainCompression
        {
            /// <summary>
            /// Reset value: Show sets both sides to this, and leaving a test mode sets the side
            /// back to it.
            /// </summary>
            OneToOne,
            ThreeToOne
        }

        /// <summary>
        /// Set by SaveInstrumentStates once snapshots exist and cleared by RestoreInstrumentStates.
        /// Hide restores only while it is true, and the ready-listener path disables the panel only
        /// while it is false.
        /// </summary>
        private bool _InstrumentStatesSerialized = false;
        /// <summary>
        /// Per-side byte snapshot from SerializeForUndo. A side that already has an entry keeps its
        /// first snapshot. ExitTestMode and RestoreInstrumentStates write it back, and
        /// RestoreInstrumentStates empties the map.
        /// </summary>
        private Dictionary<Side, byte[]> _InitialSideSerialization = new Dictionary<Side, byte[]>();

        /// <summary>
        /// Holds the listener built in SaveInstrumentStatesWhenInstrumentIsReady, which gets
        /// SaveInstrumentStates as its per-side callback. A later call replaces the previous
        /// listener in this field.
        /// </summary>
        private InstrumentIsReadyListenerWithWaitCursor _InstrumentIsReadyListener;

        /// <summary>
        /// The four mediators are built once in the constructor around the shared
        /// SideTestModeManager. Show adds them to the switch mediator builder and Hide removes the
        /// same instances.
        /// </summary>
        private ReferenceUserGainTestSideSwitchMediator _ReferenceUserGainTestSideSwitchMediator;
        private FullOnGainTestSideSwitchMediator _FullOnGainTestSideSwitchMediator;
        private ReferenceUserGainTestMemorySwitchMediator _ReferenceUserGainTestMemorySwitchMediator;
        private TestModeForcesMonauralSwitchMediator _TestModeForcesMonauralSwitchMediator;

        /// <summary>
        /// Mute state of each side as captured at the end of Show. Hide writes it back first,
        /// because test-mode entry and exit can change muting in between.
        /// </summary>
        private bool _rightSideMuteActive;
        private bool _leftSideMuteActive;

        /// <summary>
        /// Parking place for test modes: a ChangeHAT exit moves each side's mode here before
        /// leaving it, and a ChangeHAT re-entry reads it back to restore the same mode, then
        /// removes the entry.
        /// </summary>
        private SideTestModeManager _saveSideTestModeManager = new SideTestModeManager();

        /// <summary>
        /// Live record of which side is in which TestMode. The same instance goes to every
        /// mediator, so their IsMediationManaged checks see changes made by EnterTestMode and
        /// ExitTestMode.
        /// </summary>
        private SideTestModeManager _SideTestModeManager = new SideTestModeManager();

        /// <summary>
        /// This is the list of sides where we have disabled the mute state because we entered test mode.
        /// If there are more than one side in the list, both sides were muted, and we enabled muting on both sides.
        /// </summary>
        private SideHelper _MutedOnEnterTestModeSideHelper = new SideHelper();

        /// <summary>
        /// This is the list of side where we have shown a T/F message.
        /// </summary>
        private SideHelper _FOGMessageAlreadyBeenDisplayedSide = new SideHelper();

        /// <summary>
        /// Backing store for ReferenceGainOptionChanged. It is managed through
        /// WeakMulticastDelegate Add/Remove with a ref to this field, so it stays null until the
        /// first subscriber.
        /// </summary>
        private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _ReferenceGainOptionChanged;
        /// <summary>
        /// The three capability sets are rebuilt from scratch by UpdateReferenceGainOptions and
        /// read by the Is*Supported methods and the reference memory properties.
        /// </summary>
        private SideHelper _TelecoilSide = new SideHelper();
        private SideHelper _AutocoilSide = new SideHelper();
        private SideHelper _DirectionalSide = new SideHelper();
        /// <summary>
        /// Left and Right both get a key in Show, which the indexer reads in
        /// SetReferenceGainCompression rely on. Values change only for sides currently in
        /// FullOnGain, or on exit back to OneToOne.
        /// </summary>
        private Dictionary<Side, ReferenceGainCompression> _ReferenceGainCompressionMap = new Dictionary<Side, ReferenceGainCompression>();

        /// <summary>
        /// The SideTestModeManager property reads a field initialised at declaration, so it is
        /// already non-null when the mediators below capture it.
        /// </summary>
        public HearingAidTestPanelDirector(InspireFittingController fittingController):
            base(fittingController)
        {
            _ReferenceUserGainTestSideSwitchMediator = new ReferenceUserGainTestSideSwitchMediator(SideTestModeManager);
            _FullOnGainTestSideSwitchMediator = new FullOnGainTestSideSwitchMediator(SideTestModeManager);
            _ReferenceUserGainTestMemorySwitchMediator = new ReferenceUserGainTestMemorySwitchMediator(SideTestModeManager);
            _TestModeForcesMonauralSwitchMediator = new TestModeForcesMonauralSwitchMediator(SideTestModeManager);
        }

        /// <summary>
        /// Tightens the base compatibility check for a binaural view. Once the base reports
        /// compatible, a pair where either side has four or more memories must have equal counts.
        /// Example: left 4 and right 2 gives incompatible; left 3 and right 2 stays compatible
        /// because neither reaches 4.
        /// </summary>
        protected override bool BinauralAndCircuitsAreIncompatible()
        {
            bool result = base.BinauralAndCircuitsAreIncompatible();

            //If both channels are binaural, the memory counts are the same - HAT is compatible
            if (State.CurrentSide == Side.Binaural && result == false)
            {
                var leftMemories = State.GetHostInstrument(Side.Left).Memories;
                var rightMemories = State.GetHostInstrument(Side.Right).Memories;
                if (leftMemories.Count >= 4 || rightMemories.Count >= 4)
                {
                    //If both channels are binaural, the memory counts are the same.
                    if (leftMemories.Count != rightMemories.Count)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Unconditionally requires compatible firmware for this screen.
        /// </summary>
        protected override bool RequiresCompatibleFirmware()
        {
            return true;
        }

        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalString_T25SwitchHats);
        }

        /// <summary>
        /// Creates the panel and gives it a back-reference to this director, which the panel needs
        /// to call EnterTestMode, SetReferenceGainCompression and the other public members.
        /// </summary>
        protected override FittingPanel CreateFittingPanel()
        {
            HearingAidTestPanel retVal = new HearingAidTestPanel();
            retVal.Director = this;

            return retVal;
        }
        
        /// <summary>
        /// Order matters here. Undo recording is suppressed and handlers and mediators are
        /// registered before base.Show. Snapshots are then scheduled and mute states captured after
        /// the base has shown the panel.
        /// </summary>
        public override void Show()
        {
            // Balanced by DecrementIncompatibleWindowCount as the last step of Hide.
            CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();

            _MainGraphDecorator.ResyncDecorators();

            // SingleSideIterator yields Left and/or Right separately, so a Binaural supported side
            // shows the memory balloon on both.
            var currentSideHelper = new SideHelper(State.SupportedSide);

            foreach (Side tempSide in currentSideHelper.SingleSideIterator)
                _MainGraphDecorator.ChangeMemoryBalloonShowMode(tempSide, true);

            //IgnoreAllTransactions is set to true so that entering HAT mode that is being ignored, once we exit, the
            //next transaction that comes in can be successfully added to the undo stack
            GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = true;

            // The base may hold another panel type, so the cast is guarded here. Later methods
            // cast unconditionally and assume CreateFittingPanel produced this type.
            if (FittingPanel is HearingAidTestPanel)
            {
                ((HearingAidTestPanel)FittingPanel).BlinkOnNextUpdate = true;
            }

            // Each handler is removed in Hide with a new delegate instance. That works because C#
            // delegate equality compares target and method, not the instance.
            State.FittingDataManager.LeftInstrumentChanged += new EventHandler(FittingDataManager_LeftInstrumentChanged);
            State.FittingDataManager.RightInstrumentChanged += new EventHandler(FittingDataManager_RightInstrumentChanged);
            State.ChangeHAT += new EventHandler<ChangeHATEventArgs>(FittingModel_ChangeHAT);
            State.IsInHAT = true;
            AppController.Instance.SessionController.PreSave += new EventHandler(SessionController_PreSave);
            // Both keys are written even when only one side is supported, so later indexer reads
            // in SetReferenceGainCompression never miss a key.
            _ReferenceGainCompressionMap[Side.Left] = ReferenceGainCompression.OneToOne;
            _ReferenceGainCompressionMap[Side.Right] = ReferenceGainCompression.OneToOne;
            // Capability sets must be filled before the panel first renders, so this runs ahead of
            // base.Show.
            UpdateReferenceGainOptions();
            State.SwitchMediatorBuilder.AddSideSwitchMediator(_ReferenceUserGainTestSideSwitchMediator);
            State.SwitchMediatorBuilder.AddSideSwitchMediator(_FullOnGainTestSideSwitchMediator);
            State.SwitchMediatorBuilder.AddMemorySwitchMediator(_ReferenceUserGainTestMemorySwitchMediator);
            State.SwitchMediatorBuilder.AddMemorySwitchMediator(_TestModeForcesMonauralSwitchMediator);

            // Clearing the set lets the one-time reference/full-on gain message appear again for
            // each side in a new HAT session.
            _FOGMessageAlreadyBeenDisplayedSide.Side = Side.None;

            // Only the WPF decorator supports the explicit disabling of the auto-stream and custom
            // memory buttons. Hide lifts it with the same check.
            if (_MainGraphDecorator is WPFMainGraphDecorator)
            {
                var wpfMainGraphDecorator = (WPFMainGraphDecorator)_MainGraphDecorator;
                wpfMainGraphDecorator.ExplicitlyDisableAutoStreamMemoryButton(true);
                wpfMainGraphDecorator.ExplicitlyDisableCustomMemoryButton(true);
            }

            base.Show();

            // When every supported side's context was initialised by reading the instrument, the
            // snapshot waits for the ready listener. If any side came from another source, the
            // snapshot is taken immediately.
            bool canStartImmediately = true;
            foreach (Side thisSide in new SideHelper(State.SupportedSide).SingleSideIterator)
            {
                if (State.GetContextInitializeCondition(thisSide) != FittingInstrumentSource.Read)    // context's instrument's supported
                {
                    canStartImmediately = false;
                }
            }

            if(canStartImmediately == true)
            {
                // The panel stays disabled until the listener calls SaveInstrumentStates, which
                // re-enables it.
                SaveInstrumentStatesWhenInstrumentIsReady(State.SupportedSide);
            }
            else
            {
                SaveInstrumentStates(State.SupportedSide);
            }

            // Either instrument may be null when only one side is fitted. That side's saved mute
            // flag then keeps its previous value.
            FittingInstrument rightInstrument = State.FittingDataManager.GetInstrument(Side.Right);
            FittingInstrument leftInstrument = State.FittingDataManager.GetInstrument(Side.Left);
            
            // remember the mute states so they can be put back when leaving
            if (rightInstrument != null)
            {
                _rightSideMuteActive = rightInstrument.MuteSideManager.MuteActive;
            }
            if (leftInstrument != null)
            {
                _leftSideMuteActive = leftInstrument.MuteSideManager.MuteActive;
            }
        }

        /// <summary>
        /// Defers SaveInstrumentStates for the given side to the listener's callback. Show uses it
        /// for all supported sides, and HandleInstrumentChanged uses it for a replaced side.
        /// </summary>
        private void SaveInstrumentStatesWhenInstrumentIsReady(Side side)
        {
            _InstrumentIsReadyListener = new InstrumentIsReadyListenerWithWaitCursor(side, Controller.CommServices, new SideOperation(SaveInstrumentStates));

            //We are disabling the HAT panel while the Wait Cursor shows up.  This is better than waiting until SaveInstrumentStates() because
            //if the MoveCoilBalloon is active, the Panel would let us move it immediately after we've already exited HAT.
            if (_InstrumentStatesSerialized == false)
            {
                // Skipped once snapshots exist, so an instrument change after the first snapshot
                // leaves the panel usable.
                FittingPanel.Enabled = false;
            }
        }

        /// <summary>
        /// Reverse of Show. Mutes are restored first, mediators are dropped, and the user is told
        /// if a side is still under test. Buttons are re-enabled, snapshots restored only if taken,
        /// then handlers are detached and undo recording resumes before base.Hide.
        /// </summary>
        public override void Hide()
        {
            FittingInstrument rightInstrument = State.FittingDataManager.GetInstrument(Side.Right);
            FittingInstrument leftInstrument = State.FittingDataManager.GetInstrument(Side.Left);

            // put the mutes back where they were as apply might mess with them
            if (rightInstrument != null)
            {
                // Puts back the state captured in Show, overriding whatever test-mode entry or
                // exit left behind.
                rightInstrument.MuteSideManager.SetMuteState(_rightSideMuteActive);
            }
            if (leftInstrument != null)
            {
                leftInstrument.MuteSideManager.SetMuteState(_leftSideMuteActive);
            }
            
            State.SwitchMediatorBuilder.RemoveSideSwitchMediator(_ReferenceUserGainTestSideSwitchMediator);
            State.SwitchMediatorBuilder.RemoveSideSwitchMediator(_FullOnGainTestSideSwitchMediator);
            State.SwitchMediatorBuilder.RemoveMemorySwitchMediator(_ReferenceUserGainTestMemorySwitchMediator);
            State.SwitchMediatorBuilder.RemoveMemorySwitchMediator(_TestModeForcesMonauralSwitchMediator);

            // Reads SideTestModeManager, so it shows the message only when some side is still in a
            // test mode.
            GiveReturnToUserSettingsMessage();

            var currentSideHelper = new SideHelper(State.SupportedSide);

            foreach (Side tempSide in currentSideHelper.SingleSideIterator)
            {
                _MainGraphDecorator.ChangeMemoryBalloonShowMode(tempSide, false);
                // Clears the disabled override that UpdateForTestModeChange may have placed on
                // memory buttons during the session.
                _MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(tempSide, true, false);
            }

            // False when the ready listener never called back, in which case there are no
            // snapshots to restore.
            if (_InstrumentStatesSerialized == true)
            {
                RestoreInstrumentStates(State.SupportedSide);
            }

            // Paired with the true set in Show, so the next transaction after leaving HAT goes
            // onto the undo stack.
            GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = false;
            State.FittingDataManager.LeftInstrumentChanged -= new EventHandler(FittingDataManager_LeftInstrumentChanged);
            State.FittingDataManager.RightInstrumentChanged -= new EventHandler(FittingDataManager_RightInstrumentChanged);
            State.ChangeHAT -= new EventHandler<ChangeHATEventArgs>(FittingModel_ChangeHAT);
            State.IsInHAT = false;
            AppController.Instance.SessionController.PreSave -= new EventHandler(SessionController_PreSave);
            _MainGraphDecorator.ResyncDecorators();

            if (_MainGraphDecorator is WPFMainGraphDecorator)
            {
                var wpfMainGraphDecorator = (WPFMainGraphDecorator)_MainGraphDecorator;
                wpfMainGraphDecorator.ExplicitlyDisableAutoStreamMemoryButton(false);
                wpfMainGraphDecorator.ExplicitlyDisableCustomMemoryButton(false);
            }

            base.Hide();

            CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
        }
                
        /// <summary>
        /// Switches off file, print, report, settings, session-completion, REM and similar features
        /// while this director is active. Every other feature falls through to the base answer.
        /// </summary>
        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            switch (feature)
            {
                case FittingFeatures.MenuPatient:       // MainFittignScreenskip File menu.
                case FittingFeatures.MenuFile:          // MainFittignScreenskip File menu.
                case FittingFeatures.PrintReport:       // MainFittignScreenskip File / Reports / Print
                case FittingFeatures.ReportList:        // MainFittignScreenskip File / Reports / Print
                case FittingFeatures.CompleteSession:   // MainFittignScreenskip Toolbar fitting status combo selector
                case FittingFeatures.PrintOptions:      // MainFittignScreenskip File / Reports / Print / Print Options
                case FittingFeatures.SaveSettings:      // MainFittignScreenskip This will make options disabled like load and save settings.
                case FittingFeatures.LoadSettings:      // MainFittignScreenskip Load Settings in File menu.
                case FittingFeatures.ReorderListButtons:// MainFittignScreenskip Reordering the prescription list
                case FittingFeatures.RealEarMeasurement:         // MainFittignScreenskip REM mode.
                case FittingFeatures.NoaHl:             // skip TxB and MemB
                case FittingFeatures.BinauralVent:      // skip TxB and MemB
                case FittingFeatures.TinnitusMaskers:   // skip OneOff/Both by having both feature flags be false.
                    return false;

                // Off while the panel is not showing. When showing, the base decides.
                case FittingFeatures.VolumeControlTest:          // skip VCT
                    if (IsShowing == false)
                    {
                        return false;
                    }
                    break;

                // Always unavailable from this director.
                case FittingFeatures.ModifyDefaultFittingList:          // This shouldn't be available unless we're in Standard Fit
                    return false;
            }

            return base.IsFeatureAvailable(feature);
        }

        /// <summary>
        /// Looks up the data context for the single supported side. Nothing happens when no
        /// container exists for that side.
        /// </summary>
        protected override void ActivateCurrentViewModel()
        {
            // don't really need the side...we are here only if a single side is supported
            var container = _DataContexts.GetValue(GetSupportedMonauralSide());
            if (container == null)
                return;

            container.ServiceProvider.IsActive = true;
        }

        /// <summary>
        /// Mirror of ActivateCurrentViewModel that marks the same side's service provider inactive.
        /// </summary>
        protected override void DeActivateCurrentViewModel()
        {
            // don't really need the side...we are here only if a single side is supported
            var container = _DataContexts.GetValue(GetSupportedMonauralSide());
            if (container == null)
                return;

            container.ServiceProvider.IsActive = false;
        }

        /// <summary>
        /// Callback target of the ready listener and direct call from Show. Re-enables the panel,
        /// stores a snapshot for each side of supportedSide that has none yet, then marks snapshots
        /// as available.
        /// </summary>
        private void SaveInstrumentStates(Side supportedSide)
        {
            FittingPanel.Enabled = true;

            foreach (Side thisSide in new SideHelper(supportedSide).SingleSideIterator)
            {
                // An existing entry is kept, so a repeated call for a side does not overwrite its
                // first snapshot.
                if (_InitialSideSerialization.ContainsKey(thisSide) == false)
                {
                    IAudiologyInstrument audiologyInstrument = this.State.GetHostInstrument(thisSide);
                    byte[] audiologyInstrumentSerialization = audiologyInstrument.SerializeForUndo();
                    _InitialSideSerialization[thisSide] = audiologyInstrumentSerialization;
                }
            }

            _InstrumentStatesSerialized = true;
        }

        /// <summary>
        /// Writes each stored snapshot back inside one binaural event transaction, then has the
        /// panel return to user settings and forgets all snapshots. A side in supportedSide without
        /// a snapshot is skipped.
        /// </summary>
        private void RestoreInstrumentStates(Side supportedSide)
        {
            // Don't need to do this if the instruments equal each other.  Also, if we are switching hearing aid sides, this will put the old serialization onto the new state.
            using (_State.FittingDataManager.CreateBinauralEventTransaction(String.Empty))
            {
                foreach (Side thisSide in new SideHelper(supportedSide).SingleSideIterator)
                {
                    if (_InitialSideSerialization.ContainsKey(thisSide) == true)
                    {
                        IAudiologyInstrument audiologyInstrument = this.State.GetHostInstrument(thisSide);
                        audiologyInstrument.DeserializeIntoForUndo(_InitialSideSerialization[thisSide]);
                    }
                }
            }

            ((HearingAidTestPanel)FittingPanel).ReturnToUserSettings();

            // After clearing, a following Show starts with no snapshots and must take fresh ones.
            _InitialSideSerialization.Clear();
            _InstrumentStatesSerialized = false;
        }

        /// <summary>
        /// If we're about to save settings, we need to let the user know that the State is being reset, so they don't change anything.
        ///  if we've already pressed the load settings button (which GetReturnToUserSettingsMessage checks for) then we shouldn't
        /// give the return to user settings message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SessionController_PreSave(object sender, EventArgs e)
        {
            // Runs from SessionController.PreSave and does not clear the snapshots, so a later
            // Hide still restores them.
            GiveReturnToUserSettingsMessage();
            ((HearingAidTestPanel)FittingPanel).ReturnToUserSettings();
        }
        
        /// <summary>
        /// We need to make sure, that if the instruments have been changed due to a NOAHLink change, that the
        /// state initial serialization should be from the new instrument, not the one shown when HAT was entered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void FittingDataManager_RightInstrumentChanged(object sender, EventArgs e)
        {
            // Both instrument handlers route to HandleInstrumentChanged with a fixed side.
            HandleInstrumentChanged(Side.Right);
        }

        private void FittingDataManager_LeftInstrumentChanged(object sender, EventArgs e)
        {
            HandleInstrumentChanged(Side.Left);
        }

        private void FittingModel_ChangeHAT(object sender, ChangeHATEventArgs e)
        {
            // ExitHAT true parks and leaves the active test modes, and false re-enters the parked
            // ones.
            HandleChangeHAT(e.ExitHAT);
        }

        /// <summary>
        /// Reacts to a replaced instrument. Asks for a snapshot of that side once it is ready,
        /// forces the panel to rebuild its memory list, and recomputes coil and directional support
        /// from the new instrument.
        /// </summary>
        private void HandleInstrumentChanged(Side side)
        {
            // SaveInstrumentStates skips a side that already has a snapshot entry.
            SaveInstrumentStatesWhenInstrumentIsReady(side);

            // force a rebuild of the entire list of memories for replaced instruments
            ((HearingAidTestPanel)FittingPanel).ForceLowestLevelRefreshOnNextUpdate = true;

            // The forced refresh set above takes effect on this update.
            FittingPanel.Update(State, Controller);
            UpdateReferenceGainOptions();
        }
        
        public SideTestModeManager SaveSideTestModeManager
        {
            get { return _saveSideTestModeManager; }
        }

        /// <summary>
        /// ExitHAT true copies each side's mode into _saveSideTestModeManager and then exits it.
        /// False re-enters each parked mode, removes it from the parking manager, and resets the
        /// coupler to Dsm.
        /// </summary>
        private void HandleChangeHAT(bool exitHAT)
        {
            if (exitHAT == true)
            {
                SideHelper anyTestModdSide = this.SideTestModeManager.GetAnyTestModeSide();
                foreach (var side in anyTestModdSide.SingleSideIterator)
                {
                    if (this.SideTestModeManager.GetTestMode(side) != null)
                    {
                        // The mode is copied before ExitTestMode because exiting removes the side
                        // from SideTestModeManager, after which its mode could no longer be read.
                        _saveSideTestModeManager.Add(side, this.SideTestModeManager.GetTestMode(side).Value);
                        ExitTestMode(side, this.SideTestModeManager.GetTestMode(side).Value);
                    }
                }
            }
            else
            {
                SideHelper anyTestModeSide = _saveSideTestModeManager.GetAnyTestModeSide();
                foreach (var side in anyTestModeSide.SingleSideIterator)
                {
                    if (_saveSideTestModeManager.GetTestMode(side) != null)
                    {
                        // Removed after re-entry so a later ChangeHAT re-entry does not apply the
                        // same mode twice.
                        EnterTestMode(side, _saveSideTestModeManager.GetTestMode(side).Value);
                        _saveSideTestModeManager.Remove(side);
                    }
                }

                // make sure the coupler is set back to the HA by default
                _State.FittingDataManager.Coupler = Coupler.Dsm;
            }
        }

        public SideTestModeManager SideTestModeManager
        {
            get { return _SideTestModeManager; }
        }
        /// <summary>
        /// Shows an information box with the translated text for the given key under the fixed test
        /// caption, with only an OK button.
        /// </summary>
        private void DisplayFOGMessage(InspireStringEnums.InspireStringKeys stringKey)
        {
            string message = UITranslator.GetString(stringKey);
            string caption = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingAidTestPanel_T38MessageCaption);
            SimpleCustomWpfMessageBox.Show(message, caption, MessageBoxButtons.OK, CustomMessageBoxIcon.Information, "", null, false);
        }


        #region Enter/Exit test mode


        /// <summary>
        /// Leaves any other test mode on the current sides, then enters testMode on the part of
        /// side not already in it, updating mute and SideTestModeManager. Example: Left in
        /// ReferenceGain, Binaural view, EnterTestMode(Right, FullOnGain). Left exits ReferenceGain
        /// and is restored, Right enters FullOnGain, the buttons are updated and memory 0 is
        /// selected.
        /// </summary>
        public void EnterTestMode(Side side, TestMode testMode)
        {
            SideHelper oldSideHelper = SideTestModeManager.GetTestModeSide(testMode);
            // If side is exactly the set of sides already in testMode, the call does nothing. For
            // Binaural with Left already in the mode, only Right is entered further down.
            if (!(side == oldSideHelper.Side))
            {
                // Display the T/F message once
                if (!(testMode == TestMode.ReferenceUserGain))
                {
                    // The message is tracked per side, so each side sees it once per HAT session.
                    // ReferenceUserGain never shows it.
                    if (_FOGMessageAlreadyBeenDisplayedSide.IsSideIncluded(side) == false)
                    {
                        if (testMode == TestMode.ReferenceGain)
                        {
                            DisplayFOGMessage(InspireStringEnums.InspireStringKeys.HearingAidTestPanel_T38Gain250ToFull);
                        }
                        else if (testMode == TestMode.FullOnGain)
                        {
                            DisplayFOGMessage(InspireStringEnums.InspireStringKeys.HearingAidTestPanel_T38FullGainTest);
                        }

                        _FOGMessageAlreadyBeenDisplayedSide.Add(side);
                    }
                }

                SideHelper newSideHelper = new SideHelper(side);
                // Existing test mode needs to be removed
                SideHelper oldCurrentSideSideHelper = new SideHelper(SideTestModeManager.GetAnyTestModeSide().GetIntersection(State.CurrentSide));
                oldCurrentSideSideHelper.Remove(oldSideHelper.Side);
                foreach (Side tempSide in oldCurrentSideSideHelper.SingleSideIterator)
                {
                    // Falls back to ReferenceGain if the manager has no mode for the side.
                    ExitTestMode(tempSide, SideTestModeManager.GetTestMode(tempSide).GetValueOrDefault(TestMode.ReferenceGain), false);
                }

                // Set the new test mode
                newSideHelper.Remove(oldSideHelper.Side);

                // Only sides not already in testMode reach the instrument, so an instrument is
                // never asked to enter the same mode twice here.
                foreach (Side tempSide in newSideHelper.SingleSideIterator)
                {
                    IAudiologyInstrument hostInstrument = State.GetHostInstrument(tempSide);
                    hostInstrument.EnterTestMode(testMode);

                    // Muting may be active when HAT is entered.  By taking the state and turning it off, we will remember to turn it on when we exit.
                    MuteSideManager leftMuting = State.FittingDataManager.GetInstrument(tempSide).MuteSideManager;
                    // A muted side is unmuted for the test and remembered, so ExitTestMode can
                    // mute it again. An unmuted side is dropped from the record.
                    if (leftMuting.InstrumentMuted)
                    {
                        _MutedOnEnterTestModeSideHelper.Add(tempSide);
                        leftMuting.SetMuteState(false);
                    }
                    else
                    {
                        _MutedOnEnterTestModeSideHelper.Remove(tempSide);
                    }

                    // Add to SideTestModeManger
                    SideTestModeManager.Add(tempSide, testMode);
                }

                // Button states are refreshed for both the sides newly entered and those already
                // in the mode.
                oldSideHelper.Add(newSideHelper.Side);
                UpdateForTestModeChange(oldSideHelper);

                // Reference and full-on gain tests run on memory 0.
                CheckMemoryIndex(testMode);
            }
        }
        
        /// <summary>
        /// Acts only on the part of side that is actually in testMode. For each such side it resets
        /// compression to OneToOne, drops it from SideTestModeManager, leaves test mode on the
        /// instrument, restores the Show snapshot and restores muting. The optional button update
        /// runs even when nothing was removed.
        /// </summary>
        private void ExitTestMode(Side side, TestMode testMode, bool updateForTestModeChange)
        {
            SideHelper testModeSideHelper = SideTestModeManager.GetTestModeSide(testMode);
            if (testModeSideHelper.Side != Side.None)
            {
                // Exit HAT mode, remove sides that need to be to kept in real ear mode
                SideHelper removeSideHelper = new SideHelper(testModeSideHelper.GetIntersection(side));
                // Example: FullOnGain active on Binaural and ExitTestMode(Left, FullOnGain) gives
                // an intersection of Left, so Right stays in the test.
                if (removeSideHelper.Side != Side.None)
                {
                    // Groups the per-side changes so binaural listeners are notified as one
                    // transaction.
                    using (State.FittingDataManager.CreateBinauralEventTransaction(String.Empty))
                    {
                        foreach (Side tempSide in removeSideHelper.SingleSideIterator)
                        {
                            _ReferenceGainCompressionMap[tempSide] = ReferenceGainCompression.OneToOne;

                            SideTestModeManager.Remove(tempSide);

                            IAudiologyInstrument hostInstrument = State.GetHostInstrument(tempSide);

                            hostInstrument.ExitTestMode();
                            // Reads the snapshot key directly, so this expects
                            // SaveInstrumentStates to have stored an entry for the side.
                            hostInstrument.DeserializeIntoForUndo(_InitialSideSerialization[tempSide]);
                            // If we disabled mute, let's put it back on
                            if (_MutedOnEnterTestModeSideHelper.IsSideIncluded(tempSide))
                            {
                                MuteSideManager leftMuting = State.FittingDataManager.GetInstrument(tempSide).MuteSideManager;
                                leftMuting.SetMuteState(true);
                                _MutedOnEnterTestModeSideHelper.Remove(tempSide);
                            }
                        }
                    }
                }
            }
            // EnterTestMode passes false because it refreshes all affected sides itself after
            // entering the new mode.
            if (updateForTestModeChange == true)
            {
                UpdateForTestModeChange(new SideHelper(side));
            }
        }

        /// <summary>
        /// Public entry used by the panel and HandleChangeHAT, always followed by a memory button
        /// refresh.
        /// </summary>
        public void ExitTestMode(Side side, TestMode testMode)
        {
            ExitTestMode(side, testMode, true);
        }

        /// <summary>
        /// For each given side inside the current view, memory buttons are overridden to disabled
        /// in ReferenceGain or FullOnGain. They are enabled with no forced state in any other mode
        /// or with no mode.
        /// </summary>
        private void UpdateForTestModeChange(SideHelper updateSideHelper)
        {
            foreach (Side tempSide in updateSideHelper.SingleSideIterator)
            {
                if (new SideHelper(State.CurrentSide).IsSideIncluded(tempSide) == true)
                {
                    bool enableMemoryButtons = true;
                    TestMode? ifMode = SideTestModeManager.GetTestMode(tempSide);
                    if (ifMode != null)
                    {
                        switch (ifMode.Value)
                        {
                            case TestMode.ReferenceGain:
                            case TestMode.FullOnGain:
                                enableMemoryButtons = false;
                                break;
                        }
                    }
                    _MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(tempSide, enableMemoryButtons, !enableMemoryButtons);
                }
            }
        }
        /// <summary>
        /// Forces memory 0 for ReferenceGain and FullOnGain when another memory is selected. Other
        /// modes leave the memory selection alone.
        /// </summary>
        public void CheckMemoryIndex(TestMode testMode)
        {
            switch (testMode)
            {
                case TestMode.ReferenceGain:
                case TestMode.FullOnGain:
                    if (State.CurrentMemoryIndex != 0)
                    {
                        State.SetCurrentMemory(0);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Tells the user that settings are returning to normal for the sides still under test.
        /// Binaural uses a both-sides string with a "left/right" label, and a single side uses the
        /// per-side string with its name. Nothing is shown when no side is in a test mode.
        /// </summary>
        private void GiveReturnToUserSettingsMessage()
        {
            SideHelper anyTestModeSide = SideTestModeManager.GetAnyTestModeSide();
            if (anyTestModeSide.Side != Side.None)
            {
                string sideString = String.Empty;
                InspireStringEnums.InspireStringKeys inspireStringKey = InspireStringEnums.InspireStringKeys.ReferenceFullOnGainTest_OnSide;
                switch (anyTestModeSide.Side)
                {
                    case Side.Binaural:
                        sideString = String.Format(CultureInfo.CurrentCulture, "{0}/{1}", UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalString_Left), UITranslator.GetObject(InspireStringEnums.InspireStringKeys.GlobalString_Right));
                        inspireStringKey = InspireStringEnums.InspireStringKeys.ReferenceFullOnGainTest_OnBothSides;
                        break;

                    case Side.Left:
                        sideString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalString_Left);
                        break;

                    case Side.Right:
                        sideString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalString_Right);
                        break;

                    // Side.None was excluded above, so any other value trips the debug assert and
                    // formats with an empty label.
                    default:
                        System.Diagnostics.Debug.Assert(false, "Wrong!");
                        break;
                }

                string message = String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(inspireStringKey), sideString);
                SimpleCustomWpfMessageBox.Show(message, string.Empty, MessageBoxButtons.OK, CustomMessageBoxIcon.None);
            }
        }

        #endregion
        #region Reference Gain Option Stuff
        
        /// <summary>
        /// True when side shares any single side with the telecoil set, so a Binaural query is true
        /// if either ear qualifies.
        /// </summary>
        public bool IsTelecoilSupported(Side side)
        {
            return _TelecoilSide.DoesSideIntersect(side);
        }

        public bool IsAutocoilSupported(Side side)
        {
            return _AutocoilSide.DoesSideIntersect(side);
        }

        public bool IsDirectionalSupported(Side side)
        {
            return _DirectionalSide.DoesSideIntersect(side);
        }

        /// <summary>
        /// Rebuilds the three capability sets from each supported side's instrument. Show calls it,
        /// and HandleInstrumentChanged calls it after a swap.
        /// </summary>
        private void UpdateReferenceGainOptions()
        {
            // Find Telecoil capable instruments
            _TelecoilSide.Side = Side.None;
            _AutocoilSide.Side = Side.None;
            _DirectionalSide.Side = Side.None;
            foreach (Side thisSide in new SideHelper(State.SupportedSide).SingleSideIterator)
            {
                // A side whose FittingInstrument has no audiology instrument contributes to no
                // set.
                IAudiologyInstrument hostInstrument = State.FittingDataManager.GetInstrument(thisSide).Instrument;
                // Example: 2 memories with AutocoilEnabled on memory 1 means autocoil. 4 memories
                // with TelecoilEnabled on memory 1 means telecoil. Because of else-if a side lands
                // in at most one coil set, and a single-memory instrument in neither.
                if (hostInstrument != null)
                {
                    // Autocoil is present when there is only one line of deltas
                    if ((hostInstrument.Memories.Count == 2) && hostInstrument.GetMemory(1).Adjustments.ContainsKey("AutocoilEnabled"))
                    {
                        _AutocoilSide.Add(thisSide);
                    }
                    // Telecoil is present when there is two lines of deltas
                    else if ((hostInstrument.Memories.Count > 2) && (hostInstrument.GetMemory(1).Adjustments.ContainsKey("TelecoilEnabled")))
                    {
                        _TelecoilSide.Add(thisSide);
                    }

                    // Directional support is checked separately, so a side can be in a coil set
                    // and the directional set at once.
                    if (hostInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
                    {
                        _DirectionalSide.Add(thisSide);
                    }
                }
            }
        }

        /// <summary>
        /// Applies compression only to sides of side that are in FullOnGain. For each whose map
        /// value differs, it records the value and writes GLoud on every memory 0 channel in one
        /// adjustment transaction. The event fires once if any side changed.
        /// </summary>
        public void SetReferenceGainCompression(Side side, ReferenceGainCompression compression)
        {
            bool changed = false;
            Side modifySide = SideTestModeManager.GetTestModeSide(TestMode.FullOnGain).GetIntersection(side);

            foreach (Side thisSide in new SideHelper(modifySide).SingleSideIterator)
            {
                // A side already at the requested compression is skipped, so repeated clicks
                // neither touch the instrument nor raise the event.
                if (_ReferenceGainCompressionMap[thisSide] != compression)
                {
                    _ReferenceGainCompressionMap[thisSide] = compression;
                    changed = true;

                    // OneToOne maps to position 0 and ThreeToOne to 100.
                    int compressionValue = compression == ReferenceGainCompression.OneToOne ? 0 : 100;
                    var sideInstrument = State.FittingDataManager.GetInstrument(thisSide).Instrument;
                    if (sideInstrument != null)
                    {
                        // The map is updated even when the instrument is null, so stored state and
                        // hardware can differ for that side.
                        using (sideInstrument.BeginAdjustmentChangeTransaction())
                        {
                            foreach (var channel in sideInstrument.GetMemory(0).Channels)
                            {
                                ((IPositionAdjustment)channel.Adjustments["GLoud"]).Position = compressionValue;
                            }
                        }
                    }
                }
            }

            if (changed == true)
            {
                FireReferenceGainOptionChanged();
            }
        }

        /// <summary>
        /// Collects the sides whose stored compression equals the argument, e.g. Left only when
        /// Left is ThreeToOne and Right is OneToOne. The result is empty if Show never filled the
        /// map.
        /// </summary>
        public SideHelper GetReferenceGainCompressionSideHelper(ReferenceGainCompression compression)
        {
            SideHelper result = new SideHelper();
            foreach (var kvp in _ReferenceGainCompressionMap)
            {
                if (kvp.Value == compression)
                {
                    result.Add(kvp.Key);
                }
            }

            return result;
        }

        /// <summary>
        /// True when a side in both FullOnGain and the current view is directional-capable.
        /// </summary>
        public bool IsReferenceMemory2Enabled
        {
            get
            {
                Side modifySide = SideTestModeManager.GetTestModeSide(TestMode.FullOnGain).GetIntersection(State.CurrentSide);
                return _DirectionalSide.DoesSideIntersect(modifySide);
            }
        }

        /// <summary>
        /// True when a side in both FullOnGain and the current view has autocoil or telecoil.
        /// </summary>
        public bool IsReferenceMemory3Or4Enabled
        {
            get
            {
                Side modifySide = SideTestModeManager.GetTestModeSide(TestMode.FullOnGain).GetIntersection(State.CurrentSide);
                return _AutocoilSide.DoesSideIntersect(modifySide) || _TelecoilSide.DoesSideIntersect(modifySide);
            }
        }

        /// <summary>
        /// Picks one side for a reference memory change. Binaural collapses to Right, and a single
        /// side or None passes through unchanged.
        /// </summary>
        private Side GetSideForReferenceGainMemoryChange()
        {
            Side modifySide = SideTestModeManager.GetTestModeSide(TestMode.FullOnGain).GetIntersection(State.CurrentSide);

            return modifySide == Side.Binaural ? Side.Right : modifySide;
        }

        /// <summary>
        /// No-op when memoryIndex is already current. Memory 0 is set directly, and any other index
        /// goes through side-aware mediation so the switch mediators can adjust it.
        /// </summary>
        public void SetReferenceGainMemory(int memoryIndex)
        {
            if (memoryIndex != State.CurrentMemoryIndex)
            {
                if (memoryIndex == 0)
                {
                    State.SetCurrentMemory(memoryIndex);
                }
                else
                {
                    Side modifySide = GetSideForReferenceGainMemoryChange();

                    State.SetCurrentMemoryWithMediation(modifySide, memoryIndex);
                }
            }
        }

        /// <summary>
        /// Sets an adjustment. 
        /// </summary>
        public void SetReferenceGainMemoryAdjustment(int memoryIndex, string adjustmentName, int position)
        {
            // Applies the position to the named adjustment in memoryIndex on each side of the
            // current view. A side whose lookup yields null is skipped.
            SideHelper currentSide = new SideHelper(State.CurrentSide);
            foreach (Side side in currentSide.SingleSideIterator)
            {
                var sideInstrument = State.GetHostInstrument(side);
                var adjustment = sideInstrument.GetMemory(memoryIndex).Adjustments[adjustmentName];
                if (adjustment != null)
                {
                    ((IPositionAdjustment)adjustment).Position = position;
                }
            }
        }

        /// <summary>
        /// For each side of the current view, selects Autocoil in the given memory if offered,
        /// otherwise TelecoilFull if offered, otherwise nothing.
        /// </summary>
        public void SetReferenceGainMemoryEnvironmentToInductionCoil(int memoryIndex)
        {
            SideHelper currentSide = new SideHelper(State.CurrentSide);
            foreach (Side side in currentSide.SingleSideIterator)
            {
                var sideMemory = State.GetHostInstrument(side).GetMemory(memoryIndex);
                if (sideMemory != null)
                {
                    // First attempt to select Autocoil
                    EnvironmentItem[] environmentList = sideMemory.GetEnvironmentList();
                    // Records whether the Autocoil pass succeeded so the Telecoil pass runs only
                    // as a fallback.
                    bool autcoilPresent = false;
                    foreach (EnvironmentItem item in environmentList)
                    {
                        if (item.MemoryEnvironment == MemoryEnvironment.Autocoil)
                        {
                            sideMemory.SetEnvironment(MemoryEnvironment.Autocoil, 0);
                            autcoilPresent = true;
                            break;
                        }
                    }

                    // If we cannot find Autocoil, attempt to select Telecoil
                    if (!autcoilPresent)
                    {
                        foreach (EnvironmentItem item in environmentList)
                        {
                            if (item.MemoryEnvironment == MemoryEnvironment.TelecoilFull)
                            {
                                sideMemory.SetEnvironment(MemoryEnvironment.TelecoilFull, 0);
                                break;
                            }
                        }
                    }
                }
            }
        }

        #endregion



        #region Events

        #region ReferenceGainOptionChanged
        /// <summary>
        /// Occurs when [reference gain option changed].
        /// </summary>
        [Zenrovio.Framework.WeakEvent("_ReferenceGainOptionChanged")]
        public event EventHandler ReferenceGainOptionChanged
        {
            // Subscribers are kept through WeakMulticastDelegate, which updates the backing field
            // by ref.
            add
            {
                Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _ReferenceGainOptionChanged, value);
            }
            remove
            {
                Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _ReferenceGainOptionChanged, value);
            }
        }

        /// <summary>
        /// Fires the underlying event.
        /// </summary>
        private void FireReferenceGainOptionChanged()
        {
            // The null check covers the state before any subscriber was added. Subscribers receive
            // this director and EventArgs.Empty.
            if (_ReferenceGainOptionChanged != null)
            {
                _ReferenceGainOptionChanged.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion

        #endregion

        #region Switch Mediators

        /// <summary>
        /// Provides mediation for all sides switches for the Reference Test Panel
        /// </summary>
        internal class ReferenceUserGainTestSideSwitchMediator : SideSwitchMediator
        {
            /// <summary>
            /// Same SideTestModeManager instance the director updates, so the mediation check sees
            /// current test modes.
            /// </summary>
            private SideTestModeManager _SideTestModeManager;
            private ReferenceUserGainTestMediationManager _MediationManager;

            public ReferenceUserGainTestSideSwitchMediator(SideTestModeManager sideTestModeManager)
            {
                _SideTestModeManager = sideTestModeManager;
 
                _MediationManager = new ReferenceUserGainTestMediationManager();
            }

            /// <summary>
            /// This mediator gets selected and used only if this condition is true
            /// </summary>
            public override bool IsMediationManaged
            {
                get
                {
                    // Used only while FullOnGain runs somewhere and the view shows one side.
                    // Memento.GetContext(Side.Right) gives the other side's memory index, so a
                    // memory of 1 or higher on either side picks that index. Mediation is taken
                    // when any clicked side lacks the feature for that index.
                    if (!(_SideTestModeManager.GetTestModeSide(TestMode.FullOnGain).Side == Side.None))
                    {
                        if (Memento._CurrentSide != Side.Binaural)
                        {
                            IFittingContext context = Memento.GetContext(Memento._CurrentSide);
                            IFittingContext otherContext = Memento.GetContext(Side.Right);
                            if ((context.CurrentMemoryIndex >= 1) || ((otherContext != null) && (otherContext.CurrentMemoryIndex >= 1)))
                            {
                                // Example: current side Left on memory 0 and the Right context on
                                // memory 2 gives an expected index of 2. A current side on memory
                                // 1 uses its own index.
                                int expectedMemoryIndex = ((context.CurrentMemoryIndex >= 1) ? context.CurrentMemoryIndex : otherContext.CurrentMemoryIndex);

                                // Any one clicked side lacking the feature for the expected memory
                                // is enough to take over the switch.
                                foreach (Side side in new SideHelper(Memento._ClickedSide).SingleSideIterator)
                                {
                                    ISideFittingContext sideContext = Memento.GetContext(side);
                                    
                                    if (_MediationManager.MediationManagedForThisSide(expectedMemoryIndex, sideContext))
                                    { 
                                        return true;
                                    }
                                }
                            }
                        }
                    }

                    return false;
                }
            }

            /// <summary>
            /// This mediator will replace the value of sidesToProcess in the chain of command.
            /// </summary>
            public override SwitchResult ManageSideSwitch()
            {
                // Forces a binaural view with memory 0 on both sides. The arguments follow the
                // side, right index, left index order used elsewhere in this file.
                return new SwitchResult(Side.Binaural, 0, 0);
            }
        }

        /// <summary>
        /// Provides mediation for all sides switches for the Reference Test Panel
        /// </summary>
        internal class FullOnGainTestSideSwitchMediator : SideSwitchMediator
        {
            private SideTestModeManager _SideTestModeManager;
            public FullOnGainTestSideSwitchMediator(SideTestModeManager sideTestModeManager)
            {
                _SideTestModeManager = sideTestModeManager;
            }

            /// <summary>
            /// This mediator gets selected and used only if this condition is true
            /// </summary>
            public override bool IsMediationManaged
            {
                get
                {
                    // Applies when the view is a single side and ReferenceGain runs on exactly one
                    // side. The switch is then replaced by a binaural switch to memory 0.
                    return ((Memento._CurrentSide != Side.Binaural) && (_SideTestModeManager.GetTestModeSide(TestMode.ReferenceGain).IsSingleSide));
                }
            }

            /// <summary>
            /// This mediator will replace the value of sidesToProcess in the chain of command.
            /// </summary>
            public override SwitchResult ManageSideSwitch()
            {
                return new SwitchResult(Side.Binaural, 0, 0);
            }
        }

        /// <summary>
        /// Provides mediation for all sides switches for the Reference Test Panel
        /// </summary>
        internal class ReferenceUserGainTestMemorySwitchMediator : MemorySwitchMediator
        {
            /// <summary>
            /// Shares the director's SideTestModeManager and uses its own mediation helper for the
            /// per-side feature check.
            /// </summary>
            private SideTestModeManager _SideTestModeManager;
            private ReferenceUserGainTestMediationManager _MediationManager;

            public ReferenceUserGainTestMemorySwitchMediator(SideTestModeManager sideTestModeManager)
            {
                _SideTestModeManager = sideTestModeManager;

                _MediationManager = new ReferenceUserGainTestMediationManager();
            }

            /// <summary>
            /// This mediator gets selected and used only if this condition is true
            /// </summary>
            public override bool IsMediationManaged
            {
                get
                {
                    // Only relevant while every side of the current view is in FullOnGain.
                    if (_SideTestModeManager.GetTestModeSide(TestMode.FullOnGain).IsSideIncluded(Memento._CurrentSide))
                    {
                        foreach (Side side in new SideHelper(Memento._CurrentSide).SingleSideIterator)
                        {
                            ISideFittingContext sideContext = Memento.GetContext(side);
                            // Takes over when any current side cannot use the clicked reference
                            // memory.
                            if (_MediationManager.MediationManagedForThisSide(Memento._ClickedMemoryIndex, sideContext))
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }
            }

            /// <summary>
            /// This mediator will replace the values of clickedMemoryIndex and antisymmetricMemoryIndex in the chain of command.
            /// </summary>
            public override SwitchResult ManageMemorySwitch()
            {
                // The first side that can use the clicked memory gets it, while the other side
                // keeps its current index. If no side can, the clicked index goes to both sides of
                // the clicked memory side.
                foreach (Side side in new SideHelper(Memento._CurrentSide).SingleSideIterator)
                {
                    ISideFittingContext sideContext = Memento.GetContext(side);
                    if (_MediationManager.MediationManagedForThisSide(Memento._ClickedMemoryIndex, sideContext) == false)
                    {
                        // Since we are not going to flip memory 1, keep the other memory index the same
                        return (side == Side.Right) ? new SwitchResult(side, Memento._ClickedMemoryIndex, Memento._LeftContext.CurrentMemoryIndex) :
                                                      new SwitchResult(side, Memento._RightContext.CurrentMemoryIndex, Memento._ClickedMemoryIndex);
                        
                    }
                }
                
                return new SwitchResult(Memento._ClickedMemorySide, Memento._ClickedMemoryIndex, Memento._ClickedMemoryIndex);
            }
        }

        /// <summary>
        /// ReferenceUserGainTestMediationManager
        /// </summary>
        internal class ReferenceUserGainTestMediationManager
        {
            /// <summary>
            /// Says whether a side cannot serve the clicked reference memory. With 4 memories,
            /// index 1 needs directional and any other index needs a coil. With 2, index 0 needs
            /// directional and others a coil. With 1, index 0 needs a coil. Other counts never
            /// mediate, and a null context always does.
            /// </summary>
            public bool MediationManagedForThisSide(int clickedMemoryIndex, ISideFittingContext context)
            {
                if (context != null)
                {
                    if (context.MemoryCount == 4)
                    {
                        if (clickedMemoryIndex == 1)
                        {
                            if (context.ContextSupportsFeature(CircuitFeatures.Directional) == false)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if ((context.ContextSupportsFeature(CircuitFeatures.Autocoil) == false) &&
                                (context.ContextSupportsFeature(CircuitFeatures.Telecoil) == false))
                            {
                                return true;
                            }
                        }
                    }
                    else if (context.MemoryCount == 2)
                    {
                        if (clickedMemoryIndex == 0)
                        {
                            if (context.ContextSupportsFeature(CircuitFeatures.Directional) == false)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if ((context.ContextSupportsFeature(CircuitFeatures.Autocoil) == false) &&
                                (context.ContextSupportsFeature(CircuitFeatures.Telecoil) == false))
                            {
                                return true;
                            }
                        }
                    }
                    else if (context.MemoryCount == 1)
                    {
                        if (clickedMemoryIndex == 0)
                        {
                            if ((context.ContextSupportsFeature(CircuitFeatures.Autocoil) == false) &&
                                (context.ContextSupportsFeature(CircuitFeatures.Telecoil) == false))
                            {
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    // Without a context there is nothing to check, so mediation is taken.
                    return true;
                }
                
                return false;
            }
        }
        
        /// <summary>
        /// TestModeForcesMonauralSwitchMediator
        /// </summary>
        public class TestModeForcesMonauralSwitchMediator : MemorySwitchMediator
        {
            /// <summary>
            /// Shared with the director, so both test modes read here reflect the latest
            /// EnterTestMode and ExitTestMode.
            /// </summary>
            private SideTestModeManager _SideTestModeManager;

            public TestModeForcesMonauralSwitchMediator(SideTestModeManager sideTestModeManager)
            {
                _SideTestModeManager = sideTestModeManager;
            }
            
            /// <summary>
            /// IsMediationManaged
            /// </summary>
            public override bool IsMediationManaged
            {
                get
                {
                    // The union of sides in ReferenceGain and FullOnGain forces a monaural memory
                    // switch when the view is Binaural and the union is exactly one side.
                    SideHelper forceMonauralSideHelper = _SideTestModeManager.GetTestModeSide(TestMode.ReferenceGain);

                    if (_SideTestModeManager.GetTestModeSide(TestMode.FullOnGain).Side != Side.None)
                    {
                        forceMonauralSideHelper.Add(_SideTestModeManager.GetTestModeSide(TestMode.FullOnGain).Side);
                    }

                    return ((Memento._CurrentSide == Side.Binaural) && (forceMonauralSideHelper.IsSingleSide));
                }
            }

            /// <summary>
            /// ManageMemorySwitch
            /// </summary>
            /// <returns></returns>
            public override SwitchResult ManageMemorySwitch()
            {
                // -1 remains for both indices only when no single side is chosen below.
                int rightMemoryIndex = -1;
                int leftMemoryIndex = -1;
                Side currentSide = Side.Binaural;

                // A single clicked side wins. Otherwise the side opposite the one under test is
                // used, e.g. ReferenceGain on Left makes Right take the clicked memory.
                if (Memento._ClickedMemorySide.IsSingleSide())
                {
                    currentSide = Memento._ClickedMemorySide;
                }
                else
                {
                    SideHelper forceMonauralSideHelper = _SideTestModeManager.GetTestModeSide(TestMode.ReferenceGain);
                    if (_SideTestModeManager.GetTestModeSide(TestMode.FullOnGain).Side != Side.None)
                    {
                        forceMonauralSideHelper.Add(_SideTestModeManager.GetTestModeSide(TestMode.FullOnGain).Side);
                    }

                    if (forceMonauralSideHelper.IsSingleSide)
                    {
                        currentSide = forceMonauralSideHelper.Side.OtherSide();
                    }
                }

                // The chosen side takes the clicked index and the other side keeps its current
                // memory.
                switch (currentSide)
                {
                    case Side.Right:
                        rightMemoryIndex = Memento._ClickedMemoryIndex;
                        leftMemoryIndex = Memento._LeftContext.CurrentMemoryIndex;
                        break;

                    case Side.Left:
                        leftMemoryIndex = Memento._ClickedMemoryIndex;
                        rightMemoryIndex = Memento._RightContext.CurrentMemoryIndex;
                        break;

                    // Binaural or None keeps both indices at -1.
                    default:
                        // Do not change indices
                        break;
                }

                // Argument order is side, right index, left index, matching the side mediators
                // above.
                return new SwitchResult(currentSide, rightMemoryIndex, leftMemoryIndex);

            }
        }
        #endregion
    }
}
