using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// This subclass of HIASpecialFeatureUnlockBeepToneLevel just directs which parameters we
    /// want to use instead of the specific instrument defaults, and then calls constructor of 
    /// base class.
    /// </summary>
    public class SpecialFeatureIndicatorLevelAdjustment :
        Hia.Adjustments.HIASpecialFeatureUnlockBeepToneLevel
    {
        public SpecialFeatureIndicatorLevelAdjustment()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.OperationalPressureSensor30_LeqFullWithoutGain;
            // Casting -1 marks these parameters as unused for this product; unchecked lets the
            // constant cast compile for the acoustic identifier.
            m_acousticSpeechLevelFirmwareParameter = unchecked((ParamIdentifierAcoustic)(-1));
            m_speechLevelFirmwareParameter = (ParamIdentifier)(-1);
            // The level is read from and written to the Programs memory, not the instrument
            // default memory type.
            m_memoryTypeID = MemoryTypeID.Programs;
        }

        //------------------------------------------------------------
        /// <summary>
        /// This is called when user is entering DTMF Lock... we want our parameters to appear
        /// to be moving down sensitivity, NOT diabling. So the beep tone should never go above
        /// what its value was before, but can drop as DTMF Lock makes the feature tougher to 
        /// unlock.
        /// </summary>
        /// <param name="hiaInstrument"></param>
        protected override void SetDTMFLockParameters(HIAInstrument hiaInstrument,
            int newPosition)
        {
            hiaInstrument.SetParamValue(MemoryTypeID.DelayLock,
                ParamIdentifierAcoustic.OperationalPressureSensor30_LeqFullWithoutGain,
                0, m_taper[newPosition]);

            // The product type comes from the parent instrument's shell code, so the cap follows
            // the fitted product rather than the HIA instrument passed in.
            ProductType productType = ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode.ConvertToProductType();
            var productMax = hiaInstrument.MaxIndicatorSpeechLevelIn_dB(productType);

            // The lock may lower the beep level but never push it past the product's maximum
            // speech indicator level.
            double newLevel = Math.Min(Taper[newPosition], productMax);
            hiaInstrument.SetParamValue(MemoryTypeID.DelayLock,
               ParamIdentifierAcoustic.AcousticSwitchControlledBeepPowerLimit_The7350Hz3150HzAcousticSwitchControlledBeepPowerLimit_dBSpl,
               0, newLevel);
        }

        protected override void AdditionalPositionChangeLogic()
        {
            // Nothing to do for Polyphonic
        }

        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(
            AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself_AdditionalParameters(e);

            // This assumes ParentInstrument is an HIAInstrument; otherwise the cast gives null and
            // the next line throws.
            var hiaInstrument = ParentInstrument as HIAInstrument;

            // Only instruments with a HiFi block get the copy; the value is read after the base
            // call so HiFi mirrors the level just set in Programs.
            if (hiaInstrument.FirmwareData.MemoryBlockExists(MemoryTypeID.HiFi))
                hiaInstrument.SetParamValue(MemoryTypeID.HiFi,
                    (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)this.m_acousticLevelFirmwareParameter,
                    hiaInstrument.GetParamValue(this.m_memoryTypeID, this.m_acousticLevelFirmwareParameter, 0));
        }
    }
}
