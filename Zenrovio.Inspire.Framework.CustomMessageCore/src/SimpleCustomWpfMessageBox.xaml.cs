/*
 * Shows a message, or any WPF content, with a chosen set of buttons in a modal dialog, and returns
 * the result string held in the Tag of the button the user clicked. Every Show path builds a
 * SimpleCustomWpfMessageBoxViewModel as the DataContext and forces an arrow cursor. It then hands
 * the control either to the ShowWpfDialogInInspire hook or to ShowWpfMessageBox, which opens a
 * TopMostDialog. Closing runs through PerformClose: ShowWpfMessageBox sets it to close its dialog,
 * and Button_Click stores Result before calling it. Result is read as soon as the display call
 * returns, so that call must block until a button closes the dialog; otherwise null is returned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;
using UserControl = System.Windows.Controls.UserControl;
using Button = System.Windows.Controls.Button;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.Framework.CustomMessageCore
{
    /// <summary>
    /// Implemented by this control so that ShowWpfMessageBox can give it a way to close the window
    /// it sits in.
    /// </summary>
    public interface ICloseableDialog
    {
        /// <summary>
        /// Set this to a function that closes the dialog and sets the 
        /// Result property if necessary.
        /// </summary>
        Action PerformClose { get; set; }
    }

    public partial class SimpleCustomWpfMessageBox : UserControl, ICloseableDialog
    {
        /// <summary>
        /// Set only by the public constructor and read only by the instance Show; the private
        /// constructor leaves them at their defaults.
        /// </summary>
        private string _message;
        private string _caption;
        private MessageBoxButtons _buttons;
        private CustomMessageBoxIcon _icon;
      
      
        #region Constructors

        /// <summary>
        /// Only stores the settings; nothing is shown until the instance Show is called.
        /// </summary>
        public SimpleCustomWpfMessageBox(string message = "", string caption = "", 
            MessageBoxButtons buttons = MessageBoxButtons.OK, 
            CustomMessageBoxIcon icon = CustomMessageBoxIcon.None)
        {
            this.InitializeComponent();

            this._message = message;
            this._caption = caption;
            this._buttons = buttons;
            this._icon = icon;
        }

        /// <summary>
        /// Used by the static Show overloads, which set the DataContext themselves instead of using
        /// these fields.
        /// </summary>
        private SimpleCustomWpfMessageBox()
        {
            this.InitializeComponent();
        }

        #endregion


        /// <summary>
        /// Overwrites the static button labels on the view model, replacing the translator defaults
        /// for every dialog shown afterwards.
        /// </summary>
        public static void Initialize(string okString, string cancelString, string abortString, string retryString, string ignoreString,
                 string yesString, string noString)
        {
            SimpleCustomWpfMessageBoxViewModel.OKString = okString;
            SimpleCustomWpfMessageBoxViewModel.CancelString = cancelString;
            SimpleCustomWpfMessageBoxViewModel.AbortString = abortString;
            SimpleCustomWpfMessageBoxViewModel.RetryString = retryString;
            SimpleCustomWpfMessageBoxViewModel.IgnoreString = ignoreString;
            SimpleCustomWpfMessageBoxViewModel.YesString = yesString;
            SimpleCustomWpfMessageBoxViewModel.NoString = noString;
        }

        /// <summary>
        /// When set, this hook receives the caption and the control and shows them in place of the
        /// built-in TopMostDialog; its return value is ignored.
        /// </summary>
        public static Func<string, object, object> ShowWpfDialogInInspire { get; set; }
        public Action PerformClose { get; set; }
        /// <summary>
        /// Stays null until Button_Click sets it from the Tag of the clicked button.
        /// </summary>
        public string Result { get; private set; }

        /// <summary>
        /// Unlike the static overloads, this passes no header, automation id or owner, so the
        /// built-in dialog centers on the screen.
        /// </summary>
        public string Show()
        {
            this.DataContext = new SimpleCustomWpfMessageBoxViewModel
            {
                Message = this._message,
                Buttons = this._buttons,
                Icon = this._icon
            };

            try
            {
                // The arrow cursor is forced and any WPF override cleared, so that a cursor set by
                // earlier work does not stay over the dialog. The finally block restores the
                // application cursor even if showing the dialog throws.
                ApplicationCursorManager.SetCursor(CursorType.Arrow);
                Mouse.OverrideCursor = null;
                Mouse.UpdateCursor();


                if (ShowWpfDialogInInspire != null)
                {
                    ShowWpfDialogInInspire(this._caption, this);
                }
                else
                {
                    ShowWpfMessageBox(this._caption, null, this);
                }
               
                return this.Result;
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Arrow);
            }
        }

        /// <summary>
        /// Does nothing when no close action has been assigned, for example before the dialog is
        /// shown.
        /// </summary>
        public void Close()
        {
            if (PerformClose != null)
            {
                PerformClose();
            }
        }

        /// <summary>
        /// Behaves exactly like Close: both end in PerformClose.
        /// </summary>
        public void ForceClose()
        {
            this.Close();
        }

        /// <summary>
        /// Write-only, and it needs the DataContext that Show assigns, because casting a
        /// DataContext that was never set gives null.
        /// </summary>
        public string Text
        {
            set
            {
                SimpleCustomWpfMessageBoxViewModel vm = (SimpleCustomWpfMessageBoxViewModel)this.DataContext;
                vm.Message = value;
            }
        }

        /// <summary>
        /// Builds a modal TopMostDialog that holds the control and blocks in ShowDialog until
        /// PerformClose closes it.
        /// </summary>
        private static void ShowWpfMessageBox(string title, ITopMostDialogOwner topMostDialogOwner, SimpleCustomWpfMessageBox messageBoxView)
        {
            var dialog = new TopMostDialog();
            dialog.Title = title;
            dialog.ShowSystemMenu = false;
            dialog.Content = messageBoxView;
            // The Uid is "Dialog_" plus the title; for example, the caption "Save" gives
            // "Dialog_Save".
            dialog.Uid = "Dialog_" + title;
            dialog.SetModal(true);

            if (topMostDialogOwner != null)
            {
                dialog.SetOwner(topMostDialogOwner);

                dialog.WindowStartupLocation = WindowStartupLocation.Manual;

                // Positioning runs once the window source exists. PointToScreen gives device
                // pixels, and TransformFromDevice turns them into WPF units, so 150 device pixels
                // at 150% scaling become 100. For example, with the owner at (100, 50) and sized
                // 800 by 600, and the dialog 300 by 200, Left = 100 + 250 = 350 and Top = 50 + 200
                // = 250.
                dialog.SourceInitialized += (sender, e) =>
                {
                    TopMostDialog d = sender as TopMostDialog;
                    if (d?.Owner != null)
                    {
                        var topLeft = d.Owner.PointToScreen(new Point(0, 0));
                        var ownerSource = PresentationSource.FromVisual(d.Owner);
                        if (ownerSource?.CompositionTarget != null)
                        {
                            topLeft = ownerSource.CompositionTarget.TransformFromDevice.Transform(topLeft);
                        }

                        d.Left = topLeft.X + (d.Owner.ActualWidth - d.ActualWidth) / 2;
                        d.Top = topLeft.Y + (d.Owner.ActualHeight - d.ActualHeight) / 2;
                    }
                };

            }
            else
            {
                // Without an owner, the dialog centers on the screen and gets its own taskbar
                // entry.
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                dialog.ShowInTaskbar = true;
            }

            // pass in the control the delegate to close the dialog
            ICloseableDialog closeable = messageBoxView;
            if (closeable != null)
            {
                // Must be assigned before ShowDialog, which blocks; Button_Click calls it to close
                // this window.
                closeable.PerformClose = () =>
                {
                    dialog.ForceClose();
                };
            }

            dialog.ShowDialog();

        }

        /// <summary>
        /// Works like the message overload, with the addition of a header message passed to the
        /// view model as HeaderMessage.
        /// </summary>
        public static string Show(string headerMessage, string message, string caption,
            MessageBoxButtons buttons = MessageBoxButtons.OK,
            CustomMessageBoxIcon icon = CustomMessageBoxIcon.None,
            string automationID = "",
            ITopMostDialogOwner topMostDialogOwner = null)
        {
            var messageBoxView = new SimpleCustomWpfMessageBox();
            messageBoxView.DataContext = new SimpleCustomWpfMessageBoxViewModel
            {
                HeaderMessage = headerMessage,
                Message = message,
                Buttons = buttons,
                Icon = icon,
                AutomationId = automationID,
            };
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Arrow);
                Mouse.OverrideCursor = null;
                Mouse.UpdateCursor();

                if (ShowWpfDialogInInspire != null)
                {
                    ShowWpfDialogInInspire(caption, messageBoxView);
                }
                else
                {
                    ShowWpfMessageBox(caption, topMostDialogOwner, messageBoxView);
                }

                return messageBoxView.Result;
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Arrow);
            }
        }

        /// <summary>
        /// With no hook set and no owner, the dialog centers on the screen; loadSkinResources is
        /// only passed on to the view model.
        /// </summary>
        public static string Show(string message = "", string caption = "",
            MessageBoxButtons buttons = MessageBoxButtons.OK,
            CustomMessageBoxIcon icon = CustomMessageBoxIcon.None,
            string automationID = "",
            ITopMostDialogOwner topMostDialogOwner = null,
            bool loadSkinResources= false)
        {
            var messageBoxView = new SimpleCustomWpfMessageBox();
            messageBoxView.DataContext = new SimpleCustomWpfMessageBoxViewModel
            {
                Message = message,
                Buttons = buttons,
                Icon = icon,
                AutomationId = automationID,
                LoadSkinResources = loadSkinResources
            };

            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Arrow);
                Mouse.OverrideCursor = null;
                Mouse.UpdateCursor();

                if (ShowWpfDialogInInspire != null)
                {
                    ShowWpfDialogInInspire(caption, messageBoxView);
                }
                else
                {
                    ShowWpfMessageBox(caption, topMostDialogOwner, messageBoxView);
                }

                return messageBoxView.Result;
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Arrow);
            }
        }

        /// <summary>
        /// Shows arbitrary content instead of the text. Panel.Children.Add throws if the element
        /// already has a parent, so the element passed in must not be placed anywhere else.
        /// </summary>
        public static string Show(UIElement content, string caption = "",
           MessageBoxButtons buttons = MessageBoxButtons.OK,
           CustomMessageBoxIcon icon = CustomMessageBoxIcon.None,
           string automationID = "",
           ITopMostDialogOwner topMostDialogOwner = null)
        {
            var messageBoxView = new SimpleCustomWpfMessageBox();
            messageBoxView.DataContext = new SimpleCustomWpfMessageBoxViewModel
            {
                Message = string.Empty,
                Buttons = buttons,
                Icon = icon,
                AutomationId = automationID,
            };

            //this will turn off the Text part
            messageBoxView.LayoutRootText.Visibility = Visibility.Collapsed;

            //this will put the content into message box (so Text gets turned off)
            messageBoxView.LayoutRootContent.Children.Add(content);

            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Arrow);
                Mouse.OverrideCursor = null;
                Mouse.UpdateCursor();

                if (ShowWpfDialogInInspire != null)
                {
                    ShowWpfDialogInInspire(caption, messageBoxView);
                }
                else
                {
                    ShowWpfMessageBox(caption, topMostDialogOwner, messageBoxView);
                }

                return messageBoxView.Result;
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Arrow);
            }
        }

        /// <summary>
        /// Casts Custom1 (-1) into MessageBoxButtons, so converters that read OnCustom1 select the
        /// single custom button layout.
        /// </summary>
        public static string ShowWithCustomButtons(string message = "", string caption = "",
            string button1Label = "", bool isButton1Default = false,
            CustomMessageBoxIcon icon = CustomMessageBoxIcon.None,
            string automationID = "",
            ITopMostDialogOwner topMostDialogOwner = null)
        {
            var messageBoxView = new SimpleCustomWpfMessageBox();
            messageBoxView.DataContext = new SimpleCustomWpfMessageBoxViewModel
            {
                Message = message,
                Buttons = (MessageBoxButtons)CustomMessageBoxButtons.Custom1,
                CustomButton1Label = button1Label,
                CustomButton1IsDefault = isButton1Default,
                Icon = icon,
                AutomationId = automationID,
            };
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Arrow);
                Mouse.OverrideCursor = null;
                Mouse.UpdateCursor();

                if (ShowWpfDialogInInspire != null)
                {
                    ShowWpfDialogInInspire(caption, messageBoxView);
                }

                else
                {
                    ShowWpfMessageBox(caption, topMostDialogOwner, messageBoxView);

                }

                return messageBoxView.Result;
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Arrow);
            }
        }

        /// <summary>
        /// Works like the one-button version, but uses Custom1Custom2 (-2) and passes labels and
        /// default flags for both buttons.
        /// </summary>
        public static string ShowWithCustomButtons(string message = "", string caption = "",
            string button1Label = "", bool isButton1Default = false,
            string button2Label = "", bool isButton2Default = false,
            CustomMessageBoxIcon icon = CustomMessageBoxIcon.None,
            string automationID = "",
            ITopMostDialogOwner topMostDialogOwner = null)
        {
            var messageBoxView = new SimpleCustomWpfMessageBox();
            messageBoxView.DataContext = new SimpleCustomWpfMessageBoxViewModel
            {
                Message = message,
                Buttons = (MessageBoxButtons)CustomMessageBoxButtons.Custom1Custom2,
                CustomButton1Label = button1Label,
                CustomButton1IsDefault = isButton1Default,
                CustomButton2Label = button2Label,
                CustomButton2IsDefault = isButton2Default,
                Icon = icon,
                AutomationId = automationID,
            };
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Arrow);
                Mouse.OverrideCursor = null;
                Mouse.UpdateCursor();

                if (ShowWpfDialogInInspire != null)
                {
                    ShowWpfDialogInInspire(caption, messageBoxView);
                }
                else
                {
                    ShowWpfMessageBox(caption, topMostDialogOwner, messageBoxView);
                }
                return messageBoxView.Result;
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Arrow);
            }
        }

        /// <summary>
        /// Each button carries its result string in its Tag, and a sender that is not a Button is
        /// ignored. PerformClose must already be assigned by the time a button is clicked.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                this.Result = (string)button.Tag;
                this.PerformClose();
            }
        }
    }
}
