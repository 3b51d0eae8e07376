    /*
     * Handles the tone frequency of the volume control minimum indicator. The constructor binds
     * the pure-tone minimum parameters. Before every sync or change attempt, the memory block is
     * resolved again from the parent instrument. A Default block pins the position to the 1000 Hz
     * entry and refuses changes. Any other block defers to the base class, and
     * SetFrequencyParameters writes the taper value into the resolved block.
     */
    using System;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Instrument;

    namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
    {
        public class VolumeMinIndicatorFrequencyAdjustment : TeslaVCMinBeepTonesFrequencyAdjustment
        {
            private const IndicatorID PARENT_INDICATOR = IndicatorID.VCMin;
            private const MemoryTypeID DEFAULT_MEMORY_BLOCK = MemoryTypeID.VCGlobalGen3;

            private const Int32 DEFAULT_1000HZ_POSITION = 3; // 0 = 250, 1 = 500, 2 = 750, 3 = 1000, 4 = 1500, 5 = 2000, 6 = 3000

            public VolumeMinIndicatorFrequencyAdjustment()
                : base()
            {
                m_asToneParameter = ParamIdentifier.PureToneIndMinAsToneFirmwareParameter;
                m_speechIndexParameter = ParamIdentifier.SpeechIndexFirmwareParameter;
                m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.PureToneIndMinToneSpecificationIndexFirmwareParameter;
                m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PureToneIndMinLevelFirmwareParameter;
                m_speechLevelParameter = (ParamIdentifierAcoustic)(-1); // not used here - only for step indicator adjustments
                m_frequencyFirmwareParameter = ParamIdentifier.PureToneIndMinFrequencyFirmwareParameter;
                m_chanIndexFirmwareParameter = ParamIdentifier.PureToneIndMinChanIndexFirmwareParameter;
                m_indicatorAlertAdjustmentName = String.Empty;
                // This is only a starting value, because RefreshFirmwareMemoryBlock replaces it
                // before each sync or change.
                m_memoryTypeID = MemoryTypeID.VCGlobalGen3;
            }

            protected override void SetFrequencyParameters(Int32 newPosition)
            {
                // Uses m_memoryTypeID as last resolved, so the frequency goes to whichever block
                // the latest refresh chose.
                CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument, IndicatorID.VCMin, m_memoryTypeID, Taper[newPosition]);
            }

            protected override void CalculateAndSetPerformanceString(Int32 position)
            {
                // position must index m_performanceStringList. After a sync with a Default block,
                // it is 3, the 1000 Hz entry.
                base.SetPerformanceString(m_performanceStringList[position]);
            }

            protected override void OnSyncPositionWithParameters(Boolean trusted)
            {
                RefreshFirmwareMemoryBlock();

                if (m_memoryTypeID == MemoryTypeID.Default)
                {
                    // For example, with a Default block m_position becomes 3, the text shown is
                    // m_performanceStringList[3], and the base sync is skipped.
                    m_position = DEFAULT_1000HZ_POSITION;
                    CalculateAndSetPerformanceString(m_position);
                }
                else
                {
                    base.OnSyncPositionWithParameters(trusted);
                }
            }

            protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e, bool internalChange)
            {
                RefreshFirmwareMemoryBlock();
                if (m_memoryTypeID == MemoryTypeID.Default)
                {
                    // Keeps the current position so the requested frequency is dropped, then
                    // rebuilds the text for that position.
                    e.NewPosition = Position;
                    CalculateAndSetPerformanceString(e.NewPosition);
                }
                else
                {
                    // internalChange is forwarded unchanged.
                    base.ChangeThingsThatAffectMyself(e, internalChange);
                }
            }

            private void RefreshFirmwareMemoryBlock()
            {
                // Gives the helper VCMin with VCGlobalGen3 as the fallback, the same inputs the
                // enabled and level adjustments for this indicator use.
                m_memoryTypeID = CommonAdjustmentFunctions.GetMemoryBlockForVolumeControlIndicatorsGeneration3(ParentInstrument, PARENT_INDICATOR, DEFAULT_MEMORY_BLOCK);
            }
        }
    }
