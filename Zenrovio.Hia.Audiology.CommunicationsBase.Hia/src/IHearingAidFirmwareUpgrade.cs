/*
 * Defines the field-upgrade contract. GetHAFirmwareFieldUpgradeInfo builds an
 * HAFirmwareFieldUpgradeInfo from the handle, fitting data, configuration, version, demo flag and
 * CROS type. That info is then passed, with a HIAProgrammingService and instrument, to either the
 * firmware-upgrade or the tier-update run method, and both return PostFirmwareUpgradeAidInfo.
 * CancelOperation takes no arguments.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public interface IHearingAidFirmwareUpgrade
    {
        HAFirmwareFieldUpgradeInfo GetHAFirmwareFieldUpgradeInfo(IAudiologyInstrumentHandle aiHandle, 
            IFittingMda fittingMda,
            AudiologyInstrumentConfig instrumentConfig, 
            System.Version instrumentVersion, 
            bool isDemoUnit, 
            CrosBiCrosDeviceType crosType);

        /// <summary>
        /// sourceFirmwareWirelessAppId may be null. BestFitPrefs is typed object, so its contents
        /// get no compile-time checking.
        /// </summary>
        PostFirmwareUpgradeAidInfo RunHAFirmwareUpgradeOperation(HIAProgrammingService hps,
            Side side, 
            HAFirmwareFieldUpgradeInfo upgradeInfo, 
            Zenrovio.Hia.Audiology.Communications.Instrument instrument, 
            int? sourceFirmwareWirelessAppId,
            uint productUpgradeRequest, 
            object BestFitPrefs,
            string partnerDeviceSerialNumber);

        PostFirmwareUpgradeAidInfo RunHATierUpdateOperation(HIAProgrammingService hps,
            Side side, 
            HAFirmwareFieldUpgradeInfo upgradeInfo, 
            Zenrovio.Hia.Audiology.Communications.Instrument instrument, 
            int? sourceFirmwareWirelessAppId,
            uint TierUpdateRequest);

        void CancelOperation();
    }
}
