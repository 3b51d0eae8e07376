/*
 * Manages per-side hearing-aid test modes such as FOG and FOG Plus while a binaural fitting view
 * is active. On activation it subscribes to the session's PreSave event, takes an undo
 * serialization of each supported instrument and records each side's mute state. On deactivation
 * it restores those mute states, tells the user which sides are being returned, and restores the
 * serialized instruments. EnterTestMode and ExitTestMode keep SideTestModeManager, the instruments
 * and the set of sides muted on entry in step. UpdateForTestModeChange reports FOG modes to the
 * view through the memory-button callback.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TestModeViewModel : BinauralFittingViewModel
    {    
        /// <summary>
        /// Mute states captured in SetActive and written back in SetInactive.
        /// </summary>
        bool _rightSideMuteActive;
        bool _leftSideMuteActive;
        /// <summary>
        /// True between SaveInstrumentStates and RestoreInstrumentStates; SetInactive restores the
        /// instruments only while it is set.
        /// </summary>
        bool _instrumentStatesSerialized;

        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; private set; }

        /// <summary>
        /// Sides that were muted when a test mode was entered; they are unmuted for the test and
        /// muted again on exit.
        /// </summary>
        private Zenrovio.Hia.Audiology.SideHelper _mutedOnEnterTestModeSideHelper = new SideHelper();
        /// <summary>
        /// Sides already marked as having seen the entry message. The set is never cleared, so each
        /// side gets the message at most once for the life of this view model.
        /// </summary>
        private Zenrovio.Hia.Audiology.SideHelper _fogMessageAlreadyBeenDisplayedSide = new SideHelper();

        /// <summary>
        /// Undo serialization per side, taken on activation; ExitTestMode and
        /// RestoreInstrumentStates deserialize it to put an instrument back.
        /// </summary>
        private Dictionary<Side, byte[]> _initialSideSerialization = new Dictionary<Side, byte[]>();

        private SideTestModeManager _SideTestModeManager = new SideTestModeManager();
        
        [ImportingConstructor]
        public TestModeViewModel(IFittingViewModelContext context) : base(context)
        {
        }
        
	    protected override void SetActive()
        {
            AppController.Instance.SessionController.PreSave += SessionController_PreSave;

            // Snapshots are taken first, so every later test-mode exit can return the instrument
            // to them.
            SaveInstrumentStates(SupportedSide);

            if (_RightFI != null)
                _rightSideMuteActive = _RightFI.MuteSideManager.MuteActive;

            if (_LeftFI != null)
                _leftSideMuteActive = _LeftFI.MuteSideManager.MuteActive;

            base.SetActive();
        }

        protected override void SetInactive()
        {
            AppController.Instance.SessionController.PreSave -= SessionController_PreSave;

            if (_RightFI != null)
                _RightFI.MuteSideManager.SetMuteState(_rightSideMuteActive);

            if (_LeftFI != null)
                _LeftFI.MuteSideManager.SetMuteState(_leftSideMuteActive);

            // The message must run before RestoreInstrumentStates, which exits all test modes.
            // After that, GetAnyTestModeSide would find none and nothing would be shown.
            GiveReturnToUserSettingsMessage();
            
            if (_instrumentStatesSerialized)
                RestoreInstrumentStates(SupportedSide);

            base.SetInactive();
        }

        public SideTestModeManager SideTestModeManager
        {
            get { return _SideTestModeManager; }
        }

        
        //Set from TestModeView class
        public Action<Side, bool, bool> SetOverrideEnabledStateOfAllMemoryButtons
        {
            get;
            set;
        }
        
        public void EnterTestMode(Side side, TestMode testMode)
        {
            //Done here to check if we are already in the given mode.
            SideHelper currentTestModeSideHelper = SideTestModeManager.GetTestModeSide(testMode);
            // This is an exact match only: if Right is already in the mode and Binaural is
            // requested, the call continues and only Left is entered further down.
            if (side == currentTestModeSideHelper.Side)
                return;

            if (testMode != TestMode.Off)    //not display msg when FOG Off selected
            {
                // The side is marked for any mode other than Off, but a message is shown only for
                // FOG and FOG Plus, so a side first put into another mode gets no FOG message
                // later.
                if ((_fogMessageAlreadyBeenDisplayedSide.IsSideIncluded(side) == false))
                {
                    if (testMode == TestMode.FOG)
                        DisplayFOGMessage(InspireStringKeys.TestMode_FOGMessage);
                    else if (testMode == TestMode.FOGPlus)
                        DisplayFOGMessage(InspireStringKeys.TestMode_FOGPlusMessage);

                    _fogMessageAlreadyBeenDisplayedSide.Add(side);
                }
            }

            //Check if either of the instruments has a different setting, exit that setting first, then enter the new mode.
            SideHelper enterSide = new SideHelper(side);

            //Get the sides that may be in test mode already and are not on the current active side, these need to be returned to user
            //   this can happen if the user was in a mode in the notebook and the programmer was disconnected and reconnected.
            SideHelper sidesToExitFirst = new SideHelper(SideTestModeManager.GetAnyTestModeSide().GetIntersection(CurrentSide));
            // Sides that are in some test mode on the view's current sides, minus those already in
            // the requested mode, are exited first. Their view update is deferred to the single
            // call after entry.
            sidesToExitFirst.Remove(currentTestModeSideHelper.Side);

            foreach (Side s in sidesToExitFirst.SingleSideIterator)
            {
                ExitTestMode(s, this.SideTestModeManager.GetTestMode(s).GetValueOrDefault(), false);
            }

            // Only sides that are not yet in the requested mode are entered.
            enterSide.Remove(currentTestModeSideHelper.Side);

            //Finally, enter the new requested test mode
            foreach (Side s in enterSide.SingleSideIterator)
            {
                GetAudiologyInstrument(s).EnterTestMode(testMode);

                // Unmuting happens after the mode is entered, and the side is recorded so
                // ExitTestMode can mute it again.
                MuteSideManager srMute = GetInstrument(s).MuteSideManager;

                //Mute side put on mute does not change back to unmute when leaving mute, must store state so can restore when leaving test mode.
                if (srMute.InstrumentMuted)
                {
                    _mutedOnEnterTestModeSideHelper.Add(s);
                    srMute.SetMuteState(false);
                }
                else
                {
                    _mutedOnEnterTestModeSideHelper.Remove(s);
                }

                this.SideTestModeManager.Add(s, testMode);
            }

            //This works even if a specific side is muted, in that case we want individual sides in their modes, but have the muted side's TestModeSide be Nothing.
            currentTestModeSideHelper.Add(enterSide.Side);

            // Memory buttons are refreshed for the exited sides first, then for all sides now in
            // the requested mode.
            UpdateForTestModeChange(sidesToExitFirst);
            UpdateForTestModeChange(currentTestModeSideHelper);
            CheckMemoryIndex(testMode);
        }

        internal void ExitTestMode(Side side, TestMode testMode, bool updateForTestModeChange = true)
        {
            // Only the part of side that is actually in testMode is exited; for example, side
            // Binaural with only Right in testMode exits Right alone.
            SideHelper exitSide = new SideHelper(SideTestModeManager.GetTestModeSide(testMode).GetIntersection(side));
            if (exitSide.Side != Side.None)
            {
                // All exits and restores happen inside one binaural event transaction.
                using (AppController.Instance.SessionController.FittingController.Model.FittingDataManager.CreateBinauralEventTransaction(string.Empty))
                {
                    foreach (Side s in exitSide.SingleSideIterator)
                    {
                        // The side is removed from the manager before the instrument is called, so
                        // the manager no longer reports it even if the instrument calls fail.
                        SideTestModeManager.Remove(s);

                        IAudiologyInstrument inst = GetAudiologyInstrument(s);

                        if (inst != null)
                            inst.ExitTestMode();
                        
                        // The instrument goes back to the snapshot taken in SaveInstrumentStates,
                        // discarding changes made during the test.
                        inst.DeserializeIntoForUndo(_initialSideSerialization[s]);

                        if (_mutedOnEnterTestModeSideHelper.IsSideIncluded(s))
                        {
                            //Mute side put on mute does not change back to unmute when leaving mute mode.  Side was muted on entering test mode, restore mute.
                            GetInstrument(s).MuteSideManager.SetMuteState(true);

                            _mutedOnEnterTestModeSideHelper.Remove(s);
                        }
                    }
                }
            }

            // EnterTestMode passes false and refreshes all affected sides itself afterwards.
            if (updateForTestModeChange)
                UpdateForTestModeChange(new SideHelper(side));
        }

        /// <summary>
        /// Only sides that are part of the view's current side are reported. FOG and FOG Plus send
        /// (side, false, true) to the callback the view sets; any other mode, or no mode, sends
        /// (side, true, false).
        /// </summary>
        private void UpdateForTestModeChange(SideHelper updateSideHelper)
        {
            foreach (Side s in updateSideHelper.SingleSideIterator)
            {
                if ((new SideHelper(this.CurrentSide).IsSideIncluded(s)))
                {
                    bool allBtnEnable = true;

                    TestMode? testModeSide = SideTestModeManager.GetTestMode(s);

                    if (testModeSide != null)
                    {
                        if ((testModeSide == TestMode.FOG) || (testModeSide == TestMode.FOGPlus))
                            allBtnEnable = false;
                    }

                    if (SetOverrideEnabledStateOfAllMemoryButtons != null)
                        SetOverrideEnabledStateOfAllMemoryButtons(s, allBtnEnable, !allBtnEnable);
                }
            }
        }

        public void ReturnToUserSettings(Side side)
        {
            // Walks every TestMode value, so a side is returned whichever mode it is in, each time
            // through ExitTestMode with a view update.
            foreach (TestMode tm in Enum.GetValues(typeof(TestMode)))
            {
               Side returnSide = SideTestModeManager.GetTestModeSide(tm).GetIntersection(side);
                if (returnSide != Side.None)
                    ExitTestMode(returnSide, tm);
            }
        }

        private void DisplayFOGMessage(InspireStringEnums.InspireStringKeys stringKey)
        {
            SimpleCustomWpfMessageBox.Show(UITranslator.GetString(stringKey), UITranslator.GetString(InspireStringEnums.InspireStringKeys.TestMode_MessageBox), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
        }

        public void CheckMemoryIndex(TestMode testMode)
        {
            // FOG and FOG Plus move the current memory to index 0 through the provider's
            // mediation; the call is skipped when the index is already 0.
            if (testMode == TestMode.FOG || testMode == TestMode.FOGPlus)
            {
                if (this.CurrentMemoryIndexProvider.CurrentMemoryIndex != 0)
                    CurrentMemoryIndexProvider.SetCurrentMemoryIndexWithMediation(0);
            }
        }

        private void GiveReturnToUserSettingsMessage()
        {
            SideHelper testModeSide = SideTestModeManager.GetAnyTestModeSide();

            if (testModeSide.Side != Side.None)
            {
                string userSettings = string.Empty;
                InspireStringEnums.InspireStringKeys returnMessageKey = InspireStringEnums.InspireStringKeys.TestMode_ReturnToUserSettingsSessionEnd;
                // When both sides are in a test mode, the plural message is used with both side
                // names joined by a slash. A single side fills the singular message with its own
                // name.
                switch (testModeSide.Side)
                {
                    case Side.Binaural:
                        userSettings = string.Format(CultureInfo.CurrentCulture, "{0}/{1}", UITranslator.GetString(InspireStringEnums.InspireStringKeys.Side_Right), UITranslator.GetObject(InspireStringEnums.InspireStringKeys.Side_Left));
                        returnMessageKey = InspireStringEnums.InspireStringKeys.TestMode_ReturnToUserSettingsPluralSessionEnd;
                        break;
                    case Side.Right:
                        userSettings = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Side_Right);
                        break;
                    case Side.Left:
                        userSettings = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Side_Left);
                        break;
                }

                SimpleCustomWpfMessageBox.Show(string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(returnMessageKey), userSettings), string.Empty, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.None);
            }
        }

        /// <summary>
        /// Subscribed only while active. It shows the message first, while the modes still exist,
        /// then returns both sides to user settings.
        /// </summary>
        void SessionController_PreSave(object sender, EventArgs e)
        {
            GiveReturnToUserSettingsMessage();
            ReturnToUserSettings(Side.Binaural);
        }

        private void SaveInstrumentStates(Side supportedSide)
        {
            foreach (Side s in new SideHelper(supportedSide).SingleSideIterator)
            {
                // A side that already has a snapshot keeps it; only missing sides are serialized.
                if (!_initialSideSerialization.ContainsKey(s))
                {
                    Byte[] seFirstRet = GetAudiologyInstrument(s).SerializeForUndo();                    
                    _initialSideSerialization[s] = seFirstRet;
                }
            }

            _instrumentStatesSerialized = true;
        }

        private void RestoreInstrumentStates(Side supportedSide)
        {
            // Snapshots are deserialized in one transaction. ReturnToUserSettings then exits any
            // remaining modes before the dictionary is cleared and the flag is reset.
            using (AppController.Instance.SessionController.FittingController.Model.FittingDataManager.CreateBinauralEventTransaction(string.Empty))
            {
                foreach (Side s in new SideHelper(supportedSide).SingleSideIterator)
                {
                    if (_initialSideSerialization.ContainsKey(s))
                    {
                        GetAudiologyInstrument(s).DeserializeIntoForUndo(_initialSideSerialization[s]);
                    }
                }
            }

            ReturnToUserSettings(supportedSide);
            _initialSideSerialization.Clear();
            _instrumentStatesSerialized = false;
        }
    }
}
