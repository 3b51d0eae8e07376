/*
 * Setup contract for a model: it receives model data, firmware data and its engineering
 * instrument, hands that instrument back, and exposes a delegate invocation list.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Instrument
{
    public interface IModelInitialization
    {
        void SetModelData(ModelData modelData);

        void SetFirmwareData(IFirmwareData firmwareDefinition);
        void SetEngineeringInstrument(EngineeringInstrument engineeringInstrument);

        EngineeringInstrument GetEngineeringInstrument();

        Delegate[] GetInvocationList();
    }
}
