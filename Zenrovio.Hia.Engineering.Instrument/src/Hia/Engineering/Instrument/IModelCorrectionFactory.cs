/*
 * Builds an IModelCorrection, which gives acoustic gain by frequency and level.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    public interface IModelCorrectionFactory
    {
        IModelCorrection BuildFirmware();        
    }
}
