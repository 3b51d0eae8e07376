using System.Linq;
using System.Text;
using Himsa.Noah.Modules;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// Answers the shutdown and patient-switch questions Noah asks the module. Each answer locks on
    /// the Noah 4 instance so it cannot interleave with other work on it.
    /// </summary>
    public class CallbackHandler : ICallbackHandler
    {
        /// <summary>
        /// The notification CloseDown is posted to a module when they must close the module. The decision to accept to close the module is up to the developer. 
        /// Call back is declared AcceptToDisconnect();
        /// </summary>
        public bool AcceptToDisconnect()
        {
            lock (Noah4Root.Instance.Noah4)
            {

                // Unsaved work asks the user to save first. Only a positive answer starts the
                // shutdown and accepts the disconnect.
                if (Noah4Root.Instance.UIObserver.IsDirty())
                {
                    bool save = Noah4Root.Instance.UIObserver.ShowSaveDialog(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OFABSA009));
                    if (save)
                    {
                        Noah4Root.Instance.UIObserver.InvokeShutdown();
                    }
                    return save;
                }

                // With nothing unsaved, the user still has to confirm. Cancel refuses the
                // disconnect.
                bool shutDown = Noah4Root.Instance.UIObserver.ShowUIMessageBox(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OFABSA007), UITranslator.GetString(InspireStringEnums.InspireStringKeys.OFABSA005), ButtonTypes.OkCancel, IconTypes.Error);
                if (shutDown)
                {
                    Noah4Root.Instance.UIObserver.InvokeShutdown();
                }

                return shutDown;
            }
        }

        /// <summary>
        /// This notification is handled with a callback function declared CanSwitchPatient();
        /// The decision to accept to switch patient is up to the developer.
        /// For instance if patient data has not been saved as requested and the action changes are reverted by the module the developer has to decide 
        /// whether or not to accept. If false is returned from the calback function the notification CanNotSwitchPatient is posted to all modules.
        /// It is the developers ressposibility to determine the behaviour in between MustSwitchPatient and CanSwitchPatient.
        /// </summary>
        public bool CanSwitchPatient()
        {
            lock (Noah4Root.Instance.Noah4)
            {
                // The UI can veto the switch outright, before any dialog is shown.
                if (Noah4Root.Instance.UIObserver.AbortSwitchPatient())
                {
                    return false;
                }

                // There is an active session but no current client. After confirmation the UI
                // returns to the welcome screen without a save prompt.
                if (Noah4Root.Instance.UIObserver.IsSessionActive() && !Noah4Root.Instance.HasCurrentClient)
                {
                    bool result = Noah4Root.Instance.UIObserver.ShowUIMessageBox(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OFABSA056), UITranslator.GetString(InspireStringEnums.InspireStringKeys.OFABSA032), ButtonTypes.OkCancel, IconTypes.Warning);

                    if (result)
                    {
                        Noah4Root.Instance.PatientHasChanged = true;
                        Noah4Root.Instance.UIObserver.NavigateToWelcome(false);

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                // With an active session and a client, the switch depends on the save dialog. No
                // navigation happens here.
                if (Noah4Root.Instance.UIObserver.IsSessionActive())
                {
                    bool save = Noah4Root.Instance.UIObserver.ShowSaveDialog(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OFABSA006));
                    if (save)
                    {
                        Noah4Root.Instance.PatientHasChanged = true;
                    }

                    return save;
                }

                // With no active session, the switch is always accepted.
                Noah4Root.Instance.PatientHasChanged = true;
                Noah4Root.Instance.UIObserver.NavigateToWelcome(false);

                return true;
            }
        }
    }
}
