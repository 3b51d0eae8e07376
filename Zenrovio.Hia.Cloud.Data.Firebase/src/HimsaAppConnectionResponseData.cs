/*
 * Holds a connection check reply: whether a connection exists, any missing permissions, a status
 * string, and error and message text.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    internal class HimsaAppConnectionResponseData
    {
        // ### Public Properties ###
        public bool connectionExists;
        public List<string> missingPermissions;
        public string himsaConnectionStatus;
        public string error;
        public string message;
    }
}
