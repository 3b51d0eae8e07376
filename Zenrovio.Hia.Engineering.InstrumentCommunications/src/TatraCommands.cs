/*
 * Computes the acoustic sensitivity for a Tatra-platform instrument; StartAcousticToneSequence
 * assigns this value to each tone. The level is calculated from the instrument model as a single
 * response point at the rounded frequency, then reduced by a ReceiverLinearity parameter chosen by
 * frequency band. Whether the correction applies depends on whether the firmware data holds
 * ReceiverLinearity index 0, not on a firmware version as in RoxoCommands.
 * InstrumentProgrammer.GetInstrumentCommand creates this class for platform IDs 5 through 11.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using System;

namespace Zenrovio.Hia.Engineering.InstrumentCommunications
{
    /// <summary>
    /// This method is specific to Tatra
    /// </summary>
    internal class TatraCommands : InstrumentCommands
    {
        /// <summary>
        /// Constructor called from InstrumentProgrammer.
        /// See InstrumentProgrammer.GetInstrumentCommand()
        /// </summary>
        internal TatraCommands(
            IFirmwareCommands firmwareCommands,
            EngineeringInstrument engInstrument)
            : base(firmwareCommands, engInstrument)
        {
        }

        public override double GetAcousticSensitivity(double frequency)
        {
            // Rounds halves to even, so 1000.5 becomes 1000. NaN, or a value outside the int
            // range, throws OverflowException before any model work is done.
            int freq = Convert.ToInt32(frequency);
            // The same rounded integer drives both the model point and the band lookup, so the two
            // always refer to the same frequency.
            ModelElement element = new ModelElement(freq, 0);
            double ret;
            
            bool isDigitalDamper = _engInstrument.Model.ModelData.IsDigitalDamper();
            if (!isDigitalDamper)
            {
                // Calculates a new response point at this frequency and takes its Value. The
                // digital damper flag chooses between the standard and the External00
                // closed-coupler calculation types.
                ret = ((IModelCalculation)this._engInstrument.Model).CalculateResponsePoint(ModelCalculationType.OutputCurveClosedCouplerLevel, 0, element).Value;
            }
            else
            {
                ret = ((IModelCalculation)this._engInstrument.Model).CalculateResponsePoint(ModelCalculationType.OutputCurveClosedCouplerLevelExternal00, 0, element).Value;
            }
            // For example, a point value of 110 at 2000 Hz, with index 4 holding 2.5, gives 107.5.
            // When no ReceiverLinearity data exists, the result is 110.
            double linearity = GetReceiverLinearityParameterValueByFrequency(freq);

            return ret - linearity;
        }

        private double GetReceiverLinearityParameterValueByFrequency(int frequency)
        {
            // Only index 0 is tested. When it is present, the other indices are read without an
            // existence check of their own.
            if (!_engInstrument.FirmwareData.ParamExists(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 0))
            {
                return 0;
            }

            // Frequencies above 8000 match no band and leave NaN, which carries through into the
            // returned sensitivity.
            double paramValue = double.NaN;
            // The band layout matches RoxoCommands. Index 0 covers up to 250 Hz, indices 1 to 14
            // cover 500 Hz bands centred on multiples of 500, and index 15 covers 7251 to 8000.
            // For example, 5000 Hz falls in 4751 to 5250 and reads index 10.
            if (frequency <= 250)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 0);
            }
            else if (frequency > 250 && frequency <= 750)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 1);
            }
            else if (frequency > 750 && frequency <= 1250)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 2);
            }
            else if (frequency > 1250 && frequency <= 1750)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 3);
            }
            else if (frequency > 1750 && frequency <= 2250)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 4);
            }
            else if (frequency > 2250 && frequency <= 2750)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 5);
            }
            else if (frequency > 2750 && frequency <= 3250)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 6);
            }else if (frequency > 3250 && frequency <= 3750)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 7);
            }else if (frequency > 3750 && frequency <= 4250)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 8);
            }else if (frequency > 4250 && frequency <= 4750)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 9);
            }else if (frequency > 4750 && frequency <= 5250)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 10);
            }
            else if (frequency > 5250 && frequency <= 5750)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 11);
            }
            else if (frequency > 5750 && frequency <= 6250)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 12);
            }
            else if (frequency > 6250 && frequency <= 6750)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 13);
            }
            else if (frequency > 6750 && frequency <= 7250)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 14);
            }
            else if (frequency > 7250 && frequency <= 8000)
            {
                paramValue = _engInstrument.FirmwareData.GetParamValue(MemoryTypeID.ReceiverLinearity, ParamIdentifier.DEFAULT, 15);
            }
            
            return paramValue;
        }

    }
}
