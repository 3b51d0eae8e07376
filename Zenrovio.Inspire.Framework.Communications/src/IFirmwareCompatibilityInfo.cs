using System;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Encapsulates what firmware versions can be upgraded to for an instrument.
    /// </summary>
    public interface IFirmwareCompatibilityInfo
    {
        /// <summary>
        /// Gets or sets the current firmware version of the device.
        /// </summary>
        Version CurrentFirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets whether or not a firmware upgrade is available.
        /// </summary>
        Boolean IsUpgradeAvailable { get; set; }

        /// <summary>
        /// If the firmware is upgraded, this is the firmware version the device will have.
        /// </summary>
        Version PostUpgradeFirmwareVersion { get; set; }

        /// <summary>
        /// Gets the firmware version after upgrade is applied.
        /// If no upgrade available, this is the current FW version.
        /// </summary>
        /// <returns>Firmware version after upgrade is applied</returns>
        Version GetFirmwareVersionAfterUpgradeIfAvailable();
    }
}
