// Stand-in for the Windows API Code Pack taskbar API, which no registry serves: it takes the progress state and value it is given and shows nothing.
using System;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public enum TaskbarProgressBarState
    {
        NoProgress = 0,
        Indeterminate = 0x1,
        Normal = 0x2,
        Error = 0x4,
        Paused = 0x8
    }

    public class TaskbarManager
    {
        private static readonly TaskbarManager _instance = new TaskbarManager();

        private TaskbarManager()
        {
        }

        public static TaskbarManager Instance { get { return _instance; } }

        /// <summary>Taskbar progress exists on Windows 7 (NT 6.1) and later.</summary>
        public static bool IsPlatformSupported
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT
                    && Environment.OSVersion.Version >= new Version(6, 1);
            }
        }

        public string ApplicationId { get; set; }

        // No taskbar shows the progress here, and nothing reads it back.
        public void SetProgressState(TaskbarProgressBarState state)
        {
        }

        public void SetProgressValue(int currentValue, int maximumValue)
        {
        }
    }
}
