/*
 * Computes the acoustic sensitivity for a Roxo-platform instrument at a given frequency;
 * InstrumentCommands.StartAcousticToneSequence writes this value into each tone of a sequence. The
 * value is a closed-coupler output level looked up from the model's stored LinearOutputCurve
 * results, minus a receiver correction from the ReceiverEmpiricalData parameters of the firmware
 * data. The correction is chosen by mapping the frequency to one of sixteen parameter indices. It
 * is skipped for firmware definitions older than v12.10.0.5.
 * InstrumentProgrammer.GetInstrumentCommand creates this class for platform ID 12.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using System;

namespace Zenrovio.Hia.Engineering.InstrumentCommunications
{
    /// <summary>
    /// This method is specific to Roxo
    /// </summary>
    internal class RoxoCommands : InstrumentCommands
    {
        /// <summary>
        /// Constructor called from InstrumentProgrammer.
        /// See InstrumentProgrammer.GetInstrumentCommand()
        /// </summary>
        internal RoxoCommands(
            IFirmwareCommands firmwareCommands,
            EngineeringInstrument engInstrument)
            : base(firmwareCommands, engInstrument)
        {
        }

        public override double GetAcousticSensitivity(double frequency)
        {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
            // neighbour. So 999.5 becomes 1000, and 250.5 becomes 250, which stays in index 0.
            // NaN, or a value outside the int range, throws OverflowException.
            int freq = Convert.ToInt32(frequency);
            double ret;
                                     
            // The digital damper flag only picks which closed-coupler calculation type is read.
            // Both branches pass the same LinearOutputCurve key, the same frequency and the same
            // -999 value.
            bool isDigitalDamper = _engInstrument.Model.ModelData.IsDigitalDamper();
            if (!isDigitalDamper)
            {
                // The level is looked up from stored model results through GetResultValue, whereas
                // TatraCommands calculates a response point. The model must implement
                // IModelCalculation, or this cast throws InvalidCastException.
                ret = ((IModelCalculation)_engInstrument.Model).GetResultValue(
                        ModelCalculationType.OutputCurveClosedCouplerLevel,
                        MemoryTypeID.LinearOutputCurve,
                        freq,
                        -999d);
            }
            else
            {
                ret = ((IModelCalculation)_engInstrument.Model).GetResultValue(
                    ModelCalculationType.OutputCurveClosedCouplerLevelExternal00,
                    MemoryTypeID.LinearOutputCurve,
                    freq,
                    -999d);
            }
            // A correction of 0, as on older firmware, leaves the model level unchanged. A NaN
            // correction, for any frequency above 8000, makes the whole result NaN.
            double linearity = GetReceiverLinearityParameterValueByFrequency(freq);
            
            return ret - linearity;
        }

        /// <summary>
        /// Maps an integer frequency to a ReceiverEmpiricalData index. Index 0 covers everything up
        /// to 250 Hz, including zero and negative values. Indices 1 to 14 cover 500 Hz bands
        /// centred on 500, 1000 and so on up to 7000 Hz, and index 15 covers 7251 to 8000. For
        /// example, 3000 Hz falls in 2751 to 3250 and reads index 6. The lower-bound tests repeat
        /// what earlier branches already exclude, so only the upper bounds decide the band.
        /// </summary>
        private double GetReceiverLinearityParameterValueByFrequency(int frequency)
        {

            //For EDENY-BTB (pidn 804_833_07_1).using linearity , receiver calibration parameter should only be read for fw >= 12.10.0.5
            //For enabling more real like look for 60dB AuX Sequence
            if (_engInstrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.v12_10_0_5) < 0)
            {
                return 0;
            }

            // NaN stays as the result for any frequency above 8000, because no branch assigns a
            // value there.
            double paramValue = double.NaN;
            if (frequency <= 250)
            {
                 // Every branch reads with the DEFAULT identifier; only the index differs.
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 0);
            }
            else if (frequency > 250 && frequency <= 750)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 1);
            }
            else if (frequency > 750 && frequency <= 1250)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 2);
            }
            else if (frequency > 1250 && frequency <= 1750)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 3);
            }
            else if (frequency > 1750 && frequency <= 2250)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 4);
            }
            else if (frequency > 2250 && frequency <= 2750)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 5);
            }
            else if (frequency > 2750 && frequency <= 3250)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 6);
            }
            else if (frequency > 3250 && frequency <= 3750)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 7);
            }
            else if (frequency > 3750 && frequency <= 4250)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 8);
            }
            else if (frequency > 4250 && frequency <= 4750)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 9);
            }
            else if (frequency > 4750 && frequency <= 5250)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 10);
            }
            else if (frequency > 5250 && frequency <= 5750)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 11);
            }
            else if (frequency > 5750 && frequency <= 6250)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 12);
            }
            else if (frequency > 6250 && frequency <= 6750)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 13);
            }
            else if (frequency > 6750 && frequency <= 7250)
            {
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 14);
            }
            else if (frequency > 7250 && frequency <= 8000)
            {
                 // This last band is 750 Hz wide rather than 500, and it ends at 8000.
                 paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverEmpiricalData
                                                                        , ParamIdentifier.DEFAULT
                                                                        , 15);
            }

            return paramValue;
        }
    }
}
