/*
 * Configures the shared beep-tone level adjustment for the DTMF unlock indicator. When the
 * position changes, it writes the chosen taper level into several memory blocks. The INDICATOR
 * block receives both the level and a speech value capped at the product's maximum. The STD and
 * CORE blocks are then updated through the base SetInstrumentIndicatorLevel helper.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// This class controls the Level of the DTMFUnlock Beep Tone.
    /// </summary>
    public class DTMFUnlockIndicatorLevelAdjustment : HIADTMFUnlockBeepToneLevel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DTMFUnlockIndicatorLevelAdjustment()
        {
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.ENUM_NRControlDivertLoudnesstarget;
            // Both speech parameters are marked invalid or undefined. The speech value below is
            // written directly to a fixed acoustic parameter instead.
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.InvalidType;
            m_speechLevelFirmwareParameter = ParamIdentifier.ENUM_UNDEFINED;
            m_memoryTypeID = MemoryTypeID.ENUM_MEMORYTYPE_HC;
        }

        /// <summary>
        /// Sets the firmware level parameter.
        /// </summary>
        /// <param name="hiaInstrument">Instrument</param>
        /// <param name="newPosition">New tone level position</param>
        protected override void SetDTMFLockParameters(HIAInstrument hiaInstrument, int newPosition)
        {
            // Taper maps a position to its level. Each write uses parameter index 0 of the
            // INDICATOR memory block.
            hiaInstrument.SetParamValue(MemoryTypeID.ENUM_MEMORYTYPE_INDICATOR, m_acousticLevelFirmwareParameter, 0, Taper[newPosition]);

            // The product type is derived from the shell code here. The STD and CORE writes below
            // take ProductType directly from the configuration.
            ProductType productType = ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode.ConvertToProductType();
            double maxLimitForSpeech = hiaInstrument.MaxIndicatorSpeechLevelIn_dB(productType);
            // The speech value is the taper level clamped to the product maximum. For example, a
            // taper level of 80 with a limit of 75 gives 75, while a level of 70 stays 70.
            double speechLevel = System.Math.Min(Taper[newPosition], maxLimitForSpeech);
            hiaInstrument.SetParamValue(MemoryTypeID.ENUM_MEMORYTYPE_INDICATOR, ParamIdentifierAcoustic.ENUM_NRControlHighFrequencylimit, 0, speechLevel);
        }

        /// <summary>
        /// No additional position change logic is needed for this adjustment.
        /// </summary>
        protected override void AdditionalPositionChangeLogic()
        {
        }

        /// <summary>
        /// Additional parameter changes specific to this adjustment
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs</param>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The same position and taper are applied to STD first and then to CORE. Both use
            // index 0 and the same two acoustic parameters.
            SetInstrumentIndicatorLevel(0,
                e.NewPosition,
                Taper,
                MemoryTypeID.ENUM_MEMORYTYPE_STD,
                ParamIdentifierAcoustic.ENUM_NRControlDivertLoudnesstarget,
                ParamIdentifierAcoustic.ENUM_NRControlHighFrequencylimit,
                ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType);

            SetInstrumentIndicatorLevel(0,
                e.NewPosition,
                Taper,
                MemoryTypeID.ENUM_MEMORYTYPE_CORE,
                ParamIdentifierAcoustic.ENUM_NRControlDivertLoudnesstarget,
                ParamIdentifierAcoustic.ENUM_NRControlHighFrequencylimit,
                ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType);
        }
    }
}
