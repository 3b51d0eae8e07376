/*
 * Model contract that joins the calculation methods with a change event, a curve cache, model and
 * firmware data, calls that report one parameter change or a batch of them for a memory, and a
 * state dump for the chosen memories.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument
{
    public interface IModel : IModelCalculation
    {
        event ModelChangedEventHandler ModelChanged;

        ModelCurveCache ModelCurveCache { get; }

        ModelData ModelData { get; }

        FirmwareDefinition FirmwareDefinition { get; }

        IFirmwareData FirmwareData { get; }
        void ParameterHasChanged(MemoryTypeID memoryTypeID, ParamIdentifier paramId);
        void ParametersHaveChanged(MemoryTypeID memoryTypeID, ParameterStates paramStates);
        ModelState[] DumpModelState(params int[] memories);
    }
}
