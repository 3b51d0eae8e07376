    /*
     * Configures the tone frequency adjustment for the tinnitus minimum indicator. The constructor
     * binds the inherited fields to pure-tone minimum firmware parameters in the PTTinnAGGen3
     * block. The two overrides write the chosen frequency and show its text.
     */
    using System;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Instrument;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

    namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
    {
        public class TinnitusMinIndicatorFrequencyAdjustment : TinnitusMinIndicatorTonesFrequencyAdjustment
        {
            public TinnitusMinIndicatorFrequencyAdjustment()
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
                m_memoryTypeID = MemoryTypeID.PTTinnAGGen3;
            }

            protected override void SetFrequencyParameters(Int32 newPosition)
            {
                // Passes the taper value at newPosition to the shared Tesla helper, together with
                // the TinnitusMin indicator ID and the one configured block.
                CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument, IndicatorID.TinnitusMin, m_memoryTypeID, Taper[newPosition]);
            }

            protected override void CalculateAndSetPerformanceString(Int32 position)
            {
                // The text is looked up from a prebuilt list rather than computed, so position
                // must be a valid index into m_performanceStringList.
                base.SetPerformanceString(m_performanceStringList[position]);
            }
        }
    }
