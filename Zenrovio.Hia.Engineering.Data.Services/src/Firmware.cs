/*
 * Describes a firmware item with an integer version and the platform it belongs to. Both are set
 * by the full constructor and are read-only afterwards.
 */
using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class Firmware : Item
    {
        private Platform m_oPlatform;
        private int m_iVersion;

        public Firmware()
        {
        }

        public Firmware(int ID, String Name, int version, Platform platform) :
            base(ID, Name)
        {
            m_oPlatform = platform;
            m_iVersion = version;
        }

        #region Properties

        public int Version
        {
            get { return m_iVersion; }
        }

        public Platform Platform
        {
            get { return m_oPlatform; }
        }

        #endregion

        #region Overrides
        public override string ToString()
        {
            // Calls Platform.ToString, so a platform must be present; the parameterless
            // constructor leaves it null. The version is formatted with the invariant culture.
            return base.ToString() + "(Platform:" + this.Platform.ToString() + ")(Version:"+this.Version.ToString(CultureInfo.InvariantCulture)+")";
        }
        #endregion
    }
}
