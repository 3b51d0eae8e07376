/*
 * Declares the setup calls that give an acoustic parameter translator its model and its firmware
 * data.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Instrument
{
    public interface IAcousticParameterTranslatorInitialization
    {
        void SetModel(IModel model);
        void SetFirmwareData(IFirmwareData firmwareDefinition);
    }
}
