using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// This class controls the Special Feature Tone.
    /// </summary>
    public class SpecialFeatureIndicatorEnabledAdjustment : HIASpecialFeatureBeepToneEnabled
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SpecialFeatureIndicatorEnabledAdjustment()
        {
            m_enabledFirmwareParameter = ParamIdentifier.ENUM_NRControlStandbyBipEnable;
            // The special-feature flag goes to the HC mirror area; the HC backup is updated below
            // when present.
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
            // The base write runs first; the backup then receives the same taper value.
            base.ChangeThingsThatAffectMyself_AdditionalParameters(e);
            var hiaInstrument = (HIAInstrument)ParentInstrument;
            double newPositionValue = Taper[e.NewPosition];

            // Not every firmware has an HC backup area, so the write happens only when the area
            // exists.
            if (((EngineeringInstrument)hiaInstrument).FirmwareData.MemoryBlockExists(MemoryTypeID.ENUM_MEMORYTYPE_HC_BACKUP))
            {
                hiaInstrument.SetParamValue(MemoryTypeID.ENUM_MEMORYTYPE_HC_BACKUP, ParamIdentifier.ENUM_NRControlStandbyBipEnable, newPositionValue);
            }
        }
    }
}
