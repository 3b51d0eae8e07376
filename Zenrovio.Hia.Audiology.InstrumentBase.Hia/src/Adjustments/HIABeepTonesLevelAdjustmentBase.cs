using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Indicator level adjustment whose taper positions map to dB levels written to the firmware
    /// level parameters. With dynamic tapers the enabled positions are narrowed to the wearer's
    /// hearing levels and the device's speech limits.
    /// </summary>
    public class HIABeepTonesLevelAdjustmentBase : HIAInstrumentAdjustmentBase, IIndicatorLevel
    {
        /// <summary>
        /// Indicates whether the firmware supports the SSI command
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here."),
        SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1648:InheritDocMustBeUsedWithInheritingClass", Justification = "Reviewed.  Changing to inheritdoc would cause issues.")]
        protected bool m_supportsSSICommand;

        /// <summary>
        /// Set only while a sync is writing the value read back from the device, so the
        /// enabled-position check in ChangeThingsThatAffectMyself is skipped and a disabled
        /// position can still be written.
        /// </summary>
        protected bool m_syncingAdjustment;

        /// <summary>
        /// ParamIdentifier parameter for indicator level
        /// -1 indicates no parameter
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here during conversion to StyleCop 4.7.49."), SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1648:InheritDocMustBeUsedWithInheritingClass", Justification = "Reviewed.  Changing to inheritdoc would cause issues.")]
        protected ParamIdentifierAcoustic m_acousticLevelFirmwareParameter = (ParamIdentifierAcoustic)(-1);

        /// <summary>
        /// ParamIdentifierAcoustic parameter for indicator speech level - this is to respond to pitch_speech switch 
        /// -1 indicates no parameter
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here during conversion to StyleCop 4.7.49."), SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1648:InheritDocMustBeUsedWithInheritingClass", Justification = "Reviewed.  Changing to inheritdoc would cause issues.")]
        protected ParamIdentifierAcoustic m_acousticSpeechLevelFirmwareParameter = (ParamIdentifierAcoustic)(-1);

        /// <summary>
        /// ParamIdentifier parameter for indicator speech level - this is to respond to pitch_speech switch
        /// -1 indicates no parameter
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here."), SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1648:InheritDocMustBeUsedWithInheritingClass", Justification = "Reviewed.  Changing to inheritdoc would cause issues.")]
        protected ParamIdentifier m_speechLevelFirmwareParameter = (ParamIdentifier)(-1);

        /// <summary>
        /// Memory block that holds the indicator level
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here."), SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1648:InheritDocMustBeUsedWithInheritingClass", Justification = "Reviewed.  Changing to inheritdoc would cause issues.")]
        protected MemoryTypeID m_memoryTypeID;

        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here."), SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1648:InheritDocMustBeUsedWithInheritingClass", Justification = "Reviewed.  Changing to inheritdoc would cause issues.")]
        protected string m_indicatorFrequencyAdjustmentName = "";

        /// <summary>
        /// Cached IsMin and IsMax results, used only by the dynamic-taper paths. IsMinChanged and
        /// IsMaxChanged are raised only when these flip.
        /// </summary>
        private bool m_isMin;
        private bool m_isMax;

        /// <summary>
        /// Indicates whether two memory blocks need to be written or one 
        /// (Normal vs 720 Boost protocol setting)
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here."), SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1648:InheritDocMustBeUsedWithInheritingClass", Justification = "Reviewed.  Changing to inheritdoc would cause issues.")]
        protected MemoryTypeID m_mirrorMemoryTypeID = (MemoryTypeID)(-1);

        /// <summary>
        /// Indicates that the maximum level of the indicator cannot be achieved for the given taper position
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here."), SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1648:InheritDocMustBeUsedWithInheritingClass", Justification = "Reviewed.  Changing to inheritdoc would cause issues.")]
        protected bool m_couldNotAchieveMax;
        /// <summary>
        /// Bounds recorded by UpdateTaperEnabledStates and compared against m_position for beep and
        /// warble presentations.
        /// </summary>
        private int m_maxEnabledTaperPosition;
        private int m_minEnabledTaperPosition;

        /// <summary>
        /// controls if cue indicator level will be updated or not during firmware reload
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here."), SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1648:InheritDocMustBeUsedWithInheritingClass", Justification = "Reviewed.  Changing to inheritdoc would cause issues.")]
        protected bool m_suppressCueLevelUpdate;

        /// <summary>
        /// Constructor.
        /// Derived classes can change m_undoText and m_undoTextType to useful strings in their constructors.
        /// </summary>
        public HIABeepTonesLevelAdjustmentBase()
            : base()
        {
            // Undo text is useful if the adjustment is changed within the default treatment such as during initialization.
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AUDIOLOGY_INSTRUMENT_ADJUSTMENT_COUNT_V1);
            m_undoTextType = UndoTextType.Adjustment;
            // Level writes always target this block first, then the mirror block if one is set.
            m_memoryTypeID = MemoryTypeID.UserAdjusment0; // this is the normal memory, can be overridden to be normal or boost
        }
        #region IIndicatorLevel implementation

        /// <summary>
        /// Setting 2 selects channels 0, 1 and 2, because Enumerable.Range takes a count of value +
        /// 1.
        /// </summary>
        protected int MaxChannelIndexToUse
        {
            set { _channelIndexesToUse = Enumerable.Range(0, value + 1); }
        }

        protected virtual IEnumerable<int> ChannelIndexesToUse
        {
            get { return _channelIndexesToUse; }
        }

        /// <summary>
        /// Yields the primary block, then the mirror only when it is not the -1 marker, so one or
        /// two blocks get the same write.
        /// </summary>
        protected IEnumerable<MemoryTypeID> MemoryBlocksToWrite
        {
            get
            {
                yield return m_memoryTypeID;
                if (m_mirrorMemoryTypeID != (MemoryTypeID)(-1))
                {
                    yield return m_mirrorMemoryTypeID;
                }
            }
        }

        /// <summary>
        /// Defaults to channel 0 only.
        /// </summary>
        private IEnumerable<int> _channelIndexesToUse = Enumerable.Range(0, 1);

        public ParamIdentifierAcoustic AcousticLevelFirmwareParameter
        {
            get { return m_acousticLevelFirmwareParameter; }
        }

        public ParamIdentifierAcoustic AcousticSpeechLevelFirmwareParameter
        {
            get { return m_acousticSpeechLevelFirmwareParameter; }
        }
        #endregion

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Normal; }
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            double idealValue = Value;
            // Only the first channel is read back, so the sync assumes every channel holds the
            // same level.
            double actualValue = instrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, ChannelIndexesToUse.First());
            int oldPosition = Position;
            // The device value is snapped to the nearest taper position, so a value between steps
            // becomes the closer position.
            int newPosition = Taper.FindNearestPositionForValue(actualValue);

            // Need to get the actual value like the EFittingInstrument0 had.
            // If _trusted is true then we can just directly set the position without writing the value out.
            if (oldPosition != newPosition)
            {
                // A trusted read updates only the position and display text and writes nothing
                // back to the device.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    // An untrusted read rewrites the level at the snapped position. The flag lets
                    // that position through even if it is disabled, and finally clears it even
                    // when the write throws.
                    try
                    {
                        m_syncingAdjustment = true;
                        SetPositionInternally(newPosition);
                    }
                    finally
                    {
                        m_syncingAdjustment = false;
                    }
                }
            }
            else if (!trusted && idealValue != actualValue)
            {
                try
                {
                    m_syncingAdjustment = true;
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
                finally
                {
                    m_syncingAdjustment = false;
                }
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// The position is left unset here because the external adjustment that made the change
        /// owns it.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);

            // Don't set the new position since we're supposed to have gotten it from whatever external adjustment called us.

            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected override void OnParentSet()
        {
            string tapername = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType.ToString();
            var definition = ParentInstrument.Definition.AudiologyInstrumentConfig;
            //The Inspire 2.0 tapes
            if (areDynamicTapersSupported())
            {
                tapername = "Dynamic";
            }
            else
            {
                if ((Style)definition.StyleID == Style.MicroBTE)
                {
                    tapername = Style.MicroBTE.ToString();
                }
                //Typical discriminating between mBTE R and L.
                if ((Style)definition.StyleID == Style.Flex20D || (Style)definition.StyleID == Style.Typical)
                {
                    tapername = ProductType.RIC_98.ToString();
                }

                EngineeringInstrument instrument = (EngineeringInstrument)m_parentInstrument;

                // This index is compared as a firmware version. A value of 0 is treated the same
                // as 2.13 or later.
                double firmwareVersionForModifierTone = instrument.GetParamValue(MemoryTypeID.GlobalSetup, ParamIdentifier.CueToneLevelIndex, 0);

                //If we have a Rodan 88, Typical, or mBTE (which have fundamentally different indicator support per their ICD
                //then we need to check if the FW supports beep SSI
                if (instrument.FirmwareData.FirmwareConfig.PlatformID == 12 || instrument.FirmwareData.FirmwareConfig.PlatformID == 5 && definition.ProductFamilyID != 850 && definition.ProductFamilyID != 851)
                {
                    //Special case for 2.0.0+ which did not support SSI cap switch_voice switch_VC indicator
                    if (instrument.FirmwareData.FirmwareConfig.FirmwareID == 1)
                    {
                        m_supportsSSICommand = false;
                    }
                    else if (firmwareVersionForModifierTone >= 2.13 || firmwareVersionForModifierTone == 0)
                    {
                        m_supportsSSICommand = true;
                    }
                }
                //If not RODAN, Typical, or mBTE FW caps to PCD6
                else
                {
                    m_supportsSSICommand = true;
                }
            }

            string name = Name + tapername;

            //normal taper suffix
            if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AudioPlus))
            {
                name = name + "_InputReferred";
            }
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(name);

            // check for which indicator taper we are on, if we are on dynamic, then we need to turn off the LOW levels to limit the indicator level
            // currently dynamic tapers just limits speech/mod/cue levels ROAR-2.4 requirements
            if (tapername == "Dynamic")
            {
                bool foundStartingPosition = false;
                int loopPosition = 0;
                // Works on a copy and assigns it back at the end, so the taper never has a
                // half-updated set of enabled states.
                bool[] enabledLevels = new bool[Taper.EnabledStates.Length];
                Taper.EnabledStates.CopyTo(enabledLevels, 0);

                //Get this info now, we can get the correct driver loss due to output limits
                ProductType productType = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType;

                // For ROAR 2.4 the cue level has additional constraints that need to be taken into account, also the Cue-HI level adjustment
                // requires us to limit the indicator speech level to the absolute max level that cues can go to, which is -3dB.
                double maxIndicatorSpeechLevel = ((HIAInstrument)m_parentInstrument).MaxIndicatorSpeechLevelIn_dB(productType);
                double minIndicatorSpeechLevel = ((HIAInstrument)m_parentInstrument).MinIndicatorSpeechLevelIn_dB(productType);

                //The original solution of dynamic tapers did not impose the same max limit as taper position of zero as it does for others.
                for (loopPosition = 0; loopPosition < Taper.Count; loopPosition++)
                {
                    if (Taper[loopPosition] > maxIndicatorSpeechLevel ||
                        Taper[loopPosition] < minIndicatorSpeechLevel)
                    {
                        enabledLevels[loopPosition] = false;
                    }
                }

                //Now find the first enabled position 
                loopPosition = 0;
                // No bounds check. If every position is disabled this loop runs past the end of
                // the array and throws IndexOutOfRangeException.
                while (!(foundStartingPosition))
                {
                    //Just set the position without our setter has side affects
                    if (enabledLevels[loopPosition])
                    {
                        // Sets the field directly so no device write or events happen while the
                        // parent is being attached.
                        m_position = loopPosition;
                        foundStartingPosition = true;
                    }
                    loopPosition++;
                }
                //Update these enabled levels
                Taper.EnabledStates = enabledLevels;
            }

            CalculateAndSetPerformanceString(m_position);
        }

        /// <summary>
        /// Should not be called if areDynamicTapersSupported returns True
        /// </summary>
        protected override void OnRecalculateIsMin()
        {
            // Without dynamic tapers or AudioPlus the base minimum rule applies. The dynamic minimum only matters
            // with the input-referred taper.
            if (areDynamicTapersSupported() == false || ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AudioPlus) == false)
            {
                base.OnRecalculateIsMin();
                return;
            }

            // If no paired frequency adjustment is found, isMin stays false.
            bool isMin = false;
            IAdjustment indicatorAdjustment = ParentInstrument.Adjustments[GetFrequencyAdjustmentPairedName()];
            if (indicatorAdjustment != null)
            {
                var presentationAdjustment = (IPresentationAdjustment)indicatorAdjustment;
                switch (presentationAdjustment.CurrentPresentationType)
                {
                    case IndicatorPresentationType.Beep:
                    case IndicatorPresentationType.WarbleTone:
                        // Beep and warble compare against the recorded minimum position. Voice
                        // compares the taper dB against the speech floor.
                        isMin = m_position == m_minEnabledTaperPosition;
                        break;
                    case IndicatorPresentationType.Voice:
                    case IndicatorPresentationType.VoiceGlide:
                        double minIndicatorLevelInDB = ((HIAInstrument)ParentInstrument).MinIndicatorSpeechLevelIn_dB(ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode.ConvertToProductType());
                        if (Taper[m_position] <= minIndicatorLevelInDB)
                        {
                            isMin = true;
                        }
                        break;
                    default:
                        // Any new presentation type must be added here, and in OnRecalculateIsMax,
                        // or this throws.
                        throw new AudiologyException("Unhandled indicator frequency adjustment presentation type: " + presentationAdjustment.CurrentPresentationType);
                }
            }
            if (m_isMin != isMin)
            {
                m_isMin = isMin;
                OnIsMinChanged(EventArgs.Empty);
            }
        }

        protected override void OnRecalculateIsMax()
        {
            if (areDynamicTapersSupported() == false)
            {
                base.OnRecalculateIsMax();
                return;
            }

            //Dynamic taper support
            bool isMax = false;
            // A rollback that could not reach the maximum level counts as maximum, whatever the
            // current position is.
            if (m_couldNotAchieveMax)
            {
                isMax = true;
            }
            else
            {
                IAdjustment indicatorAdjustment = ParentInstrument.Adjustments[GetFrequencyAdjustmentPairedName()];
                if (indicatorAdjustment != null)
                {
                    var presentationAdjustment = (IPresentationAdjustment)indicatorAdjustment;
                    switch (presentationAdjustment.CurrentPresentationType)
                    {
                        case IndicatorPresentationType.Beep:
                        case IndicatorPresentationType.WarbleTone:
                            isMax = m_position == m_maxEnabledTaperPosition;
                            break;
                        case IndicatorPresentationType.Voice:
                        case IndicatorPresentationType.VoiceGlide:
                            double maxValueInDBforSpeech = ((HIAInstrument)ParentInstrument).MaxIndicatorSpeechLevelIn_dB(ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode.ConvertToProductType());
                            if (Taper[m_position] >= maxValueInDBforSpeech)
                            {
                                isMax = true;
                            }
                            break;
                        default:
                            throw new AudiologyException("Unhandled indicator frequency adjustment presentation type: " + presentationAdjustment.CurrentPresentationType);
                    }

                }
            }
            if (m_isMax != isMax)
            {
                m_isMax = isMax;
                OnIsMaxChanged(EventArgs.Empty);
            }
        }

        //This getter will return dynamic values when the tapers are dynamic, or it will use the default functions when dynamic tapers are not supported.
        public override bool IsMax
        {
            get
            {
                if (areDynamicTapersSupported())
                {
                    return m_isMax;
                }
                else
                {
                    return base.IsMax;
                }
            }
        }

        //This getter will return dynamic values when the tapers are dynamic, In minfinity models we have an 'off', or -infinity position, we need to compare agains that taper position now
        public override bool IsMin
        {
            get
            {
                // make sure these will only be used when we are using Dynamic tapers
                if (areDynamicTapersSupported() && ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AudioPlus))
                {
                    return m_isMin;
                }
                else
                {
                    return base.IsMin;
                }
            }
        }

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // If we try to set ourselves to an invalid position through OnSetPositionInternally, then set us to our old position and do nothing.
            // This should never happen through OnSetPositionExternall because the other adjustment calling this should check for disabled values itself.
            if (!m_syncingAdjustment && !Taper.EnabledStates[e.NewPosition])
            {
                e.NewPosition = e.OldPosition;
                return;
            }

            m_couldNotAchieveMax = false;
            //Make sure the user positoin has been set correctly for GUI access, this is critical for Noah.
            int lastPosition = e.NewPosition;
            var instrument = (HIAInstrument)ParentInstrument;
            foreach (int channel in ChannelIndexesToUse)
            {
                // The speech parameter is dropped for this write when the memory block does not
                // define it.
                ParamIdentifierAcoustic speechLevelParamAcoustic = m_acousticSpeechLevelFirmwareParameter;
                if (m_speechLevelFirmwareParameter == (ParamIdentifier)(-1) || (instrument.GetParamDefinition(m_memoryTypeID, m_speechLevelFirmwareParameter, 0) == null))
                {
                    speechLevelParamAcoustic = (ParamIdentifierAcoustic)(-1);
                }
                ProductType productType = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType;
                int internalLastPosition = MaxEnabledPosition;
                foreach (MemoryTypeID memoryTypeID in MemoryBlocksToWrite)
                {
                    // When moving down with the new position at most one step above the max
                    // enabled position, the max is written first. If SetIndicatorLevel returns a
                    // higher position than requested, the max could not be reached.
                    if (e.OldPosition > lastPosition && lastPosition - internalLastPosition <= 1)
                    {
                        int newPosition = instrument.SetIndicatorLevel(memoryTypeID, channel, internalLastPosition, Taper, m_acousticLevelFirmwareParameter, speechLevelParamAcoustic, productType);
                        m_couldNotAchieveMax = newPosition > internalLastPosition;
                    }

                    // The firmware call may return a different position than asked. That returned
                    // value becomes the next request and the final position.
                    e.NewPosition = instrument.SetIndicatorLevel(memoryTypeID, channel, e.NewPosition, Taper, m_acousticLevelFirmwareParameter, speechLevelParamAcoustic, productType);
                }
            }

            // GuardBand Integration, check to see if this module is installed, UI might be removed for SSI_CapLimit Module.
            CommonAdjustmentFunctions.SetCapSwitchVCToneIndex(instrument);

            //Set the 2GVC tone to be the same as capswitch VC
            CommonAdjustmentFunctions.SetDigitalVC2GToneIndex(instrument);

            AdditionalPositionChangeLogic(); //dynamic tapers for ROAR-2.6
            // Must run after the cap-switch and 2G settings are written.
            SetCueIndicatorLevel();  //Must be called after the Capswitch/2G settings are set
            ChangeThingsThatAffectMyself_AdditionalParameters(e);

            // Uses the position the device accepted, not the one requested.
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Allows derived classes to change more parameters in ChangeThingsThatAffectMyself
        /// </summary>
        protected virtual void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        protected virtual void CalculateAndSetPerformanceString(int position)
        {
            // For example, a taper value of -10 shows as "-10 dB".
            SetPerformanceString(Taper[position] + " dB");
        }

        protected virtual void AdditionalPositionChangeLogic()
        {
            //derived classes go here
        }

        /// <summary>
        /// Frequency Adjustments need paired indicator adjustments 
        /// </summary>
        public String GetFrequencyAdjustmentPairedName()
        {
            return m_indicatorFrequencyAdjustmentName;
        }

        /// <summary>
        /// Frequency Adjustments need paired indicator adjustments, this
        /// method is used by the definition to set that pair association
        /// </summary>
        internal void SetFrequencyAdjustmentPairedName(string freqAdjustmentName)
        {
            m_indicatorFrequencyAdjustmentName = freqAdjustmentName;
        }

        public virtual void SetCueIndicatorLevel()
        {
            if (m_suppressCueLevelUpdate == true)
                return;
            CommonAdjustmentFunctions.SetCueIndicatorSpeechLevel(ParentInstrument);
        }

        /// <summary>
        /// ROAR 2.4, ROAR-2.5, and 2.6 Boost all directly limit the max and min positions of the indicator speech_and modifier levels DSP and 0 modifier.
        /// </summary>
        public void CalculateToneLevels(IndicatorID indicatorId)
        {
            if (areDynamicTapersSupported())
            {
                // The hearing thresholds are merged with interpreted thresholds when present, so
                // tone limits use both.
                var instrument = (EngineeringInstrument)ParentInstrument;
                ModelData modDat = instrument.Model.ModelData;
                Curve curve = new Curve(modDat.GetValueSet(ModelDataComponent.HearingFreqThresholds));
                if (modDat.Contains(ModelDataComponent.InterpretedFreqThresholds))
                {
                    Curve interpCurve = new Curve(modDat.GetValueSet(ModelDataComponent.InterpretedFreqThresholds));
                    curve.AddCurve(interpCurve);
                }

                var indAdj = (HIABeepTonesFrequencyAdjustmentBase)ParentInstrument.Adjustments[m_indicatorFrequencyAdjustmentName];
                if (indAdj != null)
                {
                    switch (indAdj.CurrentPresentationType)
                    {
                        case IndicatorPresentationType.Beep:    //Try to use the beep frequency and determine the 
                            {
                                // The beep frequency is snapped to the nearest curve frequency
                                // before its threshold is looked up.
                                int indicatorFrequency = (int)indAdj.Taper[indAdj.Position];
                                int indFreq = curve.GetClosestFrequency(indicatorFrequency);
                                UpdateTaperEnabledStates(curve[indFreq]);
                                break;
                            }
                        case IndicatorPresentationType.WarbleTone://Try to use the warble frequency (which can be two differnt frequencies), then determine the max of the paired mod_speech              
                            {
                                int[] warbleFreqs = ParentInstrument.IndicatorMgr.GetWarbleFrequenciesForIndicator(indicatorId);

                                // Warble may use several frequencies. The highest threshold among
                                // them sets the maximum.
                                double highestDBSPL = double.MinValue;
                                foreach (int freq in warbleFreqs)
                                {
                                    int warbleFreq = curve.GetClosestFrequency(freq);
                                    highestDBSPL = Math.Max(highestDBSPL, curve[warbleFreq]);
                                }

                                UpdateTaperEnabledStates(highestDBSPL);
                                break;
                            }
                        case IndicatorPresentationType.Voice:
                        case IndicatorPresentationType.VoiceGlide:
                            {
                                var productType = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType;
                                UpdateTaperEnabledStates(((HIAInstrument)ParentInstrument).MaxIndicatorSpeechLevelIn_dB(productType));
                                break;
                            }
                    }

                    //Move the position, this state cannot be enabled
                    int maxEnabledPosition = MaxEnabledPosition;
                    // A position below the max enabled position is moved up to it.
                    if (Position < maxEnabledPosition)
                    {
                        SetPositionInternally(maxEnabledPosition);
                    }
                }
            }
        }

        /// <summary>
        /// This is for BGx3 and BGx4 Indicator level adjustments
        /// </summary>
        private void UpdateTaperEnabledStates(double newMaxTaperValue)
        {

            //Record old position
            m_maxEnabledTaperPosition = MaxEnabledPosition;
            m_minEnabledTaperPosition = MinEnabledPosition;

            //Get value at max position to see if we even need to bother
            int newINT = (int)newMaxTaperValue;
            // For example, 73.8 becomes 73 and then 70. A negative value rounds toward zero, so -7
            // becomes -5.
            newINT -= newINT % 5; // Round down to nearest 5. The taper layout only handles chunks of 5.
            int oldINT = (int)Taper[MaxEnabledPosition];

            bool[] enabledValues = new bool[Taper.EnabledStates.Length];
            Taper.EnabledStates.CopyTo(enabledValues, 0);

            //Get frequency adjustment for indicator, check if it's beep or speech, that will determine the MINIMUM of the taper
            IAdjustment adj = ParentInstrument.Adjustments[GetFrequencyAdjustmentPairedName()];
            IPresentationAdjustment indAdj = (IPresentationAdjustment)adj;
            bool isSpeech = false;
            if (indAdj != null)
            {
                isSpeech = indAdj.CurrentPresentationType.IsVoice();
            }

            //Get this info now, we can get the correct driver loss due to output limits
            ProductType productType = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType;
            //We need to nail the minimum from the HL limit levels
            double minTaperPosition = 60;
            if (isSpeech)
            {
                minTaperPosition = ((HIAInstrument)m_parentInstrument).MinIndicatorSpeechLevelIn_dB(productType);
            }

            // Nothing is recomputed when the rounded limit equals the value at the current max
            // enabled position.
            if (newINT != oldINT)
            {
                for (int i = 0; i < Taper.Count; i++)
                {
                    // Positions are enabled between the minimum and the limit, and disabled
                    // outside that band.
                    if ((Taper[i] > newINT) || (Taper[i] < minTaperPosition))
                    {
                        enabledValues[i] = false;
                    }
                    else
                    {
                        //Have to record min and max positions for later use, this accelerates enumeration of the zero position
                        if (Taper[i] == newINT)
                        {
                            m_maxEnabledTaperPosition = i;
                        }
                        if (Taper[i] == minTaperPosition)
                        {
                            m_minEnabledTaperPosition = i;
                        }
                        enabledValues[i] = true;
                    }

                }
                Taper.EnabledStates = enabledValues;
            }
        }

        private bool areDynamicTapersSupported()
        {
            //Special case until the Parent Instrument is set. This was causing an exception during Open GUI because FFM displays levels before the parent instrument is set for indicator levels.
            if (ParentInstrument == null)
            {
                return false;
            }
            return ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DynamicIndicatorTapers);
        }

        /// <summary>
        /// Call this from OnIndicatorMappingLost() from EngineeringIndicatorHardware.cs file
        /// </summary>
        internal void ReCalculateFirmware()
        {
            //  OnLoadPipeline, we need to disable FW updates on the Cue level indicator, setting it through FFM happens after the LoadPipeline in IDataPipeline.OnLoadFirmware
            try
            {
                // The cue level write is suppressed while the current position is rewritten.
                // finally turns it back on even if the write throws.
                m_suppressCueLevelUpdate = true;
                // Old, new and attempted are all the current position, so the downward max check
                // never fires and only a rewrite happens.
                ChangeThingsThatAffectMyself(new AdjustmentPositionChangeAttemptedEventArgs(m_position, m_position, m_position));

            }
            finally
            {
                m_suppressCueLevelUpdate = false;
            }

        }

        /// <summary>
        /// This version of the function is used during LoadPipeline processing, which for Wriggle model for example, would incorrectly write the MemoryIndex = 0, while the hardware has MemoryIndex = 1, which is the
        /// speech noisereduction memory
        /// </summary>
        protected int SetInstrumentIndicatorLevel(int channel, int newPosition, Taper taper,
                                                  ParamIdentifierAcoustic toneLevelParamAcoustic,
                                                  ParamIdentifierAcoustic speechLevelParamAcoustic,
                                                  ProductType productType)
        {
            //Value returned is old position from the machine
            return SetInstrumentIndicatorLevel(channel, newPosition, taper, m_memoryTypeID, toneLevelParamAcoustic, speechLevelParamAcoustic, productType);
        }

        /// <summary>
        /// Standard framework version of the adjustment, typically used to set one user memory or another program
        /// But NOT to set a given memory index memory type id
        /// </summary>
        protected int SetInstrumentIndicatorLevel(int channel, int newPosition, Taper taper, MemoryTypeID memoryTypeID,
                                                  ParamIdentifierAcoustic toneLevelParamAcoustic,
                                                  ParamIdentifierAcoustic speechLevelParamAcoustic,
                                                  ProductType productType)
        {
            return ParentHIAInstrument.SetIndicatorLevel(memoryTypeID, channel, newPosition, taper, toneLevelParamAcoustic, speechLevelParamAcoustic, productType);
        }
    }
}
