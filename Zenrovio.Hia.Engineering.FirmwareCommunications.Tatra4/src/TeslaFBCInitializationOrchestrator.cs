using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
    public class TeslaFBCInitializationOrchestrator : InspireFBCInitializationOrchestrator
    {
        /// <summary>
        /// Each name labels the entry at the same index in the success list, so the order must
        /// match the order in which the validations add their entries.
        /// </summary>
        protected override string[] SuccessFlagNames => new[]
        {
            "Noise generator level valid", // Noise generator level should be validated after stimulus extraction
            "Stimulus valid", // Stimulus must be validated after MSG finishes stimulus extraction
            "Bulk delay valid", // Bulk delay must be validated after MSG finishes calculating bulk delay
            "Impulse response valid", // Impulse response must be validated after MSG finishes calculating bulk delay
            "MSG omni improvement valid", // MSG improvement should be validated after the MSG noise cancellation test is completed
            "MSG directional improvement valid", // MSG improvement should be validated after the MSG noise cancellation test is completed
            "MSG HF directional improvement valid" // MSG improvement should be validated after the MSG noise cancellation test is completed
        };

        /// <summary>
        /// Supplies the device-specific setup used by the inherited orchestration.
        /// </summary>
        protected override FBCInitializationImpl CreateFBCInitializationImpl(InstrumentHandle handle, IFirmwareData firmwareDef)
        {
            return new TeslaFBCInitializationImpl(handle, firmwareDef);
        }
    }
}
