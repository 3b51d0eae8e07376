using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.GlobalViews.WPF.GetStarted
{
    /// <Summary>
    /// Describes the current view in the Get Stared screens.
    /// </Summary>
    public enum GetStartedViewState
    {
        /// <summary>
        /// The get started view is not yet determined.
        /// </summary>
        NotYetDetermined,

        /// <summary>
        /// Displaying Communication type questions to the user.
        /// </summary>
        CommunicationsView = 1,
    }
}
