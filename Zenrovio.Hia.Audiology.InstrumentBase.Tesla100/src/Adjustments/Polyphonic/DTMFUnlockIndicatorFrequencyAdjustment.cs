/*
 * Configures the shared beep-tone frequency adjustment for the DTMF unlock indicator by pointing
 * its firmware parameter fields at the HC memory block. It also answers warble-tone frequency
 * queries. The tone specification index and tone count used for those queries are looked up once
 * in the constructor and then reused on every call.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// This class controls the Frequency of the DTMFUnlock Beep Tone.
    /// </summary>
    public class DTMFUnlockIndicatorFrequencyAdjustment : HIADTMFUnlockBeepToneFrequency
    {
        /// <summary>
        /// First TST entry of the DTMF unlock warble tone. GetWarbleToneFrequencies reads from this
        /// entry onward.
        /// </summary>
        private readonly int _tstWarbleToneSpecificationIndex;
        /// <summary>
        /// Number of consecutive TST entries read for the warble tone. A count of zero yields an
        /// empty frequency array.
        /// </summary>
        private readonly int _tstWarbleToneCount;

        /// <summary>
        /// Constructor
        /// </summary>
        public DTMFUnlockIndicatorFrequencyAdjustment()
        {
            // These lookups take no instrument argument, so they can run before a parent
            // instrument is attached.
            _tstWarbleToneSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(IndicatorID.DTMFUnlock, IndicatorPresentationType.WarbleTone);
            _tstWarbleToneCount = CommonAdjustmentFunctions.GetToneCountInTST(IndicatorID.DTMFUnlock, IndicatorPresentationType.WarbleTone);

            // The base class reads and writes the instrument through these identifiers. The speech
            // level is marked InvalidType and the alert adjustment name is left empty.
            m_asToneParameter = ParamIdentifier.ENUM_NRControlStandbyBipTime;
            m_speechIndexParameter = ParamIdentifier.ENUM_NRControlBipToneToToneBeepSel;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.ENUM_NRControlBipSel;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.ENUM_NRControlDivertLoudnesstarget;
            m_speechLevelParameter = ParamIdentifierAcoustic.InvalidType;
            m_frequencyFirmwareParameter = ParamIdentifier.ENUM_NRControlAttackTime;
            m_chanIndexFirmwareParameter = ParamIdentifier.ENUM_NRControlBipChanNum;
            m_indicatorAlertAdjustmentName = string.Empty;
            m_memoryTypeID = MemoryTypeID.ENUM_MEMORYTYPE_HC;
        }

        /// <summary>
        /// Reads the firmware frequency parameter for each tone tst specification index.
        /// </summary>
        /// <returns>Returns an array of frequencies (Hz)</returns>
        public override int[] GetWarbleToneFrequencies()
        {
            // Delegates to the shared helper, passing the parent instrument plus the count and
            // start index captured at construction.
            return CommonAdjustmentFunctions.GetWarbleToneFrequencies(ParentInstrument, _tstWarbleToneCount, _tstWarbleToneSpecificationIndex);
        }
    }
}
