/*
 * Maps a four-position noise-management setting onto the per-DSP-channel NoiseManagement parameter
 * and its NoiseManagement_flag. On sync, each DSP channel's stored value is snapped to its nearest
 * taper position and counted, and the position with the most channels wins. Lower positions win
 * ties. Setting a position writes the flag, the taper value to every DSP channel and the
 * performance string, then recomputes the common environment flags. Performance strings are built
 * once per instance from TaperLookup and then picked by position.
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
    public class HIANoiseManagementAdjustment : HIAMemoryAdjustmentBase
    {
        public HIANoiseManagementAdjustment()
        {
            m_name = "NoiseManagement";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.IDMS_HIANOISEMANAGEMENT_UNDOTEXT);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.IDMS_HIANOISEMANAGEMENT_TOOLTIPTEXTBASE);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.GainReduction; }
        }

        protected override void OnParentSet()
        {
            // The taper is keyed by name only, with no feature suffix.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSyncPositionWithParameters(Boolean trusted)
        {
            HIAInstrument parent = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            // m_position is the position before this sync, used below to decide whether anything
            // changed.
            Int32 newPosition = m_position;

            Int32 positionCountOff = 0;
            Int32 positionCountModerate = 0;
            Int32 positionCountHigh = 0;
            Int32 positionCountViolent = 0;

            Int32 dspChannelCount = ((HIAMemory)ParentMemory).DSPChannelCount;
            Double[] noiseManagements = new Double[dspChannelCount];

            // Every DSP channel under every view channel of the memory gets one vote.
            foreach (HIAChannel viewChannel in ParentMemory.Channels)
            {
                foreach (var dspChannel in viewChannel.DSPChannels)
                {
                    Double noiseManagement = parent.GetParamValue(memoryID, ParamIdentifier.NoiseManagement, dspChannel.ChannelIndex);
                    // Values between taper points snap to the nearest point; a nearest position
                    // above 3 throws, so only the first four taper positions are accepted here.
                    switch (Taper.FindNearestPositionForValue(noiseManagement))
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
                            throw new AudiologyException("Invalid position for Roxo1 NoiseManagement adjustment.");
                    }
                    noiseManagements[dspChannel.ChannelIndex] = noiseManagement;
                }
            }

            // Ties go to the lower position: Off wins any tie, and Violent needs strictly more
            // than all the others. For example, counts of 1, 3, 3, 0 give Moderate, and counts of
            // 2, 2, 1, 0 give Off.
            Int32 positionWithHighestCount = 0;
            if (positionCountOff >= positionCountModerate &&
                positionCountOff >= positionCountHigh &&
                positionCountOff >= positionCountViolent)
            {
                positionWithHighestCount = 0;
            }
            else if (positionCountModerate > positionCountOff &&
                     positionCountModerate >= positionCountHigh &&
                     positionCountModerate >= positionCountViolent)
            {
                positionWithHighestCount = 1;
            }
            else if (positionCountHigh > positionCountOff &&
                     positionCountHigh > positionCountModerate &&
                     positionCountHigh >= positionCountViolent)
            {
                positionWithHighestCount = 2;
            }
            else if (positionCountViolent > positionCountOff &&
                     positionCountViolent > positionCountModerate &&
                     positionCountViolent > positionCountHigh)
            {
                positionWithHighestCount = 3;
            }

            // When the position is unchanged, an untrusted sync still re-applies it. This makes
            // every DSP channel carry the same taper value.
            if (newPosition == positionWithHighestCount)
            {
                if (!trusted)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(newPosition, positionWithHighestCount, positionWithHighestCount));
                }
                return;
            }

            // A trusted sync moves the position without writing parameters and only refreshes the
            // performance string. An untrusted one goes through SetPositionInternally, which
            // writes parameters.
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

        /// <summary>
        /// Internal changes, such as those from a sync, write only this adjustment's own
        /// parameters.
        /// </summary>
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

            // Position 0 clears the flag and any other position sets it to 1.
            Double noiseManagementFlag = (e.NewPosition == 0) ? 0 : 1;
            parent.SetParamValue(memoryID, ParamIdentifier.NoiseManagement_flag, noiseManagementFlag);

            // Every DSP channel gets the same taper value, so a later sync finds this position
            // with a full count.
            Double noiseManagement = Taper[e.NewPosition];
            foreach (HIAChannel viewChannel in ParentMemory.Channels)
            {
                foreach (var dspChannel in viewChannel.DSPChannels)
                {
                    parent.SetParamValue(memoryID, ParamIdentifier.NoiseManagement, dspChannel.ChannelIndex, noiseManagement, false);
                }
            }

            CalculateAndSetPerformanceString(e.NewPosition);
            // Runs after all parameter writes, so the environment flags reflect the new
            // noise-management values.
            CommonAdjustmentFunctions.SetCommonEnvironmentFlags(parent, ParentMemory.MemoryIndex);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// position must index m_performanceStringList; the list is cached after its first fill and
        /// is not rebuilt if Taper changes later.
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
