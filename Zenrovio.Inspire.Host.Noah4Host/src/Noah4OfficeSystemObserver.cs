/*
 * Implements the INoah4Observer callbacks that the Noah 4 office-system layer uses to drive the
 * Inspire UI: navigation, cursor and title changes, message and save dialogs, session-state
 * queries, the standalone audiogram editor, and fitting-report export. It is installed as
 * Noah4Root's UIObserver at startup. Methods that touch the UI run synchronously through the
 * bootstrapper's primary interop dispatcher when one exists, and otherwise on the calling thread.
 * The Dispatcher property is read again on every access, so whether a dispatcher exists is decided
 * per call. Message boxes go through DisplayMessageBox, which uses the two helper converters to
 * choose a standard or a custom button set.
 */
using System;
using System.Text;
using System.Windows.Threading;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.Main.Dialogs.SaveSession;
using Zenrovio.Inspire.Main.Managers;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah4;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Host.Noah4Host
{
    public class Noah4OfficeSystemObserver : INoah4Observer
    {
        /// <summary>
        /// Yields null until the bootstrapper reports a primary dispatcher. Most callers then run
        /// their work inline, but ExecuteOnUIThread and InvokeShutdown do nothing instead.
        /// </summary>
        private Dispatcher Dispatcher
        {
            get
            {
                if (Common.InspireBootstrapper.Instance.HasPrimaryDispatcher)
                    return Common.InspireBootstrapper.Instance.PrimaryInteropDispatcher;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the WinForms Application.ExecutablePath of the running process, not a path held
        /// by Inspire.
        /// </summary>
        public string ExecutablePath()
        {
            return System.Windows.Forms.Application.ExecutablePath;
        }

        /// <summary>
        /// If no dispatcher exists, the delegate is dropped without running and no error is raised.
        /// </summary>
        public void ExecuteOnUIThread(Delegate method, params object[] args)
        {
            if (Dispatcher != null)
                Dispatcher.Invoke(method, args);
        }

        public void InvokeShutdown()
        {
            if (Dispatcher != null)
            {
                // Invoke blocks until the controller has been disposed on the dispatcher thread.
                // Only after that is the dispatcher asked to shut down, so disposal is finished
                // before shutdown begins.
                Dispatcher.Invoke((Action) delegate
                                                       {
                                                           InspireController.Instance.Dispose();
                                                       }, null);
                Dispatcher.InvokeShutdown();
            }
        }

        public void NavigateToWelcome(bool displaySavePrompt)
        {
            if (Dispatcher != null)
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                                                                        {
                                                                            // CancelException is swallowed only when the call is
                                                                            // marshalled. On the direct path below, it reaches
                                                                            // the caller.
                                                                            try
                                                                            {
                                                                                AppController.Instance.NavigateToWelcome(displaySavePrompt);
                                                                            }
                                                                            catch (CancelException)
                                                                            {
                                                                            }
                                                                        }));
            else
                AppController.Instance.NavigateToWelcome(displaySavePrompt);
        }

        public void NavigateToTeleHear(bool displaySavePrompt)
        {
            if (Dispatcher != null)
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                                                                        {
                                                                            // Same pattern as NavigateToWelcome: a cancellation
                                                                            // is absorbed on the dispatcher path and propagates
                                                                            // on the inline path.
                                                                            try
                                                                            {
                                                                                AppController.Instance.NavigateToTeleHear(displaySavePrompt);
                                                                            }
                                                                            catch (CancelException)
                                                                            {
                                                                            }
                                                                        }));
            else
                AppController.Instance.NavigateToTeleHear(displaySavePrompt);
        }

        /// <summary>
        /// Read directly on the calling thread without going through the dispatcher, as IsDirty and
        /// AbortSwitchPatient also do.
        /// </summary>
        public bool IsSessionActive()
        {
            return AppController.Instance.IsSessionActive;
        }

        public bool IsDirty()
        {
            return AppController.Instance.IsDirty();
        }

        public void RestoreCursor(CursorType cursorType)
        {
            // The cursor is restored on the dispatcher when available, otherwise on the caller's
            // thread.
            if (Dispatcher != null)
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate { InspireController.Instance.View.RestoreCursor(cursorType); }));
            else
                InspireController.Instance.View.RestoreCursor(cursorType);
        }

        public void SetCursor(CursorType cursorType)
        {
            if (Dispatcher != null)
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate { InspireController.Instance.View.SetCursor(cursorType); }));
            else
                InspireController.Instance.View.SetCursor(cursorType);
        }

        public void SetTitle(string title)
        {
            // The title goes to the bootstrapper rather than the controller's view, using the same
            // dispatcher-or-inline choice as the other methods.
            if (Dispatcher != null)
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate { Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.SetTitle(title); }));
            else
                Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.SetTitle(title);
        }

        /// <summary>
        /// Unlike the other UI methods, this one never consults the Dispatcher. The WinForms box is
        /// modal and blocks the caller until it is dismissed.
        /// </summary>
        public void ShowDebugMessage(string message)
        {
            // Meant to render a message box that is extremely unlikely to be suppressed by any other component due to race conditions.
            // Should only attempt to call on UI thread. We tried to be more thorough, but it was causing deadlocks.
            System.Windows.Forms.MessageBox.Show(message);
        }

        public bool ShowSaveDialog(string promptOverride)
        {
            // The override is stored in a static on SaveSessionViewModel so the dialog can pick it
            // up. A null or empty override leaves whatever value is already there.
            if (!String.IsNullOrEmpty(promptOverride))
            {
                SaveSessionViewModel.ExitingSessionPromptOverride = promptOverride;
            }

            // The local is captured by the lambda. Because Invoke is synchronous, the value
            // written on the dispatcher thread is set by the time it is returned.
            bool saveDialogResult = false;
            if (Dispatcher != null)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    saveDialogResult = Zenrovio.Inspire.Framework.MVC.AppController.Instance.AttemptExitSession(true, true);
                }));
            }
            else
            {
                saveDialogResult = Zenrovio.Inspire.Framework.MVC.AppController.Instance.AttemptExitSession(true, true);
            }

            // Clears the static only when this call set it, so the override does not carry over
            // into later save prompts.
            if (!String.IsNullOrEmpty(promptOverride))
            {
                SaveSessionViewModel.ExitingSessionPromptOverride = null;
            }

            return saveDialogResult;
        }

        public bool ShowUIMessageBox(string message, string caption, Zenrovio.Inspire.OfficeSystem.Noah4.ButtonTypes buttons, Zenrovio.Inspire.OfficeSystem.Noah4.IconTypes icon)
        {
            // The splash screen is closed before the box is shown, whichever thread ends up
            // displaying it.
            Win32.CloseSplashScreen();

            string result = String.Empty;
            if (Dispatcher != null)
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate { result = DisplayMessageBox(message, caption, buttons, icon); }));
            else
                result = DisplayMessageBox(message, caption, buttons, icon);

            // Only OK or Yes count as true. For example, choosing No in a YesNo box gives false.
            // An empty result, left by any failure in DisplayMessageBox, also gives false.
            if (result.Equals(CustomMessageBoxResult.OK) || result.Equals(CustomMessageBoxResult.Yes))
            {
                return true;
            }

            return false;
        }

        private string DisplayMessageBox(string message, string caption, Zenrovio.Inspire.OfficeSystem.Noah4.ButtonTypes buttons, Zenrovio.Inspire.OfficeSystem.Noah4.IconTypes icon)
        {
            // The result stays empty when the conversion or the display throws, because the catch
            // below discards the exception.
            string result = String.Empty;
            try
            {
                object convertedButtons = ToMessageBoxButtons(buttons);
                // ToMessageBoxButtons returns either a WinForms MessageBoxButtons value or a
                // CustomMessageBoxButton array. The runtime type test chooses the display path.
                // Any other value skips both branches and leaves the result empty.
                if (convertedButtons is System.Windows.Forms.MessageBoxButtons)
                {
                    result = SimpleCustomWpfMessageBox.Show(message, caption, (System.Windows.Forms.MessageBoxButtons)convertedButtons, ToCustomMessageBoxIcon(icon), "", (ITopMostDialogOwner)null, false);
                }
                else if (convertedButtons is CustomMessageBoxButton[])
                {
                    // The custom path builds its own box from the button array and returns
                    // whatever its Show reports.
                    CustomMessageBox cmb = new CustomMessageBox(message, caption, (CustomMessageBoxButton[])convertedButtons, ToCustomMessageBoxIcon(icon));
                    result = cmb.Show();
                }
            }
            catch
            {
                //nothing to do here
            }
            return result;
        }

        public void CloseSplashScreen()
        {
            Win32.CloseSplashScreen();
        }

        /// <summary>
        /// Used to help abort a request to switch a patient.
        /// </summary>
        /// <returns>true if Inspire is in state to abort patient switch because there is a modal dialog currently active.</returns>
        public bool AbortSwitchPatient()
        {
            return AppController.Instance.IsModalDialogOpen;
        }

        #region Helpers
        
        /// <summary>
        /// The return type is object so that one method can return either an enum value or an
        /// array. Any ButtonTypes value not listed throws ArgumentException, which
        /// DisplayMessageBox swallows.
        /// </summary>
        private object ToMessageBoxButtons(ButtonTypes button)
        {
            switch (button)
            {
                case ButtonTypes.Ok:
                    return System.Windows.Forms.MessageBoxButtons.OK;
                case ButtonTypes.OkCancel:
                    return System.Windows.Forms.MessageBoxButtons.OKCancel;
                case ButtonTypes.YesNo:
                    return System.Windows.Forms.MessageBoxButtons.YesNo;
                case ButtonTypes.Custom:
                    // Custom always yields exactly two translated buttons in the order OK then
                    // Cancel. Choosing the first makes ShowUIMessageBox return true.
                    CustomMessageBoxButton[] buttons = new CustomMessageBoxButton[2];
                    buttons[0] = new CustomMessageBoxButton(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OK), CustomMessageBoxResult.OK);
                    buttons[1] = new CustomMessageBoxButton(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Cancel), CustomMessageBoxResult.Cancel);
                    return buttons;
                default:
                    throw new ArgumentException("Unexpected button type");
            }
        }

        /// <summary>
        /// Only the four listed IconTypes map to a value. Any other value throws, and the
        /// surrounding catch turns that into an empty result.
        /// </summary>
        private CustomMessageBoxIcon ToCustomMessageBoxIcon(IconTypes icon)
        {
            switch (icon)
            {
                case IconTypes.Question:
                    return CustomMessageBoxIcon.Question;
                case IconTypes.Warning:
                    return CustomMessageBoxIcon.Warning;
                case IconTypes.Error:
                    return CustomMessageBoxIcon.Error;
                case IconTypes.Information:
                    return CustomMessageBoxIcon.Information;
                default:
                    throw new ArgumentException("Unexpected icon type");
            }
        }

        #endregion

        #region IOfficeSystemObserver Members

        /// <summary>
        /// Loads the audiogram module with the Audiogram created in Nx4.
        /// </summary>
        /// <param name="audiogramData">byte array containing the audiogram</param>
        /// <param name="updatedAudiogramData">byte array to contain the modified audiogram after closing</param>
        /// <param name="didUpdateAudiogramData">bool for if the audiogram should be updated at all</param>
        /// <param name="audiogramBlobNoahVersion">int that represents the noah version that the audiogram is saved as.</param>
        /// <returns>True if Inspire was able to load the audiogram data.</returns>
        public bool LaunchStandaloneAudiogramModule(byte[] audiogramData, out byte[] updatedAudiogramData, out bool didUpdateAudiogramData, out int audiogramBlobNoahVersion, out bool printAudiogram)
        {
            // A new view model and editor are built on every call, so no audiogram state persists
            // between launches.
            GlobalViews.WPF.AudiogramEditor.AudiogramEditorViewModel viewModel = new GlobalViews.WPF.AudiogramEditor.AudiogramEditorViewModel(null, null, null);
            // Uses the same constant 200 that is later reported in audiogramBlobNoahVersion, so
            // the two stay paired.
            viewModel.SetAudiogramData(audiogramData, 200);
           
            GlobalViews.WPF.AudiogramEditor.AudiogramEditor audiogramEditor = new GlobalViews.WPF.AudiogramEditor.AudiogramEditor { DataContext = viewModel };

            // The owner is set before ShowDialog, which blocks this call until the editor window
            // closes.
            Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.SetTopLevelWindowAsOwner(audiogramEditor);
            bool? dialogResult = audiogramEditor.ShowDialog();

            // ShowDialog returns bool?, and only an explicit true counts as accepted. A false or
            // null result returns the caller's original array unchanged, with
            // didUpdateAudiogramData set to false.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                updatedAudiogramData = viewModel.GetAudiogramData();
                didUpdateAudiogramData = true;
            }
            else
            {
                updatedAudiogramData = audiogramData;
                didUpdateAudiogramData = false;
            }
            // The print flag is read whether or not the dialog was accepted.
            printAudiogram = viewModel.ShouldPrintAfterClose;

            audiogramBlobNoahVersion = 200;

            // Every path that reaches this point returns true. Exceptions raised while building or
            // showing the editor propagate to the caller instead.
            return true;
        }

        /// <summary>
        /// Indicates that a third party window will now display and might move
        /// away from the inspire main ui.
        /// </summary>
        public void ShowThirdPartyWindowBegin()
        {
            // Begin and End both forward to the same CustomWindowModalStateManager singleton, so
            // its state spans the pair of calls.
            CustomWindowModalStateManager.Instance.ShowThirdPartyWindowBegin();
        }

        /// <summary>
        /// Indicates that a third party window no longer displays and might now require focus 
        /// on the inspire main ui.
        /// </summary>
        public void ShowThirdPartyWindowEnd()
        {
            CustomWindowModalStateManager.Instance.ShowThirdPartyWindowEnd();
        }

        /// <summary>
        /// This method handles printing the standalone audiogram module by simulating clicking the right menu item.
        /// </summary>
        public void PrintAudiogram()
        {
            // A fresh menu item is created each time and its Action is run directly on the calling
            // thread, without the dispatcher.
            MenuItem_Zenrovio_Print m = new MenuItem_Zenrovio_Print();
            int printParam = 7; // Print Audiogram
            m.Action(printParam);
        }

        /// <summary>
        /// This method handles serializing the relevant part of data for the fitting report screen
        /// into a byte array and then passing it to Noah Fitting appropriately.
        /// </summary>
        /// <returns>byte[] representing the serialized FittingReport data.</returns>
        public byte[] SerializeFittingReport()
        {
            // A new PrintManager renders the report into a memory stream, and ToArray copies its
            // whole contents into the returned array.
            PrintManager printManager = new PrintManager();
            return printManager.PrintFittingReportToMemoryStream().ToArray();
        }

        #endregion
    }
}
