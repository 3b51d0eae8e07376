using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// This class controls the Special Feature Beep Tone Frequency.
    /// </summary>
    public class SpecialFeatureIndicatorFrequencyAdjustment : HIASpecialFeatureBeepToneFrequency
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SpecialFeatureIndicatorFrequencyAdjustment()
        {
            m_asToneParameter = ParamIdentifier.ENUM_NRControlStandbyBipTime;
            m_speechIndexParameter = ParamIdentifier.ENUM_NRControlBipToneToToneBeepSel;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.ENUM_NRControlBipSel;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.ENUM_NRControlDivertLoudnesstarget;
            m_speechLevelParameter = ParamIdentifierAcoustic.InvalidType;
            m_frequencyFirmwareParameter = ParamIdentifier.ENUM_NRControlAttackTime;
            m_chanIndexFirmwareParameter = ParamIdentifier.ENUM_NRControlBipChanNum;
            m_indicatorAlertAdjustmentName = string.Empty;
            // Special-feature frequency settings are stored in the HC mirror area.
            m_memoryTypeID = MemoryTypeID.ENUM_MEMORYTYPE_HC_M;
        }

        /// <summary>
        /// This function changes adjustments on the GFS instrument that need to change due to this
        /// adjustments changing parameters. This should be very rare, but is required in a few cases.
        /// 
        /// This function gets called after this adjustments performance string was set, and after this
        /// adjustment's parameter was set. 
        /// </summary>
        /// <param name="e">the adjustment position change event args contains old position, new position, new value</param>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The base write must happen first, because the backup copies below read their values
            // back from the HC mirror area.
            base.ChangeThingsThatAffectMyself_AdditionalParameters(e);
            var hiaInstrument = (HIAInstrument)ParentInstrument;

            // Only the tone time and acoustic level are copied to the backup, and only when the
            // firmware has one.
            if (((EngineeringInstrument)hiaInstrument).FirmwareData.MemoryBlockExists(MemoryTypeID.ENUM_MEMORYTYPE_HC_BACKUP))
            {
                hiaInstrument.SetParamValue(MemoryTypeID.ENUM_MEMORYTYPE_HC_BACKUP, m_asToneParameter, hiaInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter));
                hiaInstrument.SetParamValue(MemoryTypeID.ENUM_MEMORYTYPE_HC_BACKUP, m_acousticLevelFirmwareParameter, 0, hiaInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0));
            }
        }
    }
}
