/*
 * Adjusts, for one firmware family, which memory blocks hold each instrument content type, and
 * drives the calibration tone generator. CreateContentTypeMapping takes the table built by the
 * base class and overwrites selected slots, so any content type not touched here keeps its base
 * mapping. SetFrequencyAndLevel writes a series of white-noise parameters into the CalibU3v1 block
 * of the engineering instrument behind the audiology instrument.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Implementation support for the tesla firmware definition.
    /// </summary>
    public class TeslaFirmwareDefinitionSupport : IstanbulIndriInchwormFirmwareDefinitionSupport
    {
        /// <summary>
        /// Returns a jagged array indexed by the integer value of an InstrumentContentIdentifiers
        /// member, where each slot lists the memory types for that content. Derived classes call
        /// this and overwrite slots again, so the last assignment along the chain wins.
        /// </summary>
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            var MemoryTypeByInstrumentContentType = base.CreateContentTypeMapping();

            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.TelecoilCalibration] = new[] { MemoryTypeID.TelecoilCalibration };
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.TelecoilParameter] = new[] { MemoryTypeID.Telecoil }; //b8
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.IBSParameters] = new[] { MemoryTypeID.Telecoil }; //b8
            // A null slot replaces whatever the base table held for these three content types.
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.AccessoryTypes] = null; //Does not exist
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.AccessoryEMC] = null; //Does not exist
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.DoubleMicState] = null; //Does not exist
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.CalibrationParameters] = new[] { MemoryTypeID.CalibU3v1 };
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.WhiteNoiseParameters] = new[] { MemoryTypeID.WhiteNoiseParameters};
            // Sweep parameters share the WhiteNoiseParameters block with plain white noise.
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.WhiteNoiseSweepParameters] = new[] { MemoryTypeID.WhiteNoiseParameters};
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.AudiologyIdentityMda] = new[] { MemoryTypeID.IdentityU12v1 };
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.Fonts] = new[] { MemoryTypeID.Fonts };
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.Noah] = new[] { MemoryTypeID.NoahC0 };
            return MemoryTypeByInstrumentContentType;
        }

        public override void SetFrequencyAndLevel(int Frequency, double Level)
        {
            // AudiologyInstrument must be an HIAInstrument, or the cast throws
            // InvalidCastException before any parameter is written.
            EngineeringInstrument instrument = ((HIAInstrument)AudiologyInstrument).EngineeringInstrument;

            // Sweep settings are written with the sweep left disabled, and the target DSP channel
            // is still derived from the requested frequency by the instrument.
            instrument.SetParamValue(MemoryTypeID.CalibU3v1, ParamIdentifier.WN_SweepRiseFall_ms, 0);
            instrument.SetParamValue(MemoryTypeID.CalibU3v1, ParamIdentifier.WN_SweepMinLevel_dB, 1);
            instrument.SetParamValue(MemoryTypeID.CalibU3v1, ParamIdentifier.WN_SweepTargetDSPChannel, ((HIAInstrument)AudiologyInstrument).GetDSPChannelFromFrequency(Frequency));
            instrument.SetParamValue(MemoryTypeID.CalibU3v1, ParamIdentifier.WN_SweepTargetChannelTimb_u8, 0);
            instrument.SetParamValue(MemoryTypeID.CalibU3v1, ParamIdentifier.WN_SweepEnable_uo, 0);

            // Noise and tone flags are set to 1, then the frequency in Hz, and last the level
            // through the acoustic parameter overload.
            instrument.SetParamValue(MemoryTypeID.CalibU3v1, ParamIdentifier.WN_Noise_uo, 1);
            instrument.SetParamValue(MemoryTypeID.CalibU3v1, ParamIdentifier.WN_Tone_uo, 1);
            instrument.SetParamValue(MemoryTypeID.CalibU3v1, ParamIdentifier.WN_Frequency_Hz, Frequency);
            instrument.SetParamValue(MemoryTypeID.CalibU3v1, ParamIdentifierAcoustic.WN_SPL_dB, 0, Level, true);
        }
    }



}
