/*
 * Backs a view shown while instruments are disconnected. It asks the active communication manager
 * which sides are unusable, picks a translated message worded for a wireless or wired programmer,
 * and offers reconnect and exit commands. SetActive clears the exit flag and marks the view model
 * active. ExitSessionCommand sets that flag and raises OnCloseWindow, so a listener can read
 * UserWantsToExitSession when it handles the close.
 */
using System;
using System.Text;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    public class CrosDisconnectedModeViewModel : PropertyChangedViewModel
    {
        public CommunicationsViewModel CommunicationsViewModel { get; private set; }
        public RecoveryViewModel RecoveryViewModel { get; private set; }

        public CrosDisconnectedModeViewModel(CommunicationsViewModel communicationsViewModel, RecoveryViewModel recoveryVM = null)
        {
            CommunicationsViewModel = communicationsViewModel;
            RecoveryViewModel = recoveryVM;
        }

        public bool IsActive { get; private set; }

        public bool UserWantsToExitSession { get; set; }

        public void SetActive()
        {
            UserWantsToExitSession = false;
            IsActive = true;
        }

        public void SetInactive()
        {
            IsActive = false;
        }

        /// <summary>
        /// A side counts as invalid when its last connection status is false, or when it is
        /// connected but its instrument is absent or not the one in the current fitting. The
        /// null-conditional with != true makes an absent instrument count as invalid. The flagged
        /// sides are collected in SideHelper, and its combined Side is returned.
        /// </summary>
        public Side GetInvalidSideForThisFitting()
        {
            SideHelper disconnectedInstruments = new SideHelper();
            foreach (Side side in Side.Binaural.GetSingleSideIterator())
            {
                if (!CommunicationsViewModel.GetActiveCommService().GetCommMgr().GetLastInstrumentConnectionStatus(side))
                {
                    disconnectedInstruments.Add(side);
                }
                else
                {
                    if (CommunicationsViewModel.GetActiveCommService().GetCommMgr().GetInstrument(side)?.IsCurrentlyConnectedInstrumentInFitting != true)
                    {
                        disconnectedInstruments.Add(side);
                    }
                }
            }

            return disconnectedInstruments.Side;
        }

        /// <summary>
        /// This is recomputed on every read and queries the comm manager each time. Any side value
        /// other than the three below falls back to the general instrument message.
        /// </summary>
        public String DisconnectedText
        {
            get
            {
                var wirelessFitting = CommunicationsViewModel.GetActiveCommService().GetCommMgr().IsProgrammerWireless();
                switch (GetInvalidSideForThisFitting())
                {
                    case Side.Binaural:
                        return wirelessFitting ? UITranslator.GetString(InspireStringKeys.GVMessages_EqualizerDeviceNotConnected_cl1)
                                               : UITranslator.GetString(InspireStringKeys.GVMessages_EqualizerInstrumentNotConnected_cl1);
                    case Side.Right:
                        return wirelessFitting ? UITranslator.GetString(InspireStringKeys.GVMessages_EqualizerDeviceRightNotConnected_cl1)
                                               : UITranslator.GetString(InspireStringKeys.GVMessages_EqualizerInstrumentRightNotConnected_cl1);
                    case Side.Left:
                        return wirelessFitting ? UITranslator.GetString(InspireStringKeys.GVMessages_EqualizerDeviceLeftNotConnected_cl1)
                                               : UITranslator.GetString(InspireStringKeys.GVMessages_EqualizerInstrumentLeftNotConnected_cl1);
                    default : return UITranslator.GetString(InspireStringKeys.GVMessages_EqualizerInstrumentNotConnected_cl1);
                }
            }
        }

        /// <summary>
        /// DisconnectedText raises no change notification itself, so callers fire this after the
        /// connection state changes to make bindings read it again.
        /// </summary>
        public void FirePropertyChanged_DisconnectedText()
        {
            RaisePropertyChanged(() => DisconnectedText);
        }

        DelegateCommand _attemptReconnectCommand;
        public DelegateCommand AttemptReconnectCommand
        {
            // The command is created on first access and cached, so every binding gets the same
            // instance.
            get { return _attemptReconnectCommand ?? (_attemptReconnectCommand = new DelegateCommand(AttemptReconnectImpl)); }
        }

        /// <summary>
        /// This only does something for a wireless programmer with a RecoveryViewModel supplied,
        /// and then it runs that view model's OK command.
        /// </summary>
        void AttemptReconnectImpl(object o)
        {
            if (CommunicationsViewModel.GetActiveCommService().GetCommMgr().IsProgrammerWireless() && RecoveryViewModel != null)
                RecoveryViewModel.OkCommand.Execute(null);
        }

        DelegateCommand _exitSessionCommand;
        public DelegateCommand ExitSessionCommand
        {
            get
            {
                // The flag is set before the close event is raised, so handlers already see it as
                // true.
                return _exitSessionCommand ?? (_exitSessionCommand = new DelegateCommand(o =>
                {
                    UserWantsToExitSession = true;
                    FireOnCloseWindow();
                }));
            }
        }

        public event EventHandler OnCloseWindow;
        /// <summary>
        /// The event is raised with this view model as sender; with no subscriber, nothing happens.
        /// </summary>
        public void FireOnCloseWindow()
        {
            if (OnCloseWindow != null)
            {
                OnCloseWindow(this, EventArgs.Empty);
            }
        }
    }
}
