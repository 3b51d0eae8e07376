/*
 * Implements IGaesObserver, and the host installs it as GaesRoot's UIObserver. Most UI requests
 * are marshalled synchronously onto the bootstrapper's primary interop dispatcher when one exists,
 * and otherwise run on the calling thread. Those requests are forwarded to the AppController,
 * InspireController and InspireBootstrapper singletons. Message boxes turn ButtonTypes into either
 * a WinForms button set or a custom two-button array, show the matching WPF box, and reduce the
 * returned result string to a bool. It also opens the audiogram editor as a modal dialog and
 * copies its data and print choice back to the caller.
 */
using InspireStringEnums;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor;
using Zenrovio.Inspire.Host.Common;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.Main.Dialogs.SaveSession;
using Zenrovio.Inspire.OfficeSystem.Weltelix;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Threading;
using InvalidOperationException = System.InvalidOperationException;
using Action = System.Action;
using IWin32Window = System.Windows.Forms.IWin32Window;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;

namespace Zenrovio.Inspire.Host.AlriTo
{
    public class WeltelixOfficeSystemObserver : IGaesObserver
    {
        /// <summary>
        /// Looked up afresh on each access. It is null when the bootstrapper has no primary
        /// dispatcher, which sends the methods below down their direct-call branch.
        /// </summary>
        private Dispatcher Dispatcher
        {
            get
            {
                if (InspireBootstrapper.Instance.HasPrimaryDispatcher)
                {
                    return InspireBootstrapper.Instance.PrimaryInteropDispatcher;
                }
                return null;
            }
        }

        public String ExecutablePath()
        {
            return System.Windows.Forms.Application.ExecutablePath;
        }

        /// <summary>
        /// Unlike the other methods, this drops the call entirely when there is no dispatcher
        /// instead of running it on the calling thread.
        /// </summary>
        public void ExecuteOnUIThread(Delegate method, params object[] args)
        {
            if (Dispatcher != null)
            {
                Dispatcher.Invoke(method, args);
            }
        }

