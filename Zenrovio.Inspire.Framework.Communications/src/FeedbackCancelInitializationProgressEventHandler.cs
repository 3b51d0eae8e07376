using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handles progress notifications of the feedback cancel initialization.
    /// </summary>
    /// <param name="eventArgs">The progress information.</param>
    public delegate void FeedbackCancelInitializationProgressEventHandler(FBCInitProgressEventArgs eventArgs);
}
