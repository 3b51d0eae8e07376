/*
 * Reports whether a hearing instrument's firmware memory records a requested set of calibrations
 * as done. DoesInstrumentHaveCalibrations first checks that the firmware has user input memory and
 * returns null if it does not. It then checks that the firmware supports the requested
 * calibrations, throwing AudiologyException if not. Finally it tests each requested flag through a
 * private property, returning false at the first one not done. Each property reads a single
 * instrument parameter at index 0 and compares it to a fixed value.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    using System;
    using System.Linq;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Engineering;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Instrument;

    internal class HIACommonInstrumentCalibration
    {
        private EngineeringInstrument instrument;

        internal HIACommonInstrumentCalibration(EngineeringInstrument instrument)
        {
            this.instrument = instrument;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first requested calibration that is not
        /// done. Example: for InputStage | OutputStage, with the input flag at 1 and the output
        /// flag at 0, the first check passes and the second returns false. If every requested check
        /// passes, the result is true.
        /// </summary>
        internal bool? DoesInstrumentHaveCalibrations(CalibrationType calibrations)
        {
            if (instrument.FirmwareData.GetMemoryTypes().Contains(MemoryTypeID.MEM_USER_INPUT))
            {
                // Validation runs before any parameter is read. An unsupported Real Ear or Dual
                // Omni request therefore throws even when an earlier calibration check would have
                // returned false.
                ValidateCalibrations(calibrations);

                if (calibrations.HasFlag(CalibrationType.InputStage) && IsInputStageCalibrated == false)
                {
                    return false;
                }

                if (calibrations.HasFlag(CalibrationType.OutputStage) && IsOutputStageCalibrated == false)
                {
                    return false;
                }

                if (calibrations.HasFlag(CalibrationType.ArtifactCancelationCalibration) && IsArtifactCancellationCalibrated == false)
                {
                    return false;
                }

                if (calibrations.HasFlag(CalibrationType.DirectionalCompensation) && HasAnyDirectionalCompensationBeenDone == false)
                {
                    return false;
                }

                if (calibrations.HasFlag(CalibrationType.ManualCalibration) && IsManuallyCalibrated == false)
                {
                    return false;
                }

                if (calibrations.HasFlag(CalibrationType.DualOmniMismatch) && IsDualOmniCalibrated == false)
                {
                    return false;
                }

                if (calibrations.HasFlag(CalibrationType.RealEarMeasurmentCalibrated) && IsRealEarMeasurementCalibrated == false)
                {
                    return false;
                }
                return true;
            }
            // Null means the firmware has no user input memory, so the question cannot be
            // answered. Callers must treat null differently from false.
            return null;
        }

        /// <summary>
        /// Each check confirms that the location read by the matching property exists. Real Ear
        /// needs the rear DAP log memory type, and Dual Omni needs the test box parameter in user
        /// input memory at index 0.
        /// </summary>
        private void ValidateCalibrations(CalibrationType calibrations)
        {
            if (calibrations.HasFlag(CalibrationType.RealEarMeasurmentCalibrated) && instrument.FirmwareData.GetMemoryTypes().Contains(MemoryTypeID.MEM_REAR_DAP_LOG) == false)
            {
                throw new AudiologyException("Aid does not support Real Ear Measurement.");
            }

            if (calibrations.HasFlag(CalibrationType.DualOmniMismatch) && instrument.FirmwareData.ParamExists(MemoryTypeID.MEM_USER_INPUT, ParamIdentifier.PI_TEST_BOX_CAL, 0) == false)
            {
                throw new AudiologyException("Aid does not support Dual Omni Mic Calibration.");
            }
        }

        private bool IsInputStageCalibrated
        {
            get
            {
                // Only a value of exactly 1 counts as calibrated. Any other value, including
                // nonzero ones such as 2, reads as not calibrated.
                return instrument.GetInstrumentParameter(MemoryTypeID.MEM_USER_INPUT, ParamIdentifier.PI_INP_SENS_CAL_FLAG, 0) == 1;
            }
        }

        private bool IsOutputStageCalibrated
        {
            get
            {
                return instrument.GetInstrumentParameter(MemoryTypeID.MEM_USER_INPUT, ParamIdentifier.PI_OUT_SENS_CAL_FLAG, 0) == 1;
            }
        }

        private bool IsArtifactCancellationCalibrated
        {
            get
            {
                return instrument.GetInstrumentParameter(MemoryTypeID.MEM_USER_INPUT, ParamIdentifier.PI_CIC_CAL_FLAG, 0) == 1;
            }
        }

        private bool HasAnyDirectionalCompensationBeenDone
        {
            get
            {
                // Unlike the other checks, any nonzero value in either port flag counts. Example:
                // front 0 and rear 2 gives true.
                return (instrument.GetInstrumentParameter(MemoryTypeID.MEM_USER_INPUT, ParamIdentifier.PI_FRONT_PORT_COMP_FLAG, 0) != 0)
                    || (instrument.GetInstrumentParameter(MemoryTypeID.MEM_USER_INPUT, ParamIdentifier.PI_REAR_PORT_COMP_FLAG, 0) != 0);
            }
        }

        private bool IsManuallyCalibrated
        {
            get
            {
                return instrument.GetInstrumentParameter(MemoryTypeID.MEM_USER_INPUT, ParamIdentifier.PI_USER_MIC_CAL_FLAG, 0) == 1;
            }
        }

        private bool IsDualOmniCalibrated
        {
            get
            {
                return instrument.GetInstrumentParameter(MemoryTypeID.MEM_USER_INPUT, ParamIdentifier.PI_TEST_BOX_CAL, 0) == 1;
            }
        }

        private bool IsRealEarMeasurementCalibrated
        {
            get
            {
                // This parameter is read from rear DAP log memory rather than user input memory,
                // which is why ValidateCalibrations checks that this memory type exists.
                return instrument.GetInstrumentParameter(MemoryTypeID.MEM_REAR_DAP_LOG, ParamIdentifier.PI_PAT_DIRECT_APPLY, 0) == 1;
            }
        }
    }
}
