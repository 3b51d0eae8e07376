/*
 * Holds the self-check state for one side, with the side fixed at construction. The refresh
 * methods move it between three states: not supported, supported without results, and supported
 * with results. Each refresh sets properties through private setters that raise nothing, then
 * calls FireAllPropertyChanged so bindings reread the whole state at once. Properties a refresh
 * does not touch keep whatever an earlier refresh set.
 */
using Zenrovio.Hia.Audiology;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// A class that notifies the UI when the DatalogViewModel has updated.
    /// </summary>
    public class SelfCheckResults : NotifyPropertyChanged
    {
        public SelfCheckResults(Side side)
        {
            Side = side;
        }

        /// <summary>
        /// Clears the description and resets the four statuses to Undefined, but leaves
        /// LaunchSelfCheckCommand, DiagnosticsAttemptedCount and ImageUri as they were.
        /// </summary>
        public void RefreshNotSupported()
        {
            IsSelfCheckSupported = false;
            IsDataAvailable = false;

            ResultDescription = string.Empty;
            DirectionalMicStatus = SelfCheckStatus.Undefined;
            OmniMicStatus = SelfCheckStatus.Undefined;
            CircuitStatus = SelfCheckStatus.Undefined;
            ReceiverStatus = SelfCheckStatus.Undefined;
            FireAllPropertyChanged();
        }

        /// <summary>
        /// Stores the command used to start a self-check and the description.
        /// DiagnosticsAttemptedCount and ImageUri keep their earlier values while IsDataAvailable
        /// is false.
        /// </summary>
        public void RefreshNoResults(ICommand launchSelfCheckCommand, string resultDescription)
        {
            IsSelfCheckSupported = true;
            IsDataAvailable = false;

            ResultDescription = resultDescription;
            LaunchSelfCheckCommand = launchSelfCheckCommand;
            DirectionalMicStatus = SelfCheckStatus.Undefined;
            OmniMicStatus = SelfCheckStatus.Undefined;
            CircuitStatus = SelfCheckStatus.Undefined;
            ReceiverStatus = SelfCheckStatus.Undefined;
            FireAllPropertyChanged();
        }

        /// <summary>
        /// This is the only path that sets IsDataAvailable to true and fills the count, the image
        /// and the four statuses from the caller.
        /// </summary>
        public void RefreshResults(string resultDescription, int diagnosticsAttemptedCount, string imageUri, SelfCheckStatus directionalMicStatus, SelfCheckStatus omniMicStatus, SelfCheckStatus circuitStatus, SelfCheckStatus receiverStatus) 
        {
            IsSelfCheckSupported = true;
            IsDataAvailable = true;

            ResultDescription = resultDescription;
            DiagnosticsAttemptedCount = diagnosticsAttemptedCount;
            ImageUri = imageUri;
            DirectionalMicStatus = directionalMicStatus;
            OmniMicStatus = omniMicStatus;
            CircuitStatus = circuitStatus;
            ReceiverStatus = receiverStatus;
            FireAllPropertyChanged();
        }

        /// <summary>
        /// Raises a change for every property except Side, which never changes after construction.
        /// It is public, so callers can also use it to force bindings to refresh.
        /// </summary>
        public void FireAllPropertyChanged()
        {
            RaisePropertyChanged(() => IsSelfCheckSupported);
            RaisePropertyChanged(() => IsDataAvailable);

            RaisePropertyChanged(() => LaunchSelfCheckCommand);
            RaisePropertyChanged(() => ResultDescription);
            RaisePropertyChanged(() => DiagnosticsAttemptedCount);
            RaisePropertyChanged(() => ImageUri);
            RaisePropertyChanged(() => OmniMicStatus);
            RaisePropertyChanged(() => DirectionalMicStatus);
            RaisePropertyChanged(() => CircuitStatus);
            RaisePropertyChanged(() => ReceiverStatus);

        }

        public Side Side { get; private set; }

        public bool IsSelfCheckSupported { get; private set; }

        public bool IsDataAvailable { get; private set; }

        public ICommand LaunchSelfCheckCommand { get; private set; }

        public string ResultDescription { get; private set; }

        public int DiagnosticsAttemptedCount { get; private set; }

        public string ImageUri { get; private set; }

        public SelfCheckStatus OmniMicStatus { get; private set; }

        public SelfCheckStatus DirectionalMicStatus { get; private set; }

        public SelfCheckStatus CircuitStatus { get; private set; }

        public SelfCheckStatus ReceiverStatus { get; private set; }
    }
}
