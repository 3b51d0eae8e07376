/*
 * Sets up the noise control lock beep-tone level adjustment and links it to the
 * "NoiseControlBeepToneFrequency" adjustment. On each change it refuses disabled taper positions
 * outside sync and writes the beep level to the header. It also writes the speech tone level,
 * capped at the product's maximum indicator speech level, before passing the change to the base
 * class.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIANoiseControlLockBeepToneLevel : HIABeepTonesLevelAdjustmentBase
    {
        public HIANoiseControlLockBeepToneLevel()
        {
            m_name = "NoiseControlBeepToneLevel";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.LifeSoundBeepToneLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.LifeSoundSpeechToneLevel;
            m_speechLevelFirmwareParameter = ParamIdentifier.LifeSoundSpeechToneLevel;
            m_indicatorFrequencyAdjustmentName = "NoiseControlBeepToneFrequency";
        }
        
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;
            // Outside sync, a disabled taper position is refused by reverting to the old position;
            // during sync any position is accepted.
            if (!m_syncingAdjustment && (!Taper.EnabledStates[e.NewPosition]))
            {
                e.NewPosition = e.OldPosition;
                return;
            }
            hiaInstrument.SetParamValue(MemoryTypeID.Inst_Header, ParamIdentifierAcoustic.LifeSoundBeepToneLevel, 0, Taper[e.NewPosition]);
            // The speech level cap depends on the product type derived from the shell code.
            ProductType pType = ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode.ConvertToProductType();
            double maxSpeechLevel = hiaInstrument.MaxIndicatorSpeechLevelIn_dB(pType);
            // The speech level follows the beep level but never exceeds the cap; e.g. a taper
            // value of 80 with a 75 dB maximum writes 75, and 60 writes 60.
            double newSpeechLevel = Math.Min(Taper[e.NewPosition], maxSpeechLevel);

            hiaInstrument.SetParamValue(MemoryTypeID.Inst_Header, ParamIdentifierAcoustic.LifeSoundSpeechToneLevel, 0, newSpeechLevel);
            base.ChangeThingsThatAffectMyself(e);
        }
    }
}
