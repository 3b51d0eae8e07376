/*
 * Keeps the other-speech gain reduction slider and the device's NoiseManagement parameters in step
 * for one memory. A sync reads the memory-wide flag and, if it is set, lets every DSP channel vote
 * for the nearest enabled taper position. Setting a position runs the other way: it writes the
 * flag, then writes one taper value to every DSP channel, then refreshes the description and the
 * environment flags. Only changes set from outside are passed on to the NoiseOnlyGainReduction
 * adjustment. OnParentSet must run before any sync or set, because both index the taper it loads.
 */
using System;

using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Gain reduction for other speech. It shares NoiseManagement and its flag with
    /// NoiseOnlyGainReduction, so both sliders control the same device values.
    /// </summary>
    public class HIAOtherSpeechGainReductionAdjustment : HIAMemoryAdjustmentBase
    {
        /// <summary>
        /// m_name is the key passed to GetAdjustmentTaper, and it is the same string that the
        /// noise-only adjustment looks up in the memory's Adjustments.
        /// </summary>
        public HIAOtherSpeechGainReductionAdjustment()
        {
            m_name = "OtherSpeechGainReduction";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.IDMS_HIAOTHERSPEECHGAINREDUCTBUTTON_UNDOTEXT);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.
                                                               IDMS_HIAOTHERSPEECHGAINREDUCTIONADJUSTMENT_TOOLTIPTEXTBASE);
            m_undoTextType = UndoTextType.ActionDone;
        }

        /// <summary>
        /// Devices with the Revolv feature get their own tooltip base and undo text. Everything
        /// else falls back to the base class.
        /// </summary>
        public override string ToolTipTextBase
        {
            get
            {
                // The feature check runs on every read and casts the parent instrument, so it
                // needs ParentMemory to be set and its instrument to be an HIAInstrument.
                if (((HIAInstrument)ParentMemory.ParentInstrument).Definition.SupportsAudiologyFeature(AudiologyFeature.Revolv))
                {
                    return AudiologyTranslator.GetString(
                        AudiologyStringKeys.IDMS_HIAOTHERSPEECHGAINREDUCTIONADJUSTMENTREVOLV_TOOLTIPTEXTBASE);
                }
                return base.ToolTipTextBase;
            }
        }

        public override string UndoText
        {
            get
            {
                // Same feature test as the tooltip, so the undo text and the tooltip always switch
                // together.
                if (((HIAInstrument)ParentMemory.ParentInstrument).Definition.SupportsAudiologyFeature(
                    AudiologyFeature.Revolv))
                {
                    return AudiologyTranslator.GetString(
                        AudiologyStringKeys.IDMS_HIAOTHERSPEECHGAINREDUCTADJUSTUNDOREVOLV_UNDOTEXT);
                }
                return base.UndoText;
            }
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.GainReduction; }
        }

        protected override void OnParentSet()
        {
            // Every later Taper lookup, including the shifted copy built during sync, depends on
            // this taper having been loaded first.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            LoadGainAdaptationToolTips();
        }

        /// <summary>
        /// Off whenever NoiseManagement_flag is 0. Otherwise each enabled channel is matched
        /// against the taper without position 0, and the most common position wins, with ties going
        /// to the lower position.
        /// </summary>
        protected override void OnSyncPositionWithParameters(Boolean trusted)
        {
            // Captured before anything changes, so the comparison below checks the voted position
            // against the slider as it was.
            Int32 oldPosition = m_position;
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            Int32 positionCountOff = 0;
            Int32 positionCountModerate = 0;
            Int32 positionCountHigh = 0;
            Int32 positionCountViolent = 0;

            Int32 positionWithHighestCount = 0;
            // The flag has no channel index and covers the whole memory, while the values below
            // are read per DSP channel.
            Double isEnabled = instrument.GetParamValue(memoryID, ParamIdentifier.NoiseManagement_flag);
            if (isEnabled == 0)
            {
                positionWithHighestCount = 0;
            }
            else
            {
                // Skips position 0 so the nearest-value search only considers the enabled
                // positions. The +1 below turns the result back into a full taper index.
                Double[] shiftedList = new Double[Taper.Count - 1];
                // Example with taper values 0, 10, 20 and 30: the shifted list is 10, 20, 30, and
                // a channel holding 18 is nearest to 20 at shifted index 1, which gives position 2
                // (high). Each slot is written on its own, so the loop order does not matter.
                for (Int32 i = shiftedList.Length - 1; i >= 0; i--)
                {
                    shiftedList[i] = Taper[i + 1];
                }

                Taper shiftedTaper = new Taper(shiftedList);

                foreach (HIAChannel viewChannel in ParentMemory.Channels)
                {
                    foreach (var dspChannel in viewChannel.DSPChannels)
                    {
                        // A view channel can hold several DSP channels, and each DSP channel casts
                        // its own vote.
                        Double noiseManagement = instrument.GetParamValue(memoryID, ParamIdentifier.NoiseManagement, dspChannel.ChannelIndex);
                        Int32 shiftedPosition = shiftedTaper.FindNearestPositionForValue(noiseManagement) + 1;
                        switch (shiftedPosition)
                        {
                            case 0:
                                positionCountOff++;
                                break;
                            case 1:
                                positionCountModerate++;
                                break;
                            case 2:
                                positionCountHigh++;
                                break;
                            case 3:
                                positionCountViolent++;
                                break;
                            default:
                                // A taper with more than four values gives shifted positions above
                                // 3, and those land here.
                                throw new AudiologyException("Invalid position " +
                                                              shiftedPosition +
                                                              " for OtherSpeechGainReduction adjustment.");
                        }
                    }
                }

                // Ties go to the lower position: 2 moderate and 2 violent gives moderate. If the
                // flag is set but there are no DSP channels, all counts are 0 and the result is
                // off.
                if (positionCountOff >= positionCountModerate && positionCountOff >= positionCountHigh &&
                    positionCountOff >= positionCountViolent)
                {
                    positionWithHighestCount = 0;
                }
                else if (positionCountModerate > positionCountOff && positionCountModerate >= positionCountHigh &&
                         positionCountModerate >= positionCountViolent)
                {
                    positionWithHighestCount = 1;
                }
                else if (positionCountHigh > positionCountOff && positionCountHigh > positionCountModerate &&
                         positionCountHigh >= positionCountViolent)
                {
                    positionWithHighestCount = 2;
                }
                else if (positionCountViolent > positionCountOff && positionCountViolent > positionCountModerate &&
                         positionCountViolent > positionCountHigh)
                {
                    positionWithHighestCount = 3;
                }
            }

            if (oldPosition == positionWithHighestCount)
            {
                // An untrusted sync rewrites the parameters even when the position is unchanged,
                // which makes all channels agree.
                if (!trusted)
                {
                    // Runs the same write path as a real change, so every channel is rewritten to
                    // the single value for this position.
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, positionWithHighestCount, positionWithHighestCount));
                }
                return;
            }

            // A trusted sync updates only the slider and its description, not the device.
            if (trusted)
            {
                // The description is refreshed explicitly because this path does not go through
                // ChangeThingsThatAffectMyself.
                SetPositionInternallyWithoutParameterChanges(positionWithHighestCount);
                CalculateAndSetPerformanceString(positionWithHighestCount);
            }
            else
            {
                SetPositionInternally(positionWithHighestCount);
            }
        }

        /// <summary>
        /// Internal sets, such as those made during sync, update only this adjustment's parameters
        /// and are never mirrored to the noise-only slider.
        /// </summary>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            // The parameters are written before the mirror runs, so the other adjustment is set
            // after the device values already match the new position.
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument parent = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // The value is looked up before anything is written.
            Double noiseManagement = Taper[e.NewPosition];

            // The flag is set from the position before the per-channel values are written, so
            // position 0 disables the feature.
            Double noiseManagementFlag = (e.NewPosition == 0) ? 0 : 1;
            parent.SetParamValue(memoryID, ParamIdentifier.NoiseManagement_flag, noiseManagementFlag);

            foreach (HIAChannel viewChannel in ParentMemory.Channels)
            {
                foreach (var dspChannel in viewChannel.DSPChannels)
                {
                    // Every DSP channel gets the same value, so a later sync finds all channels
                    // voting for one position.
                    parent.SetParamValue(memoryID, ParamIdentifier.NoiseManagement, dspChannel.ChannelIndex, noiseManagement, false);
                }
            }

            CalculateAndSetPerformanceString(e.NewPosition);
            // Runs after the flag and the channel values are written, so the common environment
            // flags are worked out from the new values.
            CommonAdjustmentFunctions.SetCommonEnvironmentFlags(parent, ParentMemory.MemoryIndex);
        }

        /// <summary>
        /// Mirrors the position to NoiseOnlyGainReduction when it exists. Setting Position there
        /// may push the value back here, depending on how that setter routes the change.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // If a memory has no noise-only adjustment, nothing is mirrored.
            if (m_parentMemory.Adjustments.ContainsKey("NoiseOnlyGainReduction"))
            {
                ((IPositionAdjustment)m_parentMemory.Adjustments["NoiseOnlyGainReduction"]).Position = e.NewPosition;
            }
        }

        /// <summary>
        /// m_performanceListFilled is per instance, so each adjustment builds its list once and
        /// then reuses it.
        /// </summary>
        protected void CalculateAndSetPerformanceString(Int32 position)
        {
            //Prevent repeatedly filling circa 1000 performance strings.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            // The list is built from the taper, so position must lie within the taper's range.
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