        /// <summary>
        /// Invoke waits for completion, so InspireController is disposed on the dispatcher thread
        /// before that dispatcher is asked to shut down. With no dispatcher, nothing happens.
        /// </summary>
        public void InvokeShutdown()
        {
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    InspireController.Instance.Dispose();
                }));

                this.Dispatcher.InvokeShutdown();
            }
        }

        /// <summary>
        /// A CancelException is swallowed only on the dispatched path; on the direct path it
        /// reaches the caller.
        /// </summary>
        public void NavigateToWelcome(bool displaySavePrompt)
        {
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    try
                    {
                        AppController.Instance.NavigateToWelcome(displaySavePrompt);
                    }
                    catch (CancelException){ }
                }));
            }
            else
            {
                AppController.Instance.NavigateToWelcome(displaySavePrompt);
            }
        }

        /// <summary>
        /// These two queries read AppController directly on the calling thread, without going
        /// through the dispatcher.
        /// </summary>
        public bool IsSessionActive()
        {
            return AppController.Instance.IsSessionActive;
        }

        public bool IsDirty()
        {
            return AppController.Instance.IsDirty();
        }

        /// <summary>
        /// The cursor and title setters each forward one value to a singleton, through the
        /// dispatcher when one exists.
        /// </summary>
        public void RestoreCursor(CursorType cursorType)
        {
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                  {
                      InspireController.Instance.View.RestoreCursor(cursorType);
                  }));
            }
            else
            {
                InspireController.Instance.View.RestoreCursor(cursorType);
            }
        }

        public void SetCursor(CursorType cursorType)
        {
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    InspireController.Instance.View.SetCursor(cursorType);
                }));
            }
            else
            {
                InspireController.Instance.View.SetCursor(cursorType);
            }
        }
        public void SetTitle(String title)
        {
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    InspireBootstrapper.Instance.SetTitle(title);
                }));
            }
            else
            {
                InspireBootstrapper.Instance.SetTitle(title);
            }
        }

        /// <summary>
        /// Shows a plain WinForms message box on the calling thread, unlike the dispatched message
        /// boxes below.
        /// </summary>
        public void ShowDebugMessage(String message)
        {
            MessageBox.Show(message);
        }

        /// <summary>
        /// The prompt override is a static on SaveSessionViewModel. It is set only for a non-empty
        /// argument and cleared after the dialog, so later save dialogs use their usual prompt.
        /// </summary>
        public bool ShowSaveDialog(String promptOverride)
        {
            if (!String.IsNullOrEmpty(promptOverride))
            {
                SaveSessionViewModel.ExitingSessionPromptOverride = promptOverride;
            }
            bool saveDialogResult = false;
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // The closure writes saveDialogResult, and because Invoke waits for
                    // completion, the value is ready when it is returned below.
                    saveDialogResult = AppController.Instance.AttemptExitSession(true, true);
                }));
            }
            else
            {
                saveDialogResult = AppController.Instance.AttemptExitSession(true, true);
            }
            if (!String.IsNullOrEmpty(promptOverride))
            {
                SaveSessionViewModel.ExitingSessionPromptOverride = null;
            }
            return saveDialogResult;
        }

        public bool ShowUIMessageBox(String message, String caption, ButtonTypes buttons, IconTypes icon)
        {
            Win32.CloseSplashScreen();
            string result = string.Empty;
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    result = DisplayMessageBox(message, caption, buttons, icon);
                }));
            }
            else
            {
                result = DisplayMessageBox(message, caption, buttons, icon);
            }

            // Returns true only for an OK or Yes result, and the empty string left by a failed
            // display gives false. For YesOrCancel, the Yes button carries the OK result, so
            // choosing it yields true while No yields false.
            if (result.Equals(CustomMessageBoxResult.OK) || result.Equals(CustomMessageBoxResult.Yes))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any exception, including the ArgumentException thrown for an unmapped button or icon
        /// type, is swallowed and an empty string is returned.
        /// </summary>
        private String DisplayMessageBox(String message,String caption, ButtonTypes buttons, IconTypes icon)
        {
            String resultString = string.Empty;

            try
            {
                object buttonTypes = ToMessageBoxButtons(buttons);
                // The mapper returns either a MessageBoxButtons value, shown through
                // SimpleCustomWpfMessageBox, or a button array, shown through CustomMessageBox.
                if (buttonTypes is MessageBoxButtons)
                {
                    resultString = SimpleCustomWpfMessageBox.Show(message, caption, (MessageBoxButtons)buttonTypes, ToCustomMessageBoxIcon(icon), "", null, false);
                }
                else if (buttonTypes is CustomMessageBoxButton[])
                {
                    CustomMessageBox mb = new CustomMessageBox(message, caption, (CustomMessageBoxButton[])buttonTypes, ToCustomMessageBoxIcon(icon));
                    resultString = mb.Show();
                }                
            }
            catch { }

            return resultString;
        }

        public void CloseSplashScreen()
        {
            Win32.CloseSplashScreen();
        }

        /// <summary>Returns true while a modal dialog is open i.e. Program is processing a modal UI.</summary>
        public bool AbortSwitchPatient()
        {
            return AppController.Instance.IsModalDialogOpen;
        }

        /// <summary>
        /// Returns object because the result is either an enum value or a CustomMessageBoxButton
        /// array, and the caller tells them apart with type tests.
        /// </summary>
        private object ToMessageBoxButtons(ButtonTypes button)
        {
            switch (button)
            {
                case ButtonTypes.Ok:
                    {
                        return MessageBoxButtons.OK;
                    }
                case ButtonTypes.OkCancel:
                    {
                        return MessageBoxButtons.OKCancel;
                    }
                case ButtonTypes.YesNo:
                    {
                        return MessageBoxButtons.YesNo;
                    }
                case ButtonTypes.YesOrCancel:
                    {
                        // The buttons are labelled with the translated Yes and No strings but
                        // report the OK and Cancel results.
                        CustomMessageBoxButton[] yesOrCancel = new CustomMessageBoxButton[2]
                        {
                            new CustomMessageBoxButton(UITranslator.GetString(InspireStringKeys.Yes), CustomMessageBoxResult.OK),
                            new CustomMessageBoxButton(UITranslator.GetString(InspireStringKeys.No), CustomMessageBoxResult.Cancel)
                        };
                        return yesOrCancel;
                    }
                default:
                    {
                        throw new ArgumentException("Unexpected button type");
                    }
            }
        }

        /// <summary>
        /// Each handled IconTypes value maps to the like-named CustomMessageBoxIcon. Anything else
        /// throws, which DisplayMessageBox catches.
        /// </summary>
        private CustomMessageBoxIcon ToCustomMessageBoxIcon(IconTypes icon)
        {
            switch (icon)
            {
                case IconTypes.Error:
                    {
                        return CustomMessageBoxIcon.Error;
                    }
                case IconTypes.Information:
                    {
                        return CustomMessageBoxIcon.Information;
                    }
                case IconTypes.Warning:
                    {
                        return CustomMessageBoxIcon.Warning;
                    }
                case IconTypes.Question:
                    {
                        return CustomMessageBoxIcon.Question;
                    }
                default:
                    {
                        throw new ArgumentException("Unexpected icon type");
                    }
            }
        }

        /// <summary>
        /// Launches a standalone instance of the audiogram module, passing to it audiogram data. When the module is closed,
        /// it passes the audiogram data out. If the user saved the audiogram, updatedAudiogramData will be non null and didUpdateAudiogramData will be true.
        /// </summary>
        /// <param name="audiogramData">The audiogram data to display in the module.</param>
        /// <param name="updatedAudiogramData">The audiogram data that was updated when the module was closed.</param>
        /// <param name="didUpdateAudiogramData">True if the audiogram data was updated and false otherwise.</param>
        /// <returns>True if the module launched, false otherwise.</returns>
        public bool LaunchStandaloneAudiogramModule(byte[] audiogramData, out byte[] updatedAudiogramData,
            out bool didUpdateAudiogramData, out int audiogramBlobNoahVersion, out bool printAudiogram)
        {
            // The value 200 given to SetAudiogramData is the same one reported back as
            // audiogramBlobNoahVersion below.
            AudiogramEditorViewModel audiogramEditorVm = new AudiogramEditorViewModel(null, null, null);
            audiogramEditorVm.SetAudiogramData(audiogramData, 200);

            AudiogramEditor audiogramEditor = new AudiogramEditor()
            {
                DataContext = audiogramEditorVm
            };

            // ShowDialog blocks until the editor closes. Only an explicit true result counts as a
            // save, while false or null hands the input array back unchanged with
            // didUpdateAudiogramData set to false.
            bool? dialogResult = audiogramEditor.ShowDialog();
            bool shouldReturnUpdatedAudiogram = dialogResult != null && dialogResult == true;
            if (shouldReturnUpdatedAudiogram)
            {
                updatedAudiogramData = audiogramEditorVm.GetAudiogramData();
                didUpdateAudiogramData = true;
            }
            else
            {
                updatedAudiogramData = audiogramData;
                didUpdateAudiogramData = false;
            }

            // The print choice is read whatever the dialog result was, and the method reports a
            // successful launch on every return.
            printAudiogram = audiogramEditorVm.ShouldPrintAfterClose;
            audiogramBlobNoahVersion = 200;

            return true; // Successfully launched.
        }

        public void PrintAudiogram()
        {
            // Creates a print menu item and calls its Action with 7, on the calling thread and
            // without the dispatcher.
            var printVM = new MenuItem_Zenrovio_Print();
            printVM.Action(7);
        }
    }
}
