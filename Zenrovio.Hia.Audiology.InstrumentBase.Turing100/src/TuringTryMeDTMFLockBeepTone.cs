/*
 * Turing versions of the DTMF unlock tone adjustments, which also drive the noise monitor blocking
 * warning. The level adjustment writes the blocking warning and blocking speech levels after the
 * base parameters. The frequency adjustment registers the blocking warning parameters as a second
 * set for the base class to use.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments
{
    /// <summary>
    ///     Also sets the firmware parameters Noise Monitor — Blocking Warning Level and Blocking Speech Level
    /// </summary>
    public class HIATuringDTMFUnlockBeepToneLevel : HIADTMFUnlockBeepToneLevel
    {
            /// <summary>
            /// Runs the base writes first, then writes the blocking levels at index 0 for the same
            /// position and taper. The returned position is discarded, so e.NewPosition is not
            /// changed by this second write.
            /// </summary>
            protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
            {
                base.ChangeThingsThatAffectMyself_AdditionalParameters(e);
                this.SetInstrumentIndicatorLevel(0, e.NewPosition, Taper, ParamIdentifierAcoustic.NoiseMonitorBlockingWarningLevelAcoustic,
                    ParamIdentifierAcoustic.NoiseMonitorBlockingSpeechLevelAcoustic, ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType);
            }
    }

    /// <summary>
    ///     This is the firmware parameter Noise Monitor — Blocking Warning Frequency
    /// </summary>
    public class HIATuringDTMFUnlockBeepToneFrequency : HIADTMFUnlockBeepToneFrequency
    {
        /// <summary>
        /// Fills in the fields ending in 2, which name the second parameter set: frequency, tone
        /// level, AS tone and speech level for the blocking warning.
        /// </summary>
        public HIATuringDTMFUnlockBeepToneFrequency() : base()
        {
            this.m_frequencyFirmwareParameter2 = ParamIdentifier.Noise_Monitor__Blocking_Warning_Frequency_Index;
            this.m_acousticLevelFirmwareParameter2 = ParamIdentifierAcoustic.NoiseMonitorBlockingWarningLevelAcoustic;
            this.m_asToneParameter2 = ParamIdentifier.Noise_Monitor__Blocking_Warning_AS_Tone_Index;
            this.m_speechIndexParameter2 = ParamIdentifier.Noise_Monitor__Blocking_Speech_Level_Index;
            this.m_speechLevelParameter2 = ParamIdentifierAcoustic.NoiseMonitorBlockingSpeechLevelAcoustic;
        }
    }
}
