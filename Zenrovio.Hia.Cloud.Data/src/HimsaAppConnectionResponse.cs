/*
 * Describes an app connection's state from a server reply. The status text is turned into
 * HimsaAppConnectionStatusMessage, and missing permissions, an error and a message are passed
 * through.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Cloud.Data
{
    public class HimsaAppConnectionResponse
    {
        public HimsaAppConnectionResponse(
            bool connectionExists,
            IEnumerable<string> missingPermissions,
            string himsaConnectionStatus,
            string error = null,
            string message = null)
        {
            this.ConnectionExists = connectionExists;
            this.MissingPermissions = missingPermissions;
            this.Error = error;
            this.Message = message;

            // Enum.TryParse is case-sensitive, so "Connected" maps to Connected but "connected",
            // null or unknown text falls to InvalidStatus; numeric text such as "4" also parses,
            // even when it matches no defined member.
            if (System.Enum.TryParse(himsaConnectionStatus, out HimsaAppConnectionStatusMessage tryParse))
            {
                this.HimsaAppConnectionStatus = tryParse;
            } else {
                this.HimsaAppConnectionStatus = HimsaAppConnectionStatusMessage.InvalidStatus;
            }
        }

        public bool ConnectionExists { get; set; }
        public IEnumerable<string> MissingPermissions { get; set; }
        public string Error { get; set; }
        public string Message { get; set; }
        public HimsaAppConnectionStatusMessage HimsaAppConnectionStatus { get; set; }
    }

    /// <summary>
    /// InvalidStatus is the first member, value 0, so it is also the default for an unset field.
    /// </summary>
    public enum HimsaAppConnectionStatusMessage
    {
        InvalidStatus,
        NotConnected,
        PendingAppConnection,
        PendingMigration,
        Connected,
        Disconnected,
    }
}
