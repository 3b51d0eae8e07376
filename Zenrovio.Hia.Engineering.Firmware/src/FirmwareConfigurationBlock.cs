/*
 * Holds the identifying numbers of a firmware build (platform, platform version, firmware, major
 * and minor release) plus a database id, and checks the first five against fixed ranges. The
 * checked constructor and the property setters apply the same ranges. The parameterless
 * constructor skips the checks. ToString renders the five checked values and leaves out the
 * database id.
 */
using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// A Class that wraps the firmware configuration block.
    /// </summary>
    public class FirmwareConfigurationBlock
    {
        int m_platformID;
        int m_platformVersion;
        int _firmwareID;
        int m_firmwareReleaseMajor;
        int m_firmwareReleaseMinor;
        int m_firmwareDatabaseId;

        public FirmwareConfigurationBlock()
        {
            // Int32.MinValue lies outside every accepted range, so it marks a value as not yet
            // assigned; ToString would print it as -2147483648.
            m_platformID = Int32.MinValue;
            m_platformVersion = Int32.MinValue;
            m_firmwareReleaseMajor = Int32.MinValue;
            m_firmwareReleaseMinor = Int32.MinValue;
            m_firmwareDatabaseId = Int32.MinValue;
        }

        public FirmwareConfigurationBlock(int platformId, int platformVersion, int firmwareId, int firmwareReleaseMajor, int firmwareReleaseMinor)
        {
            // Accepted ranges, all inclusive: platform 1–255, platform version 0–7, firmware 1–31,
            // major 0–4096, minor 0–15; the first failing argument is named in the exception.
            if (platformId < 1 || platformId > 255)
                throw new ArgumentOutOfRangeException("platformId");
            if (platformVersion < 0 || platformVersion > 7)
                throw new ArgumentOutOfRangeException("platformVersion");
            if (firmwareId < 1 || firmwareId > 31)
                throw new ArgumentOutOfRangeException("firmwareId");
            if (firmwareReleaseMajor < 0 || firmwareReleaseMajor > 4096)
                throw new ArgumentOutOfRangeException("firmwareReleaseMajor");
            if (firmwareReleaseMinor < 0 || firmwareReleaseMinor > 15)
                throw new ArgumentOutOfRangeException("firmwareReleaseMinor");

            m_platformID = platformId;
            m_platformVersion = platformVersion;
            _firmwareID = firmwareId;
            m_firmwareReleaseMajor = firmwareReleaseMajor;
            m_firmwareReleaseMinor = firmwareReleaseMinor;
            // The database id is not a constructor argument; it stays Int32.MinValue until
            // FirmwareDatabaseId is set.
            m_firmwareDatabaseId = Int32.MinValue;
        }

        public int PlatformID {
            get { return m_platformID; }
            // Setters keep the constructor's ranges but throw OverflowException instead of
            // ArgumentOutOfRangeException, so callers must handle both types.
            set { if (value < 1 || value > 255) { throw new OverflowException(); } m_platformID = value; }
        }
        public int PlatformVersion {
            get { return m_platformVersion; }
            set { if (value < 0 || value > 7) { throw new OverflowException(); } m_platformVersion = value;  }
        }
        public int FirmwareID {
            get { return _firmwareID; }
            set { if (value < 1 || value > 31) { throw new OverflowException(); } _firmwareID = value; }
        }
        public int FirmwareReleaseMajor {
            get { return m_firmwareReleaseMajor; }
            set { if (value < 0 || value > 4096) { throw new OverflowException(); } m_firmwareReleaseMajor = value; }
        }
        public int FirmwareReleaseMinor {
            get { return m_firmwareReleaseMinor; }
            set { if (value < 0 || value > 15) { throw new OverflowException(); } m_firmwareReleaseMinor = value; }
        }
        public int FirmwareDatabaseId {
            get { return m_firmwareDatabaseId; }
            // Unchecked: any int is accepted.
            set { m_firmwareDatabaseId = value; }
        }
        public override string ToString()
        {
            // Invariant culture keeps locale formatting out, e.g. platform 12, version 3, firmware
            // 5, release 100.2 gives FirmwareConfigurationBlock(12,3,5,100,2).
            return string.Format("FirmwareConfigurationBlock({0},{1},{2},{3},{4})", m_platformID.ToString(CultureInfo.InvariantCulture), m_platformVersion.ToString(CultureInfo.InvariantCulture), _firmwareID.ToString(CultureInfo.InvariantCulture), m_firmwareReleaseMajor.ToString(CultureInfo.InvariantCulture), m_firmwareReleaseMinor.ToString(CultureInfo.InvariantCulture));
        }

    }
}
