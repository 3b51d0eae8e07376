/*
 * Describes a firmware revision whose version is held as a string and can be changed after
 * construction.
 */
using System;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class FirmwareRevision : Item
    {
        private string m_sVersion;

        public FirmwareRevision()
        {
            // The default version is empty, so GetFirmwareConfig would throw FormatException
            // parsing it.
            m_sVersion = string.Empty;
        }

        public FirmwareRevision(int ID, string Name,string Version) :
            base(ID, Name)
        {
            m_sVersion = Version;
        }

        #region Properties

        public string Version
        {
            get { return m_sVersion;}
            set { m_sVersion = value; }
        }

        #endregion

        #region Overrides
        public override string ToString()
        {
            // Name "R" with ID 5 and version "12" yields "R (5)(12)".
            return base.ToString() + "(" + this.Version + ")";
        }
        #endregion
    }
}
