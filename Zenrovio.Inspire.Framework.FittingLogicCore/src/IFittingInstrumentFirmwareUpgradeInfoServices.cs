/*
 * Returns the firmware field-upgrade information of a fitting instrument.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IFittingInstrumentFirmwareUpgradeInfoServices
    {
        Zenrovio.Hia.Audiology.Instrument.HAFirmwareFieldUpgradeInfo GetUpgradeInfo();
    }
}
