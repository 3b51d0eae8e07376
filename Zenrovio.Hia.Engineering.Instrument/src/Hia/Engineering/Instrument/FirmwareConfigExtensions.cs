/*
 * Reports engineering identity V16 support when the DisableMDAv16Support app setting is absent,
 * empty or false, and PlatformID is at least 8 but not 12.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    using Zenrovio.Hia.Engineering.Firmware;
    using System;
    using System.Configuration;

    public static class FirmwareConfigExtensions
    {
        public static bool SupportsEngineeringIdentityV16(this FirmwareConfig config)
        {
            bool supportDisabled = false;
            string disableSetting = ConfigurationManager.AppSettings["DisableMDAv16Support"];
            if (!string.IsNullOrEmpty(disableSetting))
            {
                // bool.Parse accepts only "true" or "false" (case-insensitive, surrounding
                // whitespace ignored); any other text throws FormatException.
                supportDisabled = bool.Parse(disableSetting);
            }
            // For example PlatformID 8 or 15 gives true, while 7 or 12 gives false, and a setting
            // of "True" gives false for every platform.
            return (!supportDisabled && ((config.PlatformID >= 8) && (config.PlatformID != 12)));
        }
    }
}
