/*
 * Gathers behind one interface the operations on the surrounding fitting session. These cover
 * opening communications selection, exiting the session, navigating to AutoPath or Welcome, asking
 * what kind of fitting is active, showing message boxes and WPF dialogs, and changing the cursor.
 * Each behaviour belongs to whichever class implements it.
 */
using System.Windows;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public interface ICommuncationsFittingProxy
    {
        void UpgradeFirmwareAction();

        void ShowCommunicationsSelectionDialog();

        /// <summary>
        /// The parameterless overload and this one both open the selection dialog, and this one
        /// adds a localOnly flag.
        /// </summary>
        void ShowCommunicationsSelectionDialog(bool localOnly);

        bool AttemptExitSession();

        bool AttemptExitSession(bool terminateCommunications);

        void NavigateToAutoPath();

        void NavigateToWelcome();

        bool AreWeInSimulatedFitting();

        bool AreWeInARetrievedAndOriginallyLiveFitting();

        bool AreWeInARemoteAsynchronousCloudFitting();
        bool AreWeInARemoteSynchronousCloudFitting();

        bool AreLiveAndSerializedFittingsCompatible(ICheckSessionCompatibility sessionCompatibility,
            IOfficeSystemFitting fitting);

        bool IsReceiverUpdateInProgress { get; }

        bool DoesReceiverUpdateNeedSideAddedToFitting(Side side);

        /// <summary>
        /// This returns a bool rather than a DialogResult, so callers see only a two-way outcome
        /// whichever MessageBoxButtons are shown.
        /// </summary>
        bool DisplayMessageBox(string message, string title, MessageBoxButtons buttons, CustomMessageBoxIcon icon);

        IWPFDialog CreateWPFDialog(string title, bool showControlBox, object content);

        IWPFDialog CreateWPFDialog(string title, bool showControlBox, object content, string automationID);

        /// <summary>
        /// This widest overload adds a resize mode and minimum width and height, and the overload
        /// at 340 adds an automation ID string.
        /// </summary>
        IWPFDialog CreateWPFDialog(string title, bool showControlBox, object content, ResizeMode resizeMode,
            int minWidth, int minHeight);

        /// <summary>
        /// A single call hands back the discovery info and also, through the out parameter, whether
        /// any aids were discovered.
        /// </summary>
        WirelessAidDiscoveryInfo LaunchCommunicationsDiagnosticsToast(CommunicationsViewModel commVM,
            out bool aidsDiscovered);

        bool CurrentLocaleSupportsSharc { get; }

        bool CanToastAlert { get; }

        bool SuppressRecoveryDialog { get; }

        void SetCursor(CursorType cursorType);

        void RestoreFromCursor(CursorType cursorType);

        void ForceClosePairingConflictDialog();

        void ForceLiveDisconnectMode(Side side);

        bool IsSessionActive { get; }

        bool IsInFittingSession { get; }

        IAudiologyInstrument GetFittingInstrumentForSide(Side side);

        bool IsNullView { get; }

        DialogResult IncompatibleSessionPrompt(bool isBinaural);

        void OpenRetrievedSessionsDlg();

        void ShowLoadSettingsDialog(CommunicationsViewModel vm);

        ICloudRemoteProgrammingRequest GetCloudRemoteProgrammingRequest();

        ICloudPatient GetCloudPatient();
    }
}
