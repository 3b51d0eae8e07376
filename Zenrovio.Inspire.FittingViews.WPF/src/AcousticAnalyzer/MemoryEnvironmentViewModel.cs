/*
 * Holds one memory row of the acoustic analyzer list: side shown, one-based index text, display
 * cell, and auto-streaming and custom flags. Its setters raise no PropertyChanged notifications.
 */
using System.ComponentModel;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    public class MemoryEnvironmentViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Side CurrentSide { get; set; }
        public string MemoryIndex { get; set; }
        public AcousticAnalyzerCellViewModel CellViewModel { get; set; }
        public bool IsAutoStreamingMemory { get; set; }
        public bool IsCustomMemory { get; set; }
    }
}
