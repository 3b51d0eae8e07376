/*
 * Provides the noise-only gain-reduction adjustment, which drives the same NoiseManagement
 * per-DSP-channel parameter and NoiseManagement_flag that the noise-management adjustment uses. On
 * sync, a cleared flag means Off. Otherwise each DSP channel value is snapped only among taper
 * positions 1 and up, and the position with the most channels wins. Setting a position writes the
 * flag, the taper value for every DSP channel, the performance string and the common environment
 * flags. An external change is also copied to an "OtherSpeechGainReduction" adjustment in the same
 * memory, if one exists.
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
    public class HIANoiseOnlyGainReduction : HIAMemoryAdjustmentBase
    {
        public HIANoiseOnlyGainReduction()
        {
            m_name = "NoiseOnlyGainReduction";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.IDMS_HIANOISEONLYGAINREDUCTION_UNDOTEXT);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.IDMS_HIANOISEONLYGAINREDUCTION_TOOLTIPTEXTBASE);
            m_undoTextType = UndoTextType.ActionDone;
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.GainReduction; }
        }

        protected override void OnParentSet()
        {
            // The taper is assigned before the tooltips are loaded. The machine-noise override of
            // LoadGainAdaptationToolTips reads Taper.Count, so that order matters for any override
            // that does the same.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            LoadGainAdaptationToolTips();
        }

        protected override void OnSyncPositionWithParameters(Boolean trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            Int32 newPosition = m_position;

            Int32 positionCountOff = 0;
            Int32 positionCountModerate = 0;
            Int32 positionCountHigh = 0;
            Int32 positionCountViolent = 0;

            Int32 positionWithHighestCount = 0;
            // When the flag is 0, the position is Off whatever values the channels hold.
            Double isEnabled = instrument.GetParamValue(memoryID, ParamIdentifier.NoiseManagement_flag);
            if (isEnabled == 0)
            {
                positionWithHighestCount = 0;
            }
            else
            {
                // Drops taper entry 0. For a taper [a, b, c, d] the shifted taper is [b, c, d], so
                // an enabled channel never snaps to Off.
                Double[] shiftedList = new Double[Taper.Count - 1];
                for (Int32 i = shiftedList.Length - 1; i >= 0; i--)
                {
                    shiftedList[i] = Taper[i + 1];
                }

                Taper shiftedTaper = new Taper(shiftedList);

                foreach (HIAChannel viewChannel in ParentMemory.Channels)
                {
                    foreach (var dspChannel in viewChannel.DSPChannels)
                    {
                        Double noiseManagement = instrument.GetParamValue(memoryID, ParamIdentifier.NoiseManagement, dspChannel.ChannelIndex);
                        // Adds 1 to map back to full-taper positions; a value nearest c gives
                        // shifted position 1, which becomes 2. Off therefore never gets a vote in
                        // this branch.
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
                                throw new AudiologyException("Invalid position " +
                                                              shiftedPosition +
                                                              " for OtherSpeechGainReduction adjustment.");
                        }
                    }
                }

                // With Off at zero votes, Off wins only when no DSP channel was counted. Among the
                // rest, ties go to the lower position.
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

            // When the position is unchanged, an untrusted sync still rewrites the flag, the
            // channel values and the performance string for the same position.
            if (newPosition == positionWithHighestCount)
            {
                if (!trusted)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(newPosition, positionWithHighestCount, positionWithHighestCount));
                }
                return;
            }

            // A trusted sync updates only the position and the performance string; an untrusted
            // one writes parameters through SetPositionInternally.
            if (trusted)
            {
                SetPositionInternallyWithoutParameterChanges(positionWithHighestCount);
                CalculateAndSetPerformanceString(positionWithHighestCount);
            }
            else
            {
                SetPositionInternally(positionWithHighestCount);
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument parent = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // Position 0 writes Taper[0] to every channel and a flag of 0. Sync then reports Off
            // from the flag alone.
            Double noiseManagement = Taper[e.NewPosition];

            Double noiseManagementFlag = (e.NewPosition == 0) ? 0 : 1;
            parent.SetParamValue(memoryID, ParamIdentifier.NoiseManagement_flag, noiseManagementFlag);

            // The same value goes to every DSP channel, so a later sync finds a unanimous count.
            foreach (HIAChannel viewChannel in ParentMemory.Channels)
            {
                foreach (var dspChannel in viewChannel.DSPChannels)
                {
                    parent.SetParamValue(memoryID, ParamIdentifier.NoiseManagement, dspChannel.ChannelIndex, noiseManagement, false);
                }
            }

            CalculateAndSetPerformanceString(e.NewPosition);
            CommonAdjustmentFunctions.SetCommonEnvironmentFlags(parent, ParentMemory.MemoryIndex);
        }

        /// <summary>
        /// Runs only for external changes, so positions set during sync are not pushed to the other
        /// adjustment. If the key is absent, nothing happens.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (m_parentMemory.Adjustments.ContainsKey("OtherSpeechGainReduction"))
            {
                ((IPositionAdjustment)m_parentMemory.Adjustments["OtherSpeechGainReduction"]).Position = e.NewPosition;
            }
        }

        /// <summary>
        /// position must index the cached list; the list is built once per instance from this
        /// adjustment's name and taper.
        /// </summary>
        protected void CalculateAndSetPerformanceString(Int32 position)
        {
            //Prevent repeatedly filling circa 1000 performance strings.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
