using System.Collections.Generic;

namespace Inspire.InstallProcess
{
    /// <summary>
    /// The items queued for this run, in install order, and how many of them have run so far.
    /// </summary>
    public class Installs
    {
        public List<InstallItem> InstallDataList { get; private set; }
        public int InstalledCount { get; set; }

        public Installs()
        {
            InstallDataList = new List<InstallItem>();
        }
    }
}
