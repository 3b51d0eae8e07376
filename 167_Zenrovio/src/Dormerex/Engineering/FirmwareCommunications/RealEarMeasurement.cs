using Zenrovio.Dormerex.Engineering.Firmware;
using Zenrovio.Dormerex.Engineering.Firmware.Memory;
using Zenrovio.Dormerex.Engineering.Firmware.Interfaces;


namespace Zenrovio.Dormerex.Engineering.FirmwareCommunications
{
    /// <summary>
    /// Validate is called on the control data before a REM run uses it.
    /// </summary>
    public interface IREMControlParameterData
    {
        void Validate();
    }

    public interface IREMOrchestrator
    {
        /// <summary>
        /// Runs one real-ear measurement on a single instrument through the given protocol.
        /// </summary>
        void Run(IREMControlParameterData controlData, InstrumentHandle instrumentHandle,
            IFirmwareData firmwareDefinition, IFirmwareProtocol firmwareProtocol);

        void CancelOperation();
    }

}
