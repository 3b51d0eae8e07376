/*
 * Answers the host's questions about whether a disconnect or a patient switch may proceed, by
 * showing dialogs through PatientBaseRoot.Instance.UIObserver. Both methods lock on
 * PatientBaseRoot.Instance.PatientBaseOfficeSystem for their whole run, including while a dialog
 * waits for the user, so the two decisions never interleave with each other. A switch that is
 * allowed sets PatientHasChanged before returning true.
 */
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    public class CallbackHandler : ICallbackHandler
    {

        /// <summary>
        /// Prompts the user to save if changes are dirty otherwise prompts with exit confirmation.
        /// </summary>
        /// <returns>true if exit may commence</returns>
        public bool AcceptToDisconnect()
        {
            // The dirty state and the shutdown call are read and made under the same lock, so no
            // other locked operation can run between them.
            lock (PatientBaseRoot.Instance.PatientBaseOfficeSystem)
            {
                if (PatientBaseRoot.Instance.UIObserver.IsDirty())
                {
                    var result = PatientBaseRoot.Instance.UIObserver.ShowSaveDialog(UITranslator.GetString(InspireStringKeys.PBO_PromptExitWithChanges));
                    // True from the save dialog both starts shutdown and allows the disconnect;
                    // false leaves the session untouched.
                    if (result)
                    {
                        PatientBaseRoot.Instance.UIObserver.InvokeShutdown();
                    }

                    return result;
                }
                else
                {
                    var result = PatientBaseRoot.Instance.UIObserver.ShowUIMessageBox(
                        UITranslator.GetString(InspireStringKeys.PBO_ExitClientCaption),
                        UITranslator.GetString(InspireStringKeys.PBO_ExitClientQuestion),
                        ButtonTypes.YesNo, IconTypes.Question);

                    if (result)
                    {
                        PatientBaseRoot.Instance.UIObserver.InvokeShutdown();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        public bool CanSwitchPatient()
        {
            lock (PatientBaseRoot.Instance.PatientBaseOfficeSystem)
            {
                // A pending abort vetoes the switch before any dialog is shown.
                if (PatientBaseRoot.Instance.UIObserver.AbortSwitchPatient())
                {
                    return false;
                }

                // Active session with no current client: the user is warned that data will be
                // lost. Yes marks the patient as changed and returns to the welcome view.
                if (PatientBaseRoot.Instance.UIObserver.IsSessionActive() && !PatientBaseRoot.Instance.HasCurrentClient)
                {
                    var result = PatientBaseRoot.Instance.UIObserver.ShowUIMessageBox(
                        UITranslator.GetString(InspireStringKeys.PBO_SwitchClientCaption),
                        UITranslator.GetString(InspireStringKeys.Main_DataWillBeLost),
                        ButtonTypes.YesNo, IconTypes.Warning);

                    // X is Closed this operation
                    if (result)
                    {
                        PatientBaseRoot.Instance.PatientHasChanged = true;
                        PatientBaseRoot.Instance.UIObserver.NavigateToWelcome(false);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (PatientBaseRoot.Instance.UIObserver.IsSessionActive())
                {
                    // Active session with a current client: the save dialog decides. Here the flag
                    // is set but no navigation happens.
                    var result = PatientBaseRoot.Instance.UIObserver.ShowSaveDialog(UITranslator.GetString(InspireStringKeys.PBO_SwitchClientQuestion));

                    // X is Yes to Close this operation
                    if (result)
                    {
                        PatientBaseRoot.Instance.PatientHasChanged = true;
                    }

                    return result;
                }
                else
                {
                    // No active session, so there is nothing to lose: the switch is granted
                    // without asking.
                    PatientBaseRoot.Instance.PatientHasChanged = true;
                    PatientBaseRoot.Instance.UIObserver.NavigateToWelcome(false);
                    return true;
                }
            }
        }
    }
}
