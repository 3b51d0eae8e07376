using System;
using System.Globalization;
using System.Text;

namespace Zenrovio.PatientBase.Config
{
    /// <summary>
    /// Sync part of PatientBaseSettings.xml. Times are in minutes except SyncProviderCommandTimeout
    /// (seconds; a negative value leaves the provider's own timeout). MemoryDataCacheSize and
    /// TransactionSize go to the sync providers' batching; an empty BatchingDirectory keeps the
    /// providers' default directory.
    /// </summary>
    [Serializable]
    public class SyncSettings
    {
        public int SyncInterval { get; set; } = 30;

        public int StartupDelay { get; set; } = 2;

        public int SyncProviderCommandTimeout { get; set; } = 60 * 60;

        public int MemoryDataCacheSize { get; set; }

        public long TransactionSize { get; set; }

        public string BatchingDirectory { get; set; } = string.Empty;

        /// <summary>
        /// One "Name : value" line per setting, as written to the sync service trace.
        /// </summary>
        public override string ToString()
        {
            var text = new StringBuilder();
            text.AppendFormat(CultureInfo.InvariantCulture, "SyncInterval : {0}", SyncInterval).AppendLine();
            text.AppendFormat(CultureInfo.InvariantCulture, "StartupDelay : {0}", StartupDelay).AppendLine();
            text.AppendFormat(CultureInfo.InvariantCulture, "SyncProviderCommandTimeout : {0}", SyncProviderCommandTimeout).AppendLine();
            text.AppendFormat(CultureInfo.InvariantCulture, "MemoryDataCacheSize : {0}", MemoryDataCacheSize).AppendLine();
            text.AppendFormat(CultureInfo.InvariantCulture, "TransactionSize : {0}", TransactionSize).AppendLine();
            text.AppendFormat(CultureInfo.InvariantCulture, "BatchingDirectory : {0}", BatchingDirectory).AppendLine();
            return text.ToString();
        }
    }
}
