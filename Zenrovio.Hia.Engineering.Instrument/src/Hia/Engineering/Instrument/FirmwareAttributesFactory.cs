/*
 * Builds firmware attribute providers by loading the implementation registered for a platform
 * firmware revision and handing it the firmware data.
 */
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Instrument
{
    public class FirmwareAttributesFactory
    {
		public static IFirmwareAttributes Create(IFirmwareData firmwareData)
		{
			int platformVersion = -1;

			FirmwareConfig firmwareConfig = firmwareData.FirmwareConfig;
			// The four firmware config values select a matching platform firmware revision id.
			// That id is then looked up as the Id in the FirmwareAttributes.config entries.
			platformVersion = CommonEngineeringInstrumentFunctions.GetMatchingPlatformFirmwareRevisionID(firmwareConfig.FirmwareID, firmwareConfig.FirmwareDatabaseVersion, firmwareConfig.PlatformID, firmwareConfig.PlatformVersion);

			IFirmwareAttributes fa = (IFirmwareAttributes)(CommonEngineeringInstrumentFunctions.LoadAssembly("FirmwareAttributes.config", "FirmwareAttributes.xsd", "PlatformFirmwareRevisions", "PlatformFirmwareRevision", "Id", platformVersion.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, null));

			// The loaded object must also implement IFirmwareAttributesInitialization; it receives
			// the firmware data before being returned.
			IFirmwareAttributesInitialization fainit = (IFirmwareAttributesInitialization)(object)fa;
			fainit.SetFirmwareData(firmwareData);
			return fa;
		}

		/// <summary>
		/// The instrument config argument is not used; this overload forwards to the one above.
		/// </summary>
		public static IFirmwareAttributes Create(IEngineeringInstrumentConfig engineerInstrConfig, IFirmwareData firmwareDefinition)
		{
			return FirmwareAttributesFactory.Create(firmwareDefinition);
		}
    }
}
