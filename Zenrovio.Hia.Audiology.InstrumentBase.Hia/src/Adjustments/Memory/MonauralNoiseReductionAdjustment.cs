/*
 * Maps the adjustment's position onto five monaural noise reduction parameters in one firmware
 * memory, using tapers that are looked up by name. It also keeps a separate NR mode parameter on
 * or off. OnParentSet resolves the instrument, the firmware memory and the tapers, and everything
 * else relies on it having run. Any position change writes the five parameters. External position
 * changes also recompute the NR mode. OnSyncPositionWithParameters works the other way and derives
 * the position from the firmware's max-attenuation value. The enabled state follows the memory
 * environment and E2E phone streaming. Environment-change tracking is switched on by
 * ProcessMemoriesSynchronized and off by DesynchronizeMemories.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    /// <summary>
    /// Monoaural Noise Reduction
    /// </summary>
    public class MonauralNoiseReductionAdjustment : HIAMemoryAdjustmentBase, IMonauralNoiseReductionAdjustment
    {
        /// <summary>
        /// Tracks whether the environment-change handler is attached. This stops it from being
        /// subscribed twice or removed when it was never added.
        /// </summary>
        private bool _memoryChangeEventHandlerInitialized = false;

        /// <summary>
        /// _hiaInstrument and _memoryTypeID are only set in OnParentSet; until then they are null
        /// and Undefined.
        /// </summary>
        protected HIAInstrument _hiaInstrument;
        /// <summary>
        /// These tapers are indexed with the same position as m_taper in
        /// ChangeThingsThatAffectMyself, so each needs an entry for every position.
        /// </summary>
        protected Taper _AHL_SlopeAboveTk;
        protected Taper _GainTaylorSlope;
        protected IndexedValueTaper _SNROffsetdB;
        protected IndexedValueTaper _GainRuleMaxAttendB;
        protected MemoryTypeID _memoryTypeID = MemoryTypeID.Undefined;

        /// <summary>
        /// Identifies the parameter that holds the NR mode, which is read during sync and written
        /// by SetNR_Mode; subclasses can override it.
        /// </summary>
        protected virtual ParamIdentifier _nrMode
        {
            get { return ParamIdentifier.DynamicProcessing__NoiseReduction; }
        }

        /// <summary>
        /// Only the name and the texts are set here; anything that depends on the instrument waits
        /// for OnParentSet.
        /// </summary>
        public MonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            m_name = "MonauralNoiseReduction";
            string defaultToolTipText = AudiologyTranslator.GetString(AudiologyStringKeys.MonauralNoiseReductionAdjustment_DefaultToolTipText);

            m_undoText = defaultToolTipText;
            m_ToolTipTextBase = defaultToolTipText;
            m_undoTextType = UndoTextType.GenericMemory;
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.NonBinaural; }
        }

        public virtual bool BinauralSyncModeActive => false;

        /// <summary>
        /// m_taper holds the MaxAttnAboveTk values. Tooltips are loaded afterwards because
        /// LoadGainAdaptationToolTips reads m_taper[1].
        /// </summary>
        public virtual void RefreshTapersAndToolTips()
        {
            m_taper = _hiaInstrument.TaperLookup.GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk");
            _AHL_SlopeAboveTk = _hiaInstrument.TaperLookup.GetAdjustmentTaper("MNR_AHL_SlopeAboveTk");
            _GainTaylorSlope = _hiaInstrument.TaperLookup.GetAdjustmentTaper("MNR_GainTaylorSlope");
            _SNROffsetdB = _hiaInstrument.TaperLookup.GetAdjustmentIndexedValueTaper("MNR_SNROffsetdB");
            _GainRuleMaxAttendB = _hiaInstrument.TaperLookup.GetAdjustmentIndexedValueTaper("MNR_GainRuleMaxAttendB");

            LoadGainAdaptationToolTips();
        }

        /// <summary>
        /// Refreshes the enabled state for the target environment before applying the best-fit
        /// position from GetBestFitPosition.
        /// </summary>
        public void SetToBestFitSetting(PediatricGroup pediatricGroup)
        {
            SetEnabledStateForMemoryEnvironment(m_parentMemory.TargetMemoryEnvironment);
            var bestFitPosition = GetBestFitPosition(pediatricGroup, m_parentMemory.TargetMemoryEnvironment);
            Position = bestFitPosition;
        }

        /// <summary>
        /// Forces position 0 and returns true when the environment is not allowed or E2E phone
        /// streaming is on; otherwise it leaves the position alone and returns false.
        /// </summary>
        public virtual bool TurnOffBasedOnMemoryEnvironment(MemoryEnvironment memoryEnvironment, bool isTargetMatchInProgress)
        {
            bool adjustmentTurnOff = false;

            //special case - accmode needs to have NoiseReduction off
            if (!IsAnAllowedMemoryEnvironment(memoryEnvironment) || IsE2EPhoneStreamingOn())
            {
                Position = 0;
                adjustmentTurnOff = true;
            }

            return adjustmentTurnOff;
        }

        /// <summary>
        /// Streaming counts as on for the Bilateral, BinauralLeft and BinauralRight modes. If the
        /// memory has no E2EPhoneStreamingMode adjustment, the result is false.
        /// </summary>
        protected bool IsE2EPhoneStreamingOn()
        {
            IMemoryAdjustment e2eAdj = m_parentMemory.Adjustments[AdjustmentNames.E2EPhoneStreamingMode];
            if (e2eAdj != null)
            {
                var e2ePos = (E2EPhoneStreamingMode) ((IPositionAdjustment) e2eAdj).Position;

                return e2ePos == E2EPhoneStreamingMode.Bilateral 
                    || e2ePos == E2EPhoneStreamingMode.BinauralLeft 
                    || e2ePos == E2EPhoneStreamingMode.BinauralRight;
            }

            return false;
        }

        /// <summary>
        /// Only the Standalone and StandaloneTelecoil environments are also disabled by active E2E
        /// streaming. The performance strings are refreshed before SetEnabled, so a disabled
        /// adjustment already shows the not-available text at position 0.
        /// </summary>
        public virtual bool SetEnabledStateForMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            // BNR was replaced with mNR on standalone environment (mkt 5779)
            bool isEnabled = IsAnAllowedMemoryEnvironment(memoryEnvironment);

            if (memoryEnvironment == MemoryEnvironment.Standalone || memoryEnvironment == MemoryEnvironment.StandaloneTelecoil)
            {
                if (IsE2EPhoneStreamingOn())
                    isEnabled = false;
            }

            RefreshPerformanceStringList(isEnabled);

            SetEnabled(isEnabled);
            return isEnabled;
        }

        /// <summary>
        /// Coil or loop, music, streaming, tinnitus stimulus and noise anxiety environments are
        /// excluded; every other environment is allowed.
        /// </summary>
        public virtual bool IsAnAllowedMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            if (memoryEnvironment.IsCoilOrLoopEnvironment() ||
                memoryEnvironment.IsMusicMECOEnvironment() ||
                memoryEnvironment.IsReceiveStreamFromAcousticEnvironment() ||
                memoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment() ||
                memoryEnvironment == MemoryEnvironment.TinnitusStimulusOn ||
                memoryEnvironment == MemoryEnvironment.NoiseAnxietyOn)
            {
                return false;
            }

            return true;
        }

        public void SyncNoiseReductionModeWithExternalChanges()
        {
            SetNR_Mode();
        }

        /// <summary>
        /// Attaches the environment-change handler once, and only when a parent memory exists.
        /// </summary>
        public void ProcessMemoriesSynchronized()
        {
            if (ParentMemory != null && !_memoryChangeEventHandlerInitialized)
            {
                ParentMemory.MemoryEnvironmentChanged += ParentMemoryMemoryEnvironmentChanged;
                _memoryChangeEventHandlerInitialized = true;
            }
        }

        public void DesynchronizeMemories()
        {
            if (ParentMemory != null && _memoryChangeEventHandlerInitialized)
            {
                ParentMemory.MemoryEnvironmentChanged -= ParentMemoryMemoryEnvironmentChanged;
                _memoryChangeEventHandlerInitialized = false;
            }
        }

        /// <summary>
        /// The order matters: RefreshTapersAndToolTips uses _hiaInstrument, and later parameter
        /// writes use _memoryTypeID.
        /// </summary>
        protected override void OnParentSet()
        {
            _hiaInstrument = (HIAInstrument)m_parentInstrument;
            _memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(m_parentMemory.MemoryIndex);
            RefreshTapersAndToolTips();
        }

        /// <summary>
        /// External changes also recompute the NR mode, because this position feeds into it.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Internal changes only rewrite this adjustment's own parameters and leave the NR mode as
        /// it is.
        /// </summary>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Derives the position from the firmware. With trusted data and an NR mode of 0, the
        /// position is 0. Otherwise it is the taper position nearest the stored MaxAttnAboveTk. For
        /// example, if the stored value is near m_taper[2], the position becomes 2.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double oldValue = Value;
            int oldPosition = Position;
            int position = 0;
            double maxAttenuationAboveTk = _hiaInstrument.GetParamValue(_memoryTypeID, ParamIdentifier.MonauralNoiseReduction__MonauralNoiseReduction_AHL_MaxAttnAboveTk);
            var noiseReductionSetting = (int)_hiaInstrument.GetParamValue(_memoryTypeID, _nrMode, 0);
            // The enabled state is refreshed before the position is derived.
            SetEnabledStateForMemoryEnvironment(m_parentMemory.TargetMemoryEnvironment);

            if (trusted && noiseReductionSetting == 0)
            {
                position = 0;
            }
            else
            {
                position = Taper.FindNearestPositionForValue(maxAttenuationAboveTk);
            }

            if (oldPosition == position)
            {
                // Value Changed only
                if (!trusted && oldValue != maxAttenuationAboveTk)
                {
                    // If the position is unchanged but untrusted firmware holds a different value,
                    // the parameters are rewritten from the tapers for that same position.
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, position, position));
                }
            }
            else
            {
                // With trusted data the new position is adopted without writing any parameters;
                // untrusted data goes through SetPositionInternally.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(position);
                }
                else
                {
                    SetPositionInternally(position);
                }
            }
        }

        #region IRefreshEnabledState implementation 

        public void RefreshEnabledState()
        {
            SetEnabledStateForMemoryEnvironment(m_parentMemory.TargetMemoryEnvironment);
        }

        #endregion IRefreshEnabledState implementation

        /// <summary>
        /// Writes three scalar and two indexed parameters taken from the tapers at the new
        /// position. It then updates the performance string and the common environment flags for
        /// this memory.
        /// </summary>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            int position = e.NewPosition;
            _hiaInstrument.SetParamValue(_memoryTypeID, ParamIdentifier.MonauralNoiseReduction__MonauralNoiseReduction_AHL_MaxAttnAboveTk, m_taper[position]);
            _hiaInstrument.SetParamValue(_memoryTypeID, ParamIdentifier.MonauralNoiseReduction__MonauralNoiseReduction_AHL_SlopeAboveTk, _AHL_SlopeAboveTk[position]);
            _hiaInstrument.SetParamValue(_memoryTypeID, ParamIdentifier.MonauralNoiseReduction__MonauralNoiseReductionTK_GainTaylorSlope, _GainTaylorSlope[position]);
            _hiaInstrument.SetIndexedParamValue(_memoryTypeID, ParamIdentifier.MonauralNoiseReduction__MonauralNoiseReductionTK_SNROffsetDb, _SNROffsetdB[position]);
            _hiaInstrument.SetIndexedParamValue(_memoryTypeID, ParamIdentifier.MonauralNoiseReduction__MonauralNoiseReductionTK_GainRuleMaxAttenDb, _GainRuleMaxAttendB[position]);

            CalculateAndSetPerformanceString(position);
            // In ISP 1.5, we need to handle the implementation of MonoauralNoiseReduction - if the memory environment/target gain adaptation matches
            // any threateneing environment.  For this, we set the common environment flags:
            CommonAdjustmentFunctions.SetCommonEnvironmentFlags(_hiaInstrument, ParentMemory.MemoryIndex);
        }

        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            SetNR_Mode();
        }

        /// <summary>
        /// Builds the performance string list on first use and then picks the entry for the given
        /// position.
        /// </summary>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = _hiaInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Entry 0 is always the off text. A taper with 2 positions yields 2 entries, one with 3 or
        /// 4 positions yields 3, and one with 5 or more yields 5.
        /// </summary>
        protected override void LoadGainAdaptationToolTips()
        {
            // mkt 5782, 5779

            string toolTipTemplate = AudiologyTranslator.GetString(AudiologyStringKeys.MonauralNoiseReductionAdjustment_ToolTipTemplate1)
                + " {0} "
                + AudiologyTranslator.GetString(AudiologyStringKeys.MonauralNoiseReductionAdjustment_ToolTipTemplate2);

            var toolTipValues = new[] { "", "6", "8", "10", "20" };
            // If the taper value at position 1 is -8, the second number set is used; index 0 of
            // either set is never read.
            if (m_taper[1] == -8)
            {
                toolTipValues = new[] { "", "8", "10", "12", "22" };
            }

            var textList = new List<string>
            {
                AudiologyTranslator.GetString(AudiologyStringKeys.MonauralNoiseReductionAdjustment_OffString)
            };

            textList.Add(string.Format(CultureInfo.CurrentCulture, toolTipTemplate, toolTipValues[1]));

            if (Taper.Count >= 3)
            {
                textList.Add(string.Format(CultureInfo.CurrentCulture, toolTipTemplate, toolTipValues[2]));
            }

            if (Taper.Count >= 5)
            {
                textList.Add(string.Format(CultureInfo.CurrentCulture, toolTipTemplate, toolTipValues[3]));
                textList.Add(string.Format(CultureInfo.CurrentCulture, toolTipTemplate, toolTipValues[4]));
            }

            m_ToolTipList = textList.ToArray();
        }

        /// <summary>
        /// Sets the NR mode to 1 when this adjustment or QuietGainReduction has a position above 0,
        /// and to 0 otherwise. The initial value of 2 is always overwritten. The local Value hides
        /// the property of the same name.
        /// </summary>
        protected virtual void SetNR_Mode()
        {
            int on = 1;
            int off = 0;
            int disabled = 2;
            double Value = _hiaInstrument.GetParamValue(_memoryTypeID, _nrMode);
            double noiseReductionValuesEnabled = disabled;

            bool nrOn = Position > 0;
            // If the parent memory or the QuietGainReduction adjustment is missing, the comparison
            // is on null and gives false.
            bool gainReductionOn = m_parentMemory?.Adjustments[AdjustmentNames.QuietGainReduction]?.Position > 0;

            if (nrOn || gainReductionOn)
            {
                noiseReductionValuesEnabled = on;
            }
            else
            {
                noiseReductionValuesEnabled = off;
            }

            // The parameter is only written when it differs from the value already in firmware.
            if (noiseReductionValuesEnabled != Value)
            {
                _hiaInstrument.SetParamValue(_memoryTypeID, _nrMode, noiseReductionValuesEnabled);
            }
        }

        /// <summary>
        /// A disallowed environment or LooseConfigAudiologistMode gives 0. TwelvePlus gives 0,
        /// FiveToTwelve and NewBorn give 1, and any unknown group throws.
        /// </summary>
        private int GetBestFitPosition(PediatricGroup pediatricGroup, MemoryEnvironment memoryEnvironment)
        {
            if (!IsAnAllowedMemoryEnvironment(memoryEnvironment) || memoryEnvironment == MemoryEnvironment.LooseConfigAudiologistMode)
            {
                return 0;
            }

            switch (pediatricGroup)
            {
                case PediatricGroup.TwelvePlus:
                    return 0;

                case PediatricGroup.FiveToTwelve:
                case PediatricGroup.NewBorn:
                    return 1;

                case PediatricGroup.LessThanFive:
                    // LessThanFive gives position 3 when the taper has more than 3 positions,
                    // otherwise its last position. For example, 3 positions give 2 and 5 positions
                    // give 3.
                    return Taper.Count > 3 ? 3 : Taper.Count - 1;

                default:
                    throw new ArgumentOutOfRangeException(nameof(pediatricGroup), string.Format(CultureInfo.InvariantCulture, "Unknown pediatric group: {0}", pediatricGroup));
            }
        }

        /// <summary>
        /// Does nothing while the aid is charging. Otherwise it enables every taper position for an
        /// allowed environment, or only the off position for a disallowed one, and then refreshes
        /// the enabled state.
        /// </summary>
        private void ParentMemoryMemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            var identity = memory.ParentInstrument.IdentityMDA as AudiologyIdentityMdaV1;
            if (identity?.AidState == AidStateEnum.Charging)
                return;


            if (IsAnAllowedMemoryEnvironment(newEnvironment))
                Taper.EnabledStates = Enumerable.Repeat(true, Taper.Count).ToArray();
            else
                DisableTapersExceptOff();

            SetEnabledStateForMemoryEnvironment(newEnvironment);
        }

        /// <summary>
        /// Position 0 is off, so it stays selectable while every other position is disabled.
        /// </summary>
        protected void DisableTapersExceptOff()
        {
            var enabledStatesArray = Enumerable.Repeat(false, Taper.Count).ToArray();
            enabledStatesArray[0] = true;
            Taper.EnabledStates = enabledStatesArray;
        }

        /// <summary>
        /// Rebuilds the list on every call. In a disallowed environment it replaces entry 0 with
        /// the not-available text and then shows the entry for the current m_position.
        /// </summary>
        protected void RefreshPerformanceStringList(bool isAllowed)
        {
            string[] performanceList = _hiaInstrument.TaperLookup.FillPerformanceStringList(Name, Taper)
                .ToArray();

            if (!isAllowed)
                performanceList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.DiagnosticADevelopmentAdjustmentNotAvailable);

            m_performanceStringList = performanceList;
            m_performanceListFilled = true;

            SetPerformanceString(m_performanceStringList[m_position]);
        }
    }
}
