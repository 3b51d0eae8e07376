/*
 * Configures the standby beep frequency adjustment for the mute tone in the ADVANCED block. It
 * answers warble-tone frequency queries from a TST start index and count captured at construction.
 * When the parent is attached, it picks a mirror memory block for NFMI receivers and leaves the
 * mirror undefined for all other instruments.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// This class controls the Mute Beep Frequency.
    /// </summary>
    public class MuteIndicatorFrequencyAdjustment : HIAStandbyBeepTonesFrequencyAdjustment
    {
        /// <summary>
        /// Start and count of the mute warble-tone entries in TST. Both are fixed once the object
        /// is constructed.
        /// </summary>
        private readonly int _tstWarbleToneSpecificationIndex;
        private readonly int _tstWarbleToneCount;

        /// <summary>
        /// Constructor
        /// </summary>
        public MuteIndicatorFrequencyAdjustment()
        {
            // These lookups need no instrument, so they run in the constructor instead of in
            // OnParentSet.
            _tstWarbleToneSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(IndicatorID.MuteIndicator, IndicatorPresentationType.WarbleTone);
            _tstWarbleToneCount = CommonAdjustmentFunctions.GetToneCountInTST(IndicatorID.MuteIndicator, IndicatorPresentationType.WarbleTone);

            m_asToneParameter = ParamIdentifier.ENUM_NRControlStandbyBipTime;
            m_speechIndexParameter = ParamIdentifier.ENUM_NRControlBipToneToToneBeepSel;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.ENUM_NRControlBipSel;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.ENUM_NRControlDivertLoudnesstarget;
            m_speechLevelParameter = ParamIdentifierAcoustic.InvalidType;
            m_frequencyFirmwareParameter = ParamIdentifier.ENUM_NRControlAttackTime;
            m_chanIndexFirmwareParameter = ParamIdentifier.ENUM_NRControlBipChanNum;
            m_indicatorAlertAdjustmentName = string.Empty;
            m_memoryTypeID = MemoryTypeID.ENUM_MEMORYTYPE_ADVANCED;
        }

        /// <summary>
        /// The mirror is chosen before base.OnParentSet, so it is already set when the base method
        /// runs.
        /// </summary>
        protected override void OnParentSet()
        {
            m_mirrorMemoryTypeID = m_parentInstrument.IsNFMIReceiver() 
                ? MemoryTypeID.ENUM_MEMORYTYPE_ADVANCED_M
                : MemoryTypeID.UNDEFINED;

            base.OnParentSet();
        }

        /// <summary>
        /// Reads the firmware frequency parameter for each tone tst specification index.
        /// </summary>
        /// <returns>Returns an array of frequencies (Hz)</returns>
        public override int[] GetWarbleToneFrequencies()
        {
            // Reads the consecutive TST frequency entries through the shared helper, using the
            // parent instrument.
            return CommonAdjustmentFunctions.GetWarbleToneFrequencies(ParentInstrument, _tstWarbleToneCount, _tstWarbleToneSpecificationIndex);
        }
    }
}
