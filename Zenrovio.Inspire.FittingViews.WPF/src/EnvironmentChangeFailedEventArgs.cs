/*
 * Carries the side, memory index and message of a failed environment change to event handlers; all
 * three properties remain settable after construction.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public class EnvironmentChangeFailedEventArgs : EventArgs
    {
        public EnvironmentChangeFailedEventArgs(Side side, int memoryIndex, string errorMessage)
        {
            this.Side = side;
            this.MemoryIndex = memoryIndex;
            this.ErrorMessage = errorMessage;
        }

        public Side Side { get; set; }

        public int MemoryIndex { get; set; }

        public string ErrorMessage { get; set; }
    }
}
