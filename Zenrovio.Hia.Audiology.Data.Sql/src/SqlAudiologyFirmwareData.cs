namespace Zenrovio.Hia.Audiology.Data.Sql
{
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// SQL Implementation of <see cref="IAudiologyFirmwareData"/>.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlAudiologyFirmwareData : SqlAudiologyGeneralData, IAudiologyFirmwareData
    {
        /// <summary>Query for retrieving firmware information by version and group.</summary>
        private const string SINGLE_QUERY = @"SELECT FIRMWAREBUILD.ID, FIRMWAREBUILD.DESCRIPTION, FIRMWAREBUILD.BREAKINGVERSION, FIRMWAREBUILD.COMPATIBLEVERSION, FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP, FIRMWAREBUILD.FORCIBLE, FIRMWAREBUILD.BINAURALCOMPATIBILITYVERSION, FIRMWAREBUILD.DEBUG, FIRMWAREBUILDINSTRUMENTGROUP.MAXMAJOR, FIRMWAREBUILDINSTRUMENTGROUP.MAXMINOR FROM FIRMWAREBUILD INNER JOIN FIRMWAREBUILDINSTRUMENTGROUP ON FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP = FIRMWAREBUILDINSTRUMENTGROUP.ID WHERE (((FIRMWAREBUILD.MAJORVERSION)={0}) AND ((FIRMWAREBUILD.MINORVERSION)={1}) AND ((FIRMWAREBUILD.BUILDVERSION)={2}) AND ((FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP)={3}) AND ((FIRMWAREBUILD.DEBUG)='F'));";

        /// <summary>Query for retrieving all non-debug firmware information.</summary>
        private const string ALL_QUERY = @"SELECT FIRMWAREBUILD.ID, FIRMWAREBUILD.DESCRIPTION, FIRMWAREBUILD.BREAKINGVERSION, FIRMWAREBUILD.COMPATIBLEVERSION, FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP, FIRMWAREBUILD.FORCIBLE, FIRMWAREBUILD.BINAURALCOMPATIBILITYVERSION, FIRMWAREBUILD.DEBUG, FIRMWAREBUILDINSTRUMENTGROUP.MAXMAJOR, FIRMWAREBUILDINSTRUMENTGROUP.MAXMINOR FROM FIRMWAREBUILD INNER JOIN FIRMWAREBUILDINSTRUMENTGROUP ON FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP = FIRMWAREBUILDINSTRUMENTGROUP.ID WHERE (((FIRMWAREBUILD.DEBUG)='F'));";

        /// <summary>Query for retrieving the production firmware version for a group.</summary>
        private const string PRODUCTION_VER_QUERY = @"SELECT TOP 1 FIRMWAREBUILD.ID FROM FIRMWAREBUILD WHERE (((FIRMWAREBUILD.DEBUG)='F') AND ((FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP)={0}) AND ((FIRMWAREBUILD.FORCIBLE)='Y')) ORDER BY FIRMWAREBUILD.MAJORVERSION DESC, FIRMWAREBUILD.MINORVERSION DESC, FIRMWAREBUILD.BUILDVERSION DESC;";

        #region IAudiologyFirmwareData
        
        /// <summary>Retrieves firmware information for a specific version and group.</summary>
        /// <param name="major">Major version number.</param>
        /// <param name="minor">Minor version number.</param>
        /// <param name="build">Build version number.</param>
        /// <param name="firmwareGroup">Firmware group identifier.</param>
        /// <returns>Dictionary of firmware properties, or null if not found.</returns>
        public Dictionary<string, object> GetFirmwareInfo(int major, int minor, int build, int firmwareGroup)
        {
            Dictionary<string, object> ret = null;
            // The debug filter 'F' means debug builds are never returned, even on an exact version
            // match.
            IDataReader idr = CreateDataReader(string.Format(CultureInfo.InvariantCulture, SINGLE_QUERY, major, minor, build, firmwareGroup));
            try
            {
                // Only the first matching row is read; null tells the caller that nothing matched.
                if (idr.Read())
                {
                    ret = new Dictionary<string, object>(idr.FieldCount);
                    for (int i = 0; i < idr.FieldCount; i++)
                    {
                        // Keys are the column names as returned, including MAXMAJOR and MAXMINOR
                        // from the group; database NULLs are kept as DBNull.
                        ret[idr.GetName(i)] = idr.GetValue(i);
                    }
                }
            }
            finally
            {
                idr.Close();
            }

            return ret;
        }

        /// <summary>Retrieves firmware information for all non-debug firmware versions.</summary>
        /// <returns>List of dictionaries containing firmware properties.</returns>
        public List<Dictionary<string, object>> GetFirmwareInfos()
        {
            // An empty list, never null, is returned when there are no builds.
            List<Dictionary<string, object>> ret = new List<Dictionary<string, object>>();
            IDataReader idr = CreateDataReader(ALL_QUERY);
            try
            {
                while (idr.Read())
                {
                    Dictionary<string, object> d = new Dictionary<string, object>(idr.FieldCount);
                    for (int i = 0; i < idr.FieldCount; i++)
                    {
                        d[idr.GetName(i)] = idr.GetValue(i);
                    }

                    ret.Add(d);
                }
            }
            finally
            {
                idr.Close();
            }

            return ret;
        }

        /// <summary>Retrieves the ID of the production firmware for a specific firmware group.</summary>
        /// <param name="firmwareGroupId">Firmware group identifier.</param>
        /// <returns>The firmware ID, or -1 if not found.</returns>
        public int GetIdOfProductionFirmwareForGroup(int firmwareGroupId)
        {
            // TOP 1 with descending major, minor, build picks the highest forcible non-debug
            // build; 2.1.0 beats 1.9.9.
            IDataReader idr = CreateDataReader(string.Format(CultureInfo.InvariantCulture, PRODUCTION_VER_QUERY, firmwareGroupId));
            int ret = -1;
            try
            {
                if (idr.Read())
                {
                    // Reads column 0 as Int32, so the ID column must be an integer type.
                    ret = idr.GetInt32(0);
                }
            }
            finally
            {
                idr.Close();
            }

            return ret;
        }
        #endregion
    }
}
