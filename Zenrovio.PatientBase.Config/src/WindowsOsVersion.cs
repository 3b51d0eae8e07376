using System;
using Microsoft.Win32;

namespace Zenrovio.PatientBase.Config
{
    /// <summary>
    /// Picks the patient base SQL Server instance and its data folder for the Windows version:
    /// the 2019 instance from Windows 10, the 2014 instance from Windows 8, else the first
    /// (2008) instance. Folder names and instance names are those LocalSqlServersMetadata looks
    /// for ("Data", "Data_2014", "Data_2019"; "PATIENTBASE", "PATIENTBASE_2014" and
    /// "PATIENTBASE_2019" under "(local)\", whose service accounts the attach step names).
    /// PBDataFolder is a format string whose {0} is the patient base config folder.
    /// </summary>
    internal static class WindowsOsVersion
    {
        // Windows 10 and later tell a program without a manifest 6.2; the registry holds their real major version
        private static readonly Version OsVersion = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentMajorVersionNumber", null) is int major
            ? new Version(major, 0) : Environment.OSVersion.Version;

        public static string PBDataFolder
        {
            get
            {
                if (OsVersion.Major >= 10)
                    return @"{0}\Data_2019";
                if (OsVersion >= new Version(6, 2))
                    return @"{0}\Data_2014";
                return @"{0}\Data";
            }
        }

        public static string SqlServerInstanceName
        {
            get
            {
                if (OsVersion.Major >= 10)
                    return @"(local)\PATIENTBASE_2019";
                if (OsVersion >= new Version(6, 2))
                    return @"(local)\PATIENTBASE_2014";
                return @"(local)\PATIENTBASE";
            }
        }
    }
}
