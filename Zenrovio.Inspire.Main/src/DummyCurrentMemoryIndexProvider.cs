/*
 * Holds a settable memory index and report flag as plain properties; assigning CurrentMemoryIndex
 * raises no CurrentMemoryIndexChanged event.
 */
namespace Zenrovio.Inspire.Main
{
    using Zenrovio.Inspire.FittingViews.WPF;
    using System;

    public class DummyCurrentMemoryIndexProvider : ICurrentMemoryIndexProvider
    {
        public int CurrentMemoryIndex { get; set; }
        public event EventHandler CurrentMemoryIndexChanged;
        public bool IsForReports { get; set; }
        public void SetCurrentMemoryIndexWithMediation(int memoryIndex)
        {
            throw new NotImplementedException();
        }
    }
}
