/*
 * Maps a memory's feedback cancellation position onto two firmware parameters, WhoopEnable and
 * SnrDetectorEnable. Off writes 0/0, On writes 1/1 and Auto writes 1/0, and
 * GetPositionFromParameters reads the same pairs back. RefreshTaperEnabledStates decides whether
 * Auto is selectable, using global parameters, the DirectAudioInput and Directionality adjustments
 * and instrument features, and stores a FeedbackCancellationState on the memory. Syncing and
 * post-initialization both run that refresh before choosing a position. Changes and syncs are
 * passed on to the instrument's WhoopManagementEnabled adjustment. External changes also refresh
 * the sensitivity adjustment and reset mid-frequency management.
 */
using System.Collections.Generic;
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAFeedbackCancellationAdjustment : HIAMemoryAdjustmentBase, ICrosBiCrosAdjustment
    {
        #region Constructors
        public HIAFeedbackCancellationAdjustment()
        {
            m_name = "FeedbackCancellation";
            m_undoTextType = UndoTextType.PositionAndOptionalValue;
        }
        #endregion

        #region IAdjustment Members

        /// <summary>
        /// Get the AdjustmentType for this object.
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Discrete; }
        }
        #endregion

        #region Base member override methods for member Variables

        /// <summary>
        /// Called when the Adjustment's Parent has been set.
        /// </summary>
        protected override void OnParentSet()
        {
            // The undo and tooltip texts are built here rather than in the constructor because
            // they need the parent instrument's translated FBC synonym. Both are formatted with
            // the invariant culture.
            m_undoText = string.Format(CultureInfo.InvariantCulture, AudiologyTranslator.GetString(AudiologyStringKeys.FBCAdjustmentUndo), ParentMemory.ParentInstrument.GetTranslatedSynonym(Synonyms.FBC));
            m_ToolTipTextBase = string.Format(CultureInfo.InvariantCulture, AudiologyTranslator.GetString(AudiologyStringKeys.FBCAdjustment_ToolTip), ParentMemory.ParentInstrument.GetTranslatedSynonym(Synonyms.FBC));
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public void RefreshTaperEnabledStates()
        {
            EngineeringInstrument inst = (EngineeringInstrument)ParentMemory.ParentInstrument;
            HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            bool hasSnrDetect;
            // SNR detection counts only on firmware definitions at or above v12_01_06_00. Older
            // firmware never reads the global parameter and treats detection as absent.
            if (inst.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.v12_01_06_00) >= 0)
            {
                hasSnrDetect = 1.0 == hiaInstrument.GetParamValue(MemoryTypeID.Gar, ParamIdentifier.GlobalSnrDetectorEnable);
            }
            else
            {
                hasSnrDetect = false;
            }
            HIADirectAudioInputAdjustment dai = ParentMemory.Adjustments["DirectAudioInput"] as HIADirectAudioInputAdjustment;
            bool dai_enabled = false;
            if (dai != null)
            {
                // dai_enabled is true exactly when DirectAudioInput is at position 0. It stays
                // false when the memory has no such adjustment.
                dai_enabled = (dai.Position == 0);
            }
            bool whoopEnabled = 1.0 == hiaInstrument.GetParamValue(MemoryTypeID.Gar, ParamIdentifier.GlobalWhoopEnable);
            IFittingMdaV1 fMda = (IFittingMdaV1)ParentMemory.ParentInstrument.FittingMDA;
            bool whoopAfiLockPresent = false;

            if (fMda != null)
            {
                // Without a fitting MDA, no AFI lock is assumed. The lock later decides whether
                // the global whoop parameter may be switched on.
                whoopAfiLockPresent = fMda.AFIStateIsValid;
            }
            bool enableAuto = false;
            FeedbackCancellationState fbcState;
            // If any of these three features is supported, Auto needs DAI not at 0, global whoop
            // on, and a fixed directionality mode (or no Directionality adjustment). Otherwise the
            // third condition is that IntelicancelNotAvailableIfDfsEnabled is not supported.
            if (hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FBC3State) ||
                hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.NoWhoopMode) ||
                hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FBLDirectionalityManagement))
            {

                bool directionalityNotFixed = false;
                HIADirectionalityAdjustment directionality = ParentMemory.Adjustments["Directionality"] as HIADirectionalityAdjustment;
                if (directionality != null)
                {
                    directionalityNotFixed = !((DirectionalityMode)directionality.Position).IsFixed();
                }
                enableAuto = (!dai_enabled && whoopEnabled && !directionalityNotFixed);
            }
            else
            {
                bool intelicancelNotAvailable = ParentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IntelicancelNotAvailableIfDfsEnabled);
                enableAuto = (!dai_enabled && whoopEnabled && !intelicancelNotAvailable);
            }
            // The memory state is Whoop when global whoop is on. Otherwise it is Detect when SNR
            // detection is present, else Off.
            if (whoopEnabled)
            {
                fbcState = FeedbackCancellationState.Whoop;
            }
            else
            {
                fbcState = (hasSnrDetect ? FeedbackCancellationState.Detect : FeedbackCancellationState.Off);
            }

            // A two-position taper always has both positions enabled. A three-position taper gets
            // its third position from enableAuto. Tapers of any other length keep their states.
            switch (Taper.EnabledStates.Length)
            {
                case 2:
                    {
                        Taper.EnabledStates = new bool[] { true, true };
                        break;
                    }
                case 3:
                    {
                        Taper.EnabledStates = new bool[] { true, true, enableAuto };
                        break;
                    }
            }

            // The current position is read from the memory's parameters, not from Position, so a
            // stale Auto stored in firmware is also caught.
            Feedback curPos = GetPositionFromParameters(hiaInstrument);
            // Auto is not allowed, yet the memory is in Auto, SNR detection exists and no AFI lock
            // is held. In that case global whoop is switched on and the lock is marked valid. Auto
            // is then re-allowed only if DAI is not at 0 and the firmware accepted the value 1.0.
            if (!enableAuto && hasSnrDetect && !whoopAfiLockPresent && curPos == Feedback.Auto)
            {
                double valueSet = hiaInstrument.SetParamValue(MemoryTypeID.Gar, ParamIdentifier.GlobalWhoopEnable, 0, 1.0, false);
                fbcState = FeedbackCancellationState.Whoop;
                if (fMda != null)
                {
                    fMda.AFIStateIsValid = true;
                }
                enableAuto = (!dai_enabled && (1.0 == valueSet));
                Taper.EnabledStates = new bool[] { true, true, enableAuto };
            }
            else if (!enableAuto && curPos == Feedback.Auto)
            {
                // Otherwise a memory stuck in Auto that Auto can no longer serve drops to On. The
                // sensitivity adjustment is then told to refresh its own states.
                SetPositionInternally((int)Feedback.On);
                HIAFBCSensitivityAdjustment fbcSensitivityAdjustment = ParentMemory.Adjustments["FeedbackCancellationSensitivity"] as HIAFBCSensitivityAdjustment;
                if (fbcSensitivityAdjustment != null)
                {
                    fbcSensitivityAdjustment.RefreshTaperEnabledStates();
                }
            }
            ((HIAMemory)ParentMemory).SetFeedbackCancellationState(fbcState);
        }

        /// <summary>
        /// This sets the third position's enabled state directly, without the checks in
        /// RefreshTaperEnabledStates. Two-position tapers and other lengths are left alone.
        /// </summary>
        public void StaticTaperEnable(bool Enable)
        {
            int posCount = Taper.EnabledStates.Length;
            switch (posCount)
            {
                case 2:
                    break;
                case 3:
                    {
                        Taper.EnabledStates = new bool[] { true, true, Enable };
                        break;
                    }
            }

        }


        /// <summary>
        /// Any pair not listed, such as WhoopEnable 0 with SnrDetectorEnable 1, falls through and
        /// returns Off. Only index 0 of each parameter is read.
        /// </summary>
        private Feedback GetPositionFromParameters(HIAInstrument hiaInstrument)
        {
            Feedback newPosition = Feedback.Off;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            if ((hiaInstrument.GetParamValue(memory, ParamIdentifier.WhoopEnable, 0) == 0.0) &&
                (hiaInstrument.GetParamValue(memory, ParamIdentifier.SnrDetectorEnable, 0) == 0.0))
            {
                newPosition = Feedback.Off;
            }
            else if ((hiaInstrument.GetParamValue(memory, ParamIdentifier.WhoopEnable, 0) == 1.0) &&
                     (hiaInstrument.GetParamValue(memory, ParamIdentifier.SnrDetectorEnable, 0) == 1.0))
            {
                newPosition = Feedback.On;
            }
            else if ((hiaInstrument.GetParamValue(memory, ParamIdentifier.WhoopEnable, 0) == 1.0) &&
                     (hiaInstrument.GetParamValue(memory, ParamIdentifier.SnrDetectorEnable, 0) == 0.0))
            {
                newPosition = Feedback.Auto;
            }
            return newPosition;
        }

        public void PerformPostFBCInitializationActions()
        {
            // The refresh comes first so the Auto enabled state checked below is current.
            RefreshTaperEnabledStates();
            MemoryEnvironment selectedMemoryEnv = ParentMemory.MemoryEnvironment;
            // Tinnitus, ReServiceRelax and non-acoustic environments without a microphone keep
            // whatever position they have.
            if (selectedMemoryEnv != MemoryEnvironment.Tinnitus &&
                !selectedMemoryEnv.IsNonAcousticEnvironmentWithNoMic() &&
                selectedMemoryEnv != MemoryEnvironment.ReServiceRelax)
            {
                bool isMusicSavedMemory = ParentMemory.IsMusicMECOMemory();
                // A music environment whose memory is not saved as music, with the Whoop state,
                // goes to Auto when Auto is enabled and to On otherwise. Its sensitivity is not
                // touched.
                if (!isMusicSavedMemory && ParentMemory.IsMusicMemoryEnvironment(selectedMemoryEnv) &&
                    (ParentMemory.FeedbackCancellationState == FeedbackCancellationState.Whoop))
                {
                    // first check if FBC auto is enabled.
                    if (!Taper.EnabledStates[(int)Feedback.Auto])
                    {
                        Position = (int)Feedback.On;
                    }
                    else
                    {
                        Position = (int)Feedback.Auto;
                    }
                }
                else if ((ParentMemory.FeedbackCancellationState == FeedbackCancellationState.Detect) ||
                    (ParentMemory.FeedbackCancellationState == FeedbackCancellationState.Whoop))
                {
                    // Here Detect or Whoop puts the position at On and sets sensitivity for the
                    // environment. An Off state changes nothing.
                    Position = (int)Feedback.On;
                    CommonAdjustmentFunctions.SetFeedbackCancellationSensitivityAdjustment(ParentMemory, ParentMemory.MemoryEnvironment);
                }
            }
        }

        /// <summary>
        /// Called when the adjustment is told to synchronize itself with the parameters it is supposed to control.
        /// </summary>
        /// <param name="trusted">If <c>true</c> then the adjustment should set it's position in a trusted manner (i.e. a <see cref="MemoryEnvironmentTrustedPositionChangeEventHandler"/>).<br/>
        /// If <c>false</c> then the adjustment should set it's position in an untrusted manner (i.e. a <see cref="MemoryEnvironmentPositionChangeEventHandler"/>).</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            // The position and value are captured before the refresh because
            // RefreshTaperEnabledStates can itself move the position from Auto to On.
            int existingPosition = Position;
            double existingParamValue = Value;

            RefreshTaperEnabledStates();
            int newPosition = (int)GetPositionFromParameters(hiaInstrument);
            // Auto read from firmware is downgraded to On only in AmbOnly or Omni mic modes, and
            // only when Auto is disabled. Other mic modes keep Auto.
            if (ParentMemory.MicMode == MicMode.AmbOnly || ParentMemory.MicMode == MicMode.Omni)
            {
                if (newPosition == (int)Feedback.Auto)
                {
                    if (!Taper.EnabledStates[(int)Feedback.Auto])
                    {
                        newPosition = (int)Feedback.On;
                    }
                }
            }

            // since we look for the nearest position of the values, we might "find" another position
            // therefore, did I go looking and get a different value for myself?
            double parameterValue = Taper[newPosition];
            // In Tucoh mic mode the adjustment is disabled whatever position is found.
            if (ParentMemory.MicMode == MicMode.Tucoh)
            {
                SetEnabledInternal(false);
            }

            // If the position is unchanged but the stored value differs, an untrusted sync reruns
            // OnSetPositionInternally to rewrite the parameters. A trusted sync with a different
            // position updates only this object, because the firmware already holds that position.
            // An untrusted sync goes through SetPositionInternally.
            if (existingPosition == newPosition)
            {
                if (!trusted)
                {
                    if (existingParamValue != parameterValue)
                    {
                        // fire and event telling the world you need to be
                        // adjusted at the clinician's next convenience
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(existingPosition, newPosition, newPosition));
                    }
                }
            }
            else
            {
                // if it's trusted, then calling SetPositionInternally will cause
                // the parameter to be written and in actuality the parameter is
                // where we started for is - so we want to set the value in this object
                // without changing the parameter.
                // if it's not trusted, then call SetPositionInternally and that will set
                // the fact that the position is different than we expetected.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }
            // The whoop management adjustment is notified after every sync, using the final
            // m_position.
            ChangeThingsThatAffectOtherAdjustments_FromSynch(new AdjustmentPositionChangeAttemptedEventArgs(m_position, m_position, m_position));
        }

        protected override void SetEnabled(bool isEnabled)
        {
            // Any request to enable is turned into a disable unless the mic mode is AmbOnly or
            // Omni.
            if (ParentMemory.MicMode != MicMode.AmbOnly && ParentMemory.MicMode != MicMode.Omni)
            {
                isEnabled = false;
            }
            base.SetEnabled(isEnabled);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // This call runs first because it may change e.NewPosition to Off or back to the old
            // position, and the other adjustments should see the final value.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        #endregion
        #region Private Members

        /// <summary>
        /// Change things that affect myself.
        /// </summary>
        /// <param name="e">The e.</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // Mic Mute and Loopback overrride
            // Always turn off FBC when the memory env is the target memory env and the MicMode is not
            // omni/ambient.
            if (ParentMemory.MemoryEnvironment == ParentMemory.TargetMemoryEnvironment &&
                ParentMemory.MicMode != MicMode.Omni && ParentMemory.MicMode != MicMode.AmbOnly)
            {
                // In the target environment with a non-Omni, non-AmbOnly mic mode, any requested
                // position becomes Off. The change is written into e, so callers see Off too.
                e.NewPosition = (int)Feedback.Off;
            }

            // process my changes
            if (e.NewPosition == (int)Feedback.Off)
            {
                hiaInstrument.SetParamValue(memory, ParamIdentifier.WhoopEnable, 0.0);
                hiaInstrument.SetParamValue(memory, ParamIdentifier.SnrDetectorEnable, 0.0);
            }
            else if (e.NewPosition == (int)Feedback.On)
            {
                hiaInstrument.SetParamValue(memory, ParamIdentifier.WhoopEnable, 1.0);
                hiaInstrument.SetParamValue(memory, ParamIdentifier.SnrDetectorEnable, 1.0);
            }
            else if (e.NewPosition == (int)Feedback.Auto)
            {
                // A disabled Auto refuses the change. The old position is restored, and neither
                // parameter nor the performance string is written.
                if (!Taper.EnabledStates[(int)Feedback.Auto])
                {
                    e.NewPosition = e.OldPosition;
                    return;
                }
                hiaInstrument.SetParamValue(memory, ParamIdentifier.WhoopEnable, 1.0);
                hiaInstrument.SetParamValue(memory, ParamIdentifier.SnrDetectorEnable, 0.0);
            }
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Change things that affect other adjustments.
        /// </summary>
        /// <param name="e">The e.</param>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The instrument-level whoop management adjustment receives the old position so it can
            // react to the change.
            IInstrumentAdjustment WhoopManagementEnabled = ParentMemory.ParentInstrument.Adjustments["WhoopManagementEnabled"];
            if (WhoopManagementEnabled != null)
            {
                ((HIAWhoopManagementEnabled)WhoopManagementEnabled).ActionsPostFeedbackCancellarAdjustmentChange(e.OldPosition);
            }

            // refresh taper enabled states
            IMemoryAdjustment feedbackCancellationSensitivity = ParentMemory.Adjustments["FeedbackCancellationSensitivity"];
            // The sensitivity adjustment's selectable positions are refreshed after every external
            // change, not only when turning off.
            if (feedbackCancellationSensitivity != null)
            {
                ((HIAFBCSensitivityAdjustment)feedbackCancellationSensitivity).RefreshTaperEnabledStates();
            }

            // set FBC MidFrequencyManagement to off if FBC is off
            HIAFBCMidFrequencyManagementAdjustment midFreqAdjustment =
                ParentMemory.Adjustments["FeedbackCancellationMidFrequencyManagement"] as HIAFBCMidFrequencyManagementAdjustment;

            // Only when turning off is mid-frequency management updated. Its enabled state is
            // refreshed for the environment before its position is reset to 0.
            if (midFreqAdjustment != null && e.NewPosition == (int)Feedback.Off)
            {
                midFreqAdjustment.UpdateEnabledState(ParentMemory.MemoryEnvironment);
                midFreqAdjustment.SetPositionInternally(0);
            }
        }

        /// <summary>
        /// Change things that affect other adjustments.
        /// </summary>
        /// <param name="e">The e.</param>
        private void ChangeThingsThatAffectOtherAdjustments_FromSynch(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // After a sync, whoop management gets a separate callback with no position argument.
            IInstrumentAdjustment WhoopManagementEnabled = ParentMemory.ParentInstrument.Adjustments["WhoopManagementEnabled"];
            if (WhoopManagementEnabled != null)
            {
                ((HIAWhoopManagementEnabled)WhoopManagementEnabled).ActionsPostFeedbackCancellarAdjustmentSynch();
            }
        }

        /// <summary>
        /// Calculates AdjustmentPerformanceString and sets the string property to it.
        /// </summary>
        /// <param name="position">The position.</param>
        private void CalculateAndSetPerformanceString(int position)
        {
            // The list is built once from the taper and reused afterwards. The position must be a
            // valid index into it.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// A new two-element array is returned on every call: hearing aid only and
        /// AdjSupportCompSupport.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                return new CrosBiCrosDeviceType[]
                {
                        CrosBiCrosDeviceType.HearingAidOnly,
                        CrosBiCrosDeviceType.AdjSupportCompSupport
                };
            }
        }
        #endregion Private Members    
    }


}
