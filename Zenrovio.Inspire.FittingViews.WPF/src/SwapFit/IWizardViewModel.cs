using System.ComponentModel;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    /// <summary>
    /// Defines the behavior of a single wizard page view model
    /// </summary>
    public interface IWizardViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Whether the wizard can be canceled from this page
        /// </summary>
        bool CanBeCanceled { get; }

        /// <summary>
        /// Whether the wizard can move forward
        /// </summary>
        bool CanGoForward { get; }

        /// <summary>
        /// Whether the wizard can move back
        /// </summary>
        bool CanGoBack { get; }

        /// <summary>
        /// The text of the forward button
        /// </summary>
        string ForwardText { get; }

        /// <summary>
        /// The title of the page
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Whether the page is waiting for a notification before moving forward
        /// </summary>
        bool IsWaitingForGoForwardNotification { get; }

        /// <summary>
        /// Moves the wizard forward
        /// </summary>
        void GoForward();
    }
}
