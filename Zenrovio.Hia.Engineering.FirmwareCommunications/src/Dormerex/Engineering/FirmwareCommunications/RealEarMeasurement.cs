/*
 * Declares the contract for a real ear measurement run: control data that checks itself through
 * Validate, and an orchestrator that runs on one instrument with its definition and protocol and
 * can be cancelled.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;


namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    public interface IREMControlParameterData
    {
        void Validate();
    }

    public interface IREMOrchestrator
    {
        void Run(IREMControlParameterData controlData, InstrumentHandle instrumentHandle,
            IFirmwareData firmwareDefinition, IFirmwareProtocol firmwareProtocol);

        void CancelOperation();
    }

}
