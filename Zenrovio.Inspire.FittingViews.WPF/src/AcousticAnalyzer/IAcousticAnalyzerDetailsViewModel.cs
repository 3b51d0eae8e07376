using System.ComponentModel;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    /// <summary>
    /// The interface the xaml within the Acoustic Analyzer orange bar uses to bind to
    /// the details view
    /// </summary>
    public interface IAcousticAnalyzerDetailsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The title displayed at the top of the open details view
        /// </summary>
        string DetailTitle { get; }

        /// <summary>
        /// Determines whether the "Go Live" buttons is visible for the specific test type
        /// </summary>
        bool IsGoLiveVisible { get; }

        /// <summary>
        /// Determines whether the "Go Live" buttons is enabled for the specific test type
        /// </summary>
        bool IsGoLiveEnabled { get; set; }

        /// <summary>
        /// Determines whether the "Current Memeory" buttons is enabled for the specific test type
        /// </summary>
        bool IsCurrentMemoryEnabled { get; set; }

        /// <summary>
        /// Determines if the details view should be currently displayed
        /// </summary>
        bool IsActive { get; set; }
    }
}
