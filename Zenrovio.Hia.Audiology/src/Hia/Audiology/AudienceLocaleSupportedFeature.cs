// @brief   This class houses code that compares DateTime against DateTime set for a particular feature
//          becoming available.

using System;
using System.IO;

namespace Zenrovio.Hia.Audiology
{
    public static class AudienceLocaleSupportedFeature
    {
        /// <summary>
        /// Public and replaceable, so swapping this provider changes the current date that
        /// CPEDSupported uses for every caller in the process.
        /// </summary>
        public static ICurrentDateTimeProvider Today = new CurrentDateTimeProvider();

        /// <summary>
        /// Checks in order: a compatible platform and firmware pass; otherwise any date after the
        /// availability date passes; before it, only a null firmware version or major version 0
        /// passes. E.g. platform 6 with firmware 2.6.10 is false before the date and true after it.
        /// </summary>
        public static bool CPEDSupported(Int32 platform, Version firmwareVersion = null)
        {
            if (IsCompatibleCPEDVersion(platform, firmwareVersion)) { return true; }

            var features = new DateDrivenFeatures();
            var availabilityDate = features.DateTimeOfFeature(DateDrivenFeatures.Feature.CPEDAvailable);
            var today = Today.Now;
            
            if (today > availabilityDate) { return true; }
            if (firmwareVersion == null) { return true; }
            if (firmwareVersion != null && firmwareVersion.Major == 0) { return true; }

            return false;
        }

        /// <summary>
        /// Platform 6 needs major 2 with minor 6 or 7 at build 50 or above, or any minor above 7:
        /// 2.6.49 fails, while 2.6.50 and 2.8.0 pass. A two-part version such as 2.7 has Build -1
        /// and fails. Platform 8 accepts any non-null version.
        /// </summary>
        public static bool IsCompatibleCPEDVersion(Int32 platform, Version firmwareVersion)
        {
            if (firmwareVersion != null && firmwareVersion.Major == 2 && platform == 6)
            {
                if ((firmwareVersion.Minor == 6 && firmwareVersion.Build >= 50) ||
                    (firmwareVersion.Minor == 7 && firmwareVersion.Build >= 50) ||
                    (firmwareVersion.Minor > 7))
                {
                    return true;
                }
            }
            else if(firmwareVersion != null && platform == 8)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only composes the path under the local application data folder; it neither creates nor
        /// checks the file.
        /// </summary>
        public static string DisplayCPEDPath()
        {
            string localApplicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string zenrovioFolder = Path.Combine(localApplicationDataFolder, "Zenrovio Laboratories");
            string inspireFolder = Path.Combine(zenrovioFolder, "InspireOS");
            string cpedFolder = Path.Combine(inspireFolder, "DisplayCPED.txt");
            return cpedFolder;
        }
    }
}
