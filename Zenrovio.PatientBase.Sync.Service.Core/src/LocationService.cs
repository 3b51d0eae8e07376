/*
 * Resolves a database connection string for a company by asking the location service where its
 * database lives. The type of the returned location record picks the path. A server name is
 * formatted into a decrypted cloud connection template. A connection string is used as given, or
 * decrypted first. Any failure is traced and yields an empty string, so callers must check for
 * empty rather than catch.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Security;
using Zenrovio.PatientBase.Sync.Diagnostics;
using Zenrovio.PatientBase.Sync.Service.Properties;

namespace Zenrovio.PatientBase.Sync.Service
{
    /// <summary>
    /// This class handles the communication requirements with the Location 
    /// Service
    /// </summary>
    public class LocationService
    {
        /// <summary>
        /// A single static key, shared by both decryption paths below.
        /// </summary>
        private static readonly byte[] _encryptionKey =
            Convert.FromBase64String(Resources.EncryptionKey);

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <param name="companyId">The company id.</param>
        /// <returns>
        /// A string representation of a database connection string.
        /// </returns>
        public string GetConnectionString(string companyId)
        {
            // Stays empty when the lookup fails or the location type matches neither case.
            string connection = string.Empty;

            try
            {
                LocationServiceClient client = new LocationServiceClient(PatientBaseConfig.LocationServiceUrl);
                PbLocationData locationData =
                    client.GetDatabaseLocation(PatientBaseConfig.Environment, companyId);

                switch (locationData.LocationType)
                {
                    case LocationType.ServerName:
                        string connectionString =
                            SecurityUtil.DecryptFromBase64String(
                                                    PatientBaseConfig.CloudConnectionString,
                                                         _encryptionKey);
                        // Fills placeholder {0} of the decrypted template with the server name, so
                        // a template "Server={0}" with name "db01" gives "Server=db01".
                        connection = string.Format(
                            CultureInfo.InvariantCulture,
                            connectionString,
                            locationData.ServerName);                        

                        break;
                    case LocationType.ConnectionString:
                        if (locationData.IsEncrypted)
                        {
                            connection =
                                SecurityUtil.DecryptFromBase64String(
                                locationData.ConnectionString,
                                _encryptionKey);
                        }
                        else
                        {
                            connection = locationData.ConnectionString;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // This catches the client's wrapped service errors and a null location record
                // alike, and the exception is only traced, not rethrown.
                SyncServiceTrace.Instance.TraceEvent(
                    TraceEventType.Error,
                    1,
                    "Error contacting Location service to get cloud connection string: {0}",
                    ex.ToString());
            }

            return connection;
        }
    }
}
