/*
 * Defines the Turing alert-tone adjustments: the ANCS beep tone level, frequency and enable; a
 * noise control tone level; a tinnitus level control switch; and a remote control mode variant.
 * The ANCS level and enable adjustments treat alert channels 3, 4 and 5 in pattern identification
 * memory as one setting. On sync they read channel 3 from firmware, copy that value to the others,
 * then map it to the nearest taper position. A trusted sync moves the position without writing
 * parameters. An untrusted sync goes through the normal set path, so the parameters are rewritten
 * from the taper.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments
{
    public class HIATuringANCSBeepToneLevel : HIABeepTonesLevelAdjustmentBase
    {
        /// <summary>
        /// Alert channels that act as one setting; the first entry is the one read from firmware
        /// during sync, and the rest are made to match it.
        /// </summary>
        private readonly int[] _alertChannelIndicesSubset = { 3, 4, 5 };

        public HIATuringANCSBeepToneLevel()
        {
            this.m_name = "ANCSBeepToneLevel";
            this.m_indicatorFrequencyAdjustmentName = "ANCSBeepToneFrequency";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.ANCSBeepToneLevelAcoustic;
            m_memoryTypeID = MemoryTypeID.PatternIdentificationMemory;
        }

        /// <summary>
        /// Brings the position into line with firmware, with channel 3 as the source. When the
        /// position is unchanged but the adjustment's Value differs from the firmware value, an
        /// untrusted sync reapplies the same position so the parameters are rewritten from the
        /// taper.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)this.ParentInstrument;

            double positionValueObserved = this.Value;
            double value = instrument.GetParamValue(MemoryTypeID.PatternIdentificationMemory, m_acousticLevelFirmwareParameter, _alertChannelIndicesSubset[0]);

            // Starts at 1 because index 0 is the channel just read; channels 4 and 5 get its
            // value.
            for (int i = 1; i < _alertChannelIndicesSubset.Length; i++)
            {
                instrument.SetParamValue(MemoryTypeID.PatternIdentificationMemory, m_acousticLevelFirmwareParameter, _alertChannelIndicesSubset[i], value);
            }

            int oldPosition = this.Position;
            int newPosition = this.Taper.FindNearestPositionForValue(value);

            if (oldPosition == newPosition)
            {
                // Trusted syncs accept the firmware value even when it differs from the position's
                // value; only untrusted ones force a rewrite.
                if (!trusted && positionValueObserved != value)
                {
                    // The flag lets ChangeThingsThatAffectMyself skip its enabled-state check
                    // while syncing, so a disabled position read from firmware is not refused. The
                    // finally block clears it even if the set throws.
                    m_syncingAdjustment = true;
                    try
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                    }
                    finally
                    {
                        m_syncingAdjustment = false;
                    }
                }
            }
            else
            {
                if (trusted)
                {
                    // Moves the position without writing parameters, so the performance string has
                    // to be recomputed here by hand.
                    this.SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    m_syncingAdjustment = true;

                    try
                    {
                        this.SetPositionInternally(newPosition);
                    }
                    finally
                    {
                        m_syncingAdjustment = false;
                    }
                }
            }
        }

        /// <summary>
        /// Refuses a move to a position the taper marks disabled by putting NewPosition back to
        /// OldPosition, unless a sync is in progress. Otherwise it writes the level parameters
        /// first and then updates the tone indices, the cue level and any additional parameters.
        /// The performance string comes last, because e.NewPosition may have been lowered by then.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (!m_syncingAdjustment && !this.Taper.EnabledStates[e.NewPosition])
            {
                e.NewPosition = e.OldPosition;
                return;
            }

            this.SetParametersBasedOnPosition(e);

            //Because the cap switch VC is tone-able and tone-able adjustments can take on several different values.
            CommonAdjustmentFunctions.SetCapSwitchVCToneIndex(this.ParentHIAInstrument);
            //Because the digital VC2G is tone-able 
            CommonAdjustmentFunctions.SetDigitalVC2GToneIndex(this.ParentHIAInstrument);
            AdditionalPositionChangeLogic();
            SetCueIndicatorLevel();
            this.ChangeThingsThatAffectMyself_AdditionalParameters(e);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Writes the level to each alert channel in turn. Each call receives the position returned
        /// by the previous one, so e.NewPosition ends as the position the last channel actually
        /// achieved.
        /// </summary>
        protected virtual void SetParametersBasedOnPosition(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            m_couldNotAchieveMax = false;
            int newPosition = e.NewPosition;
            foreach (int channel in _alertChannelIndicesSubset)
            {
                ProductType productType = this.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType;
                int maxEnabledPosition = this.MaxEnabledPosition;
                // Runs only when moving down to a position no more than one above the highest
                // enabled position. For example, with old 12, new 10 and max 9, 10 - 9 = 1, so the
                // max position is written first. The condition uses the local newPosition, so it
                // gives the same answer for all three channels.
                if (e.OldPosition > newPosition && (newPosition - maxEnabledPosition) <= 1)
                {
                    int setPosition = SetInstrumentIndicatorLevel(channel, maxEnabledPosition, this.Taper, m_acousticLevelFirmwareParameter, m_acousticSpeechLevelFirmwareParameter, productType);
                    // Overwritten on each pass, so after the loop it holds the result for channel
                    // 5.
                    m_couldNotAchieveMax = setPosition > maxEnabledPosition;
                }
                e.NewPosition = SetInstrumentIndicatorLevel(channel, e.NewPosition, this.Taper, m_acousticLevelFirmwareParameter, m_acousticSpeechLevelFirmwareParameter, productType);
            }
        }
    }

    /// <summary>
    /// Frequency companion to the ANCS level. It has no selectable frequencies, and every taper
    /// position is marked as not a voice position.
    /// </summary>
    public class HIATuringANCSBeepToneFrequency : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        public HIATuringANCSBeepToneFrequency()
        {
            this.m_name = "ANCSBeepToneFrequency";
            this.m_indicatorLevelAdjustmentName = "ANCSBeepToneLevel";
            this.m_frequencyFirmwareParameter = ParamIdentifier.ANCSBeepToneFrequency_Index;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.ANCSBeepToneLevelAcoustic;
            m_speechIndexParameter = ParamIdentifier.ANCSBeepToneSpeechLevel_Index;

            this.m_asToneParameter = ParamIdentifier.AS_Tone_Index;
            m_adjustmentSupportsFrequencies = false;
            m_positionsForVoice = new System.Collections.Generic.List<bool>(); //This will be filled out later in "this.OnParentSet"
            m_memoryTypeID = MemoryTypeID.PatternIdentificationMemory;
        }

        /// <summary>
        /// Loads this adjustment's taper and builds its performance strings from the single warble
        /// tone label, starting with the first string. The adjustment is enabled only when the
        /// taper has more than one position.
        /// </summary>
        protected override void OnParentSet()
        {
            this.m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            m_performanceStringList = ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, new string[] { AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Warble_Tone) }, Taper);
            m_performanceString = (string)this.m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            this.SetEnabled(Taper.Count > 1);

            // Cleared first so the list stays one entry per taper position even if the parent is
            // set again.
            m_positionsForVoice.Clear();
            for(int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false); 
            }
        }

        /// <summary>
        /// Builds a new three-element array on each call, so a caller that changes it does not
        /// affect later calls.
        /// </summary>
        public virtual int[] GetWarbleToneFrequencies()
        {
            int[] warbleToneFrequencies = new int[] { 500, 800, 1000 };
            return warbleToneFrequencies;
        }
    }

    /// <summary>
    /// Tells us if the ANCS Alert Tone is enabled
    /// </summary>
    public class HIATuringANCSBeepToneEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        /// <summary>
        /// Same three alert channels as the level adjustment. Each channel also drives
        /// PriorityPromotionAS_Enable at the next index up.
        /// </summary>
        int[] AlertChannelIndicesSubset = { 3, 4, 5 };

        public HIATuringANCSBeepToneEnabled()
        {
            this.m_name = "ANCSBeepToneEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.ANCSBeepTone_Enable;
            this.m_frequencyAdjustmentName = "ANCSBeepToneFrequency";
            this.m_levelAdjustmentName = "ANCSBeepToneLevel";
            m_memoryTypeID = MemoryTypeID.PatternIdentificationMemory;
        }

        protected override void OnParentSet()
        {
            this.m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// Works like the level sync, with two differences. The copy also writes
        /// PriorityPromotionAS_Enable, and no syncing flag is set around the internal sets.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = this.ParentInstrument as HIAInstrument;

            double positionValueObserved = this.Value;
            double value = instrument.GetParamValue(MemoryTypeID.PatternIdentificationMemory, m_enabledFirmwareParameter, AlertChannelIndicesSubset[0]);

            for (int i = 1; i < AlertChannelIndicesSubset.Length; i++)
            {
                instrument.SetParamValue(MemoryTypeID.PatternIdentificationMemory, m_enabledFirmwareParameter, AlertChannelIndicesSubset[i], value, false);
                // For channels 4 and 5 this writes the enable value to priority promotion indices
                // 5 and 6.
                instrument.SetParamValue(MemoryTypeID.PatternIdentificationMemory, ParamIdentifier.PriorityPromotionAS_Enable, AlertChannelIndicesSubset[i] + 1, value, false);
            }

            int oldPosition = this.Position;
            int newPosition = this.Taper.FindNearestPositionForValue(value);

            if (oldPosition == newPosition)
            {
                if (!trusted && positionValueObserved != value)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else
            {
                if (trusted)
                {
                    this.SetPositionInternallyWithoutParameterChanges(newPosition);

                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    this.SetPositionInternally(newPosition);
                }
            }
        }

        /// <summary>
        /// Writes the taper value for the new position to all three alert channels, then the
        /// additional parameters. The cue indicator speech level is updated only when the position
        /// actually changed.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = this.ParentInstrument as HIAInstrument;
            foreach(int alertChannelIndex in AlertChannelIndicesSubset)
            { 
                instrument.SetParamValue(MemoryTypeID.PatternIdentificationMemory, m_enabledFirmwareParameter, alertChannelIndex, Taper[e.NewPosition], false);
            }

            ChangeThingsThatAffectMyself_AdditionalParameters(e);

            if (e.NewPosition != e.OldPosition)
            {
                CommonAdjustmentFunctions.SetCueIndicatorSpeechLevel(this.ParentInstrument);
            }

            this.CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Writes to priority promotion indices 4, 5 and 6. The value written is the position index
        /// itself, not Taper[e.NewPosition].
        /// </summary>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself_AdditionalParameters(e);

            HIAInstrument instrument = this.ParentInstrument as HIAInstrument;
            foreach (int alertChannelIndex in AlertChannelIndicesSubset)
            { 
                instrument.SetParamValue(MemoryTypeID.PatternIdentificationMemory, ParamIdentifier.PriorityPromotionAS_Enable, alertChannelIndex + 1, e.NewPosition, false);
            }
        }
    }

    /// <summary>
    /// Sets both the tone and speech acoustic level parameters. No memory type is assigned here, so
    /// it keeps whatever the base class uses.
    /// </summary>
    public class HIATuringNoiseControlBeepToneLevel : HIABeepTonesLevelAdjustmentBase
    {
        public HIATuringNoiseControlBeepToneLevel()
        {
            this.m_name = "NoiseControlBeepToneLevel";
            this.m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.NoiseControlIndicatorToneLevel;
            this.m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.NoiseControlIndicatorSpeechLevel;
            this.m_speechLevelFirmwareParameter = ParamIdentifier.SpeechLevel_Index;
            this.m_indicatorFrequencyAdjustmentName = "NoiseControlBeepToneFrequency";
        }
    }

    /// <summary>
    /// Tinnitus level control for Turing. The mute toggle and the ability to be enabled are both
    /// reported as always available.
    /// </summary>
    public class HIATuringTruLinkEnabled : HIATruLinkEnabled //Tinnitus Level Control
    {
        public override bool IsTinnitusLevelControlEnabled
        {
            get
            {
                // It's only considered "on" if it's on in any memory.
                var fittingMda = ((HIAInstrument)ParentInstrument).FittingMDA as IFittingMdaV6;
                // If FittingMDA does not implement IFittingMdaV6, the as-cast yields null and the
                // control reads as off.
                return fittingMda != null && fittingMda.IsTinnitusEnabledInAnyMemory;
            }
        }
        public override bool IsMuteToggleEnabled
        {
            get
            {
                return true;
            }
        }
        public override bool CouldTinnitusLevelControlBeEnabled
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Remote Control Mode
    /// </summary>
    public class TuringRemoteControlSpecialFeatureAdjustment : TeslaRemoteControlSpecialFeatureAdjustment
    {
        /// <summary>
        /// Appended to the base names, so the taper and performance string lookups find
        /// Turing-specific entries.
        /// </summary>
        private const string TuringRemoteControlSuffix = "Turing";

        public TuringRemoteControlSpecialFeatureAdjustment()
        {
            this.ParamIdentifier = ParamIdentifier.Remote_Control_Mode;
            this.ParameterIndex = 4;
        }

        protected override string AdjustmentNameForPerformanceString
        {
            get
            {
                return base.AdjustmentNameForPerformanceString + TuringRemoteControlSuffix;
            }
        }

        protected override string AdjustmentNameForTaper
        {
            get
            {
                return base.AdjustmentNameForTaper + TuringRemoteControlSuffix;
            }
        }
    }
}
