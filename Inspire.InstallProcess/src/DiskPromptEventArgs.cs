using System;

namespace Inspire.InstallProcess
{
    /// <summary>
    /// Asks the user for the install disk that holds Exec; Disk 0 or less means no numbered disk.
    /// </summary>
    public class DiskPromptEventArgs : EventArgs
    {
        public int Disk { get; private set; }
        public string Exec { get; private set; }

        public DiskPromptEventArgs(int disk, string exec)
        {
            Disk = disk;
            Exec = exec;
        }
    }
}
