using InspireStringEnums;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Controls.General.WPF.BinauralConfirmationDialog;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.GlobalViews.WPF.TopLevelView;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.Main.Toolbars;
using Zenrovio.Shared.Controls;
using Zenrovio.Shared.Controls.BalloonWindow;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using Application = System.Windows.Forms.Application;
using MessageBoxButtons = System.Windows.MessageBoxButton;
using DialogResult = System.Windows.Forms.DialogResult;
using Screen = System.Windows.Forms.Screen;

// ReSharper disable CheckNamespace
namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// This class manages the Inspire main window.
    /// </summary>
    public class InspireView : IDialogOwner, System.Windows.Forms.IWin32Window, ITopMostDialogOwner
    {

        public const int HorizontalStatusPadding = 17;
        public const int VerticalStatusPadding = 5;
        public const int IconSize = 26;
        public const int BottomButtonsMiddle = 18;

        public const int BetweenStatusWidth = 26;

        public static readonly System.Drawing.Color SelectedBackgroundColor = System.Drawing.Color.FromArgb(250, 220, 185);
        public static readonly System.Drawing.Color UnselectedBackgroundColor = System.Drawing.Color.FromArgb(225, 235, 235);

      
        /// <summary>
        /// Both fields stay null until CreateUI runs. Members that check for null return defaults
        /// before then, while the others throw.
        /// </summary>
        private ITopLevelWindow _TopLevelWindow = null;
        private TopLevelView _TopLevelView = null;
        private readonly List<IWindowOperations> _OpenWindows = new List<IWindowOperations>();
        private Dictionary<System.Windows.Forms.Control, WindowsFormsHost> _HostedWinFormsControls = new Dictionary<System.Windows.Forms.Control, WindowsFormsHost>(); //Keep track of hosted winforms controls.

        /// <summary>
        /// Gets a flag signifying if the application is running on a system set to 120 Dpi.
        /// </summary>
        public static bool Is120DPI { get; private set; }

        #region Methods for WPF

        /// <summary>
        /// This is called to close me.
        /// </summary>
        internal void CloseParentWindow()
        {
            if (_TopLevelWindow != null)
            {
                _TopLevelWindow.ShutDown();
            }
        }

        /// <summary>
        /// Creates a fresh tool tip using the owner's resources.
        /// </summary>
        /// <returns></returns>
        internal PFSToolTip CreateToolTip()
        {
            return PFSToolTip.CreateToolTip();
        }

        /// <summary>
        /// Tells if disposing or not
        /// </summary>
        internal bool IsDisposing
        {
            // Reports false when no top-level window has been attached yet.
            get { return (_TopLevelWindow != null) ? _TopLevelWindow.Dispatcher.HasShutdownStarted : false; }
        }

        #endregion

        #region IDialogOwner Interface

        /// <summary>
        /// Show form as modal dialog, this oveload shows the form with the IWin32Window as owner.
        /// </summary>
        /// <param name="owner">The owner of the new modal dialog box.</param>
        /// <param name="form">The modal dialog box that is to show.</param>
        /// <returns></returns>
        public DialogResult ShowFormAsModal(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form form)
        {
            // Enables keyboard interop so Windows Forms dialogs opened from this WPF application
            // receive keyboard input correctly. The owner argument is not passed on.
            WindowsFormsHost.EnableWindowsFormsInterop();

            return (DialogResult)this.ShowForm(new WinFormsNativeWindow(form));
        }

        /// <summary>
        /// Show form as modal dialog.
        /// </summary>
        /// <param name="form">The modal dialog box that is to show.</param>
        /// <returns></returns>
        public DialogResult ShowFormAsModal(System.Windows.Forms.Form form)
        {
            return (DialogResult)this.ShowForm(new WinFormsNativeWindow(form));
        }

        internal bool? ShowFormAsModal(WPFDialog window)
        {
            return (bool?)this.ShowForm(new WpfNativeWindow(window));
        }

        private object ShowForm(INativeWindow window)
        {
            var modal = new ModalWrapper(window);

            modal.ShowFormAsModal();

            return modal.DialogResult;
        }

        #endregion


    

        #region UI Interface

        /// <summary>
        /// This is used to get the list of windows open.
        /// </summary>
        public List<IWindowOperations> OpenWindows
        {
            get { return _OpenWindows; }
        }

        /// <summary>
        /// This is used to let windows messages pass through so that embedded controls will remain
        /// responsive to the user, but this is a bit of a hack (Really want our own thread to do the work)
        /// </summary>
        public void PumpMessages()
        {
            // DoEvents processes pending messages on the calling thread, so event handlers can run
            // re-entrantly in the middle of the caller's work.
            Application.DoEvents();
        }

        /// <summary>
        /// This is the handle to me.
        /// </summary>
        public IntPtr Handle
        {
            get { return _TopLevelWindow != null ? _TopLevelWindow.Handle : IntPtr.Zero; }
        }

        /// <summary>
        /// Used to let a modal dialog know the top level window that owns it.
        /// </summary>
        /// <param name="dialog">The dialog to set as owner of.</param>
        /// <returns>Tells if the operation succeeded or not.</returns>
        public bool SetAsOwner(TopMostDialog dialog)
        {
            return _TopLevelWindow != null && _TopLevelWindow.SetAsOwner(dialog);
        }

        /// <summary>
        /// Used to let a modal system form know the top level window that owns it.
        /// </summary>
        /// <param name="form">The form to set as owner of.</param>
        public void SetAsOwnerOfForm(System.Windows.Forms.Form form)
        {
            if (_TopLevelWindow != null)
            {
                _TopLevelWindow.SetAsOwnerOfForm(form);
            }
        }

        /// <summary>
        /// Let a top most dialog know it should try to get back focus.
        /// </summary>
        internal void FocusOnTopMostWindow()
        {
            if (_TopLevelWindow != null)
                _TopLevelWindow.FocusOnTopMostWindow();
        }

        /// <summary>
        /// Lets the form know it should bring the top window on its app to the top (if it has multiple windows on top).
        /// </summary>
        internal void ActivateTopWindow()
        {
        if (_TopLevelWindow != null)
            _TopLevelWindow.ActivateTopWindow();
        }


        /// <summary>
        /// NavBarMediator.
        /// </summary>
        internal NavBarMediator NavBarMediator { get; private set; }

        /// <summary>
        /// get the Toolbar view model
        /// </summary>
        internal TopToolbarViewModel ToolbarVM
        {
            get { return this._TopLevelView.TopToolbar.DataContext as TopToolbarViewModel; }
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Returns a reference to the top level window.
        /// </summary>
        public ITopLevelWindow TopLevelWindow
        {
            get { return _TopLevelWindow; }
        }

        /// <summary>
        /// Represents the main view of INSPIRE
        /// </summary>
        public TopLevelView TopLevelView
        {
            get { return _TopLevelView; }
        }

        #endregion

        #region Private Methods

        #region Main display helpers

        /// <summary>
        /// This is used to initialize the UI.
        /// </summary>
        /// <param name="topLevelView">Represents the front end subject</param>
        /// <param name="topLevelWindow">Represents the application</param>
        internal void CreateUI(TopLevelView topLevelView, ITopLevelWindow topLevelWindow)
        {
            if (topLevelView == null)
            {
                throw new ArgumentNullException("topLevelView");
            }

            if (topLevelWindow == null)
            {
                throw new ArgumentNullException("topLevelWindow");
            }

            // Both fields must be set before InitializeUI, because it dereferences them
            // throughout.
            _TopLevelView = topLevelView;
            _TopLevelWindow = topLevelWindow;


            InitializeUI();
        }

        /// <summary>
        /// Used to set a top-most window ratios for width and height and then
        /// conform it to those ratios.
        /// </summary>
        /// <param name="dialog">The dialog to size.</param>
        /// <param name="ratio">The ratio to size to.</param>
        /// <param name="minWidth">The minimum width to allow.</param>
        /// <param name="minHeight">The minimum height to allow.</param>
        public void SetWindowSize(TopMostDialog dialog, double ratio, int minWidth, int minHeight)
        {
            // Example: with ratio 0.8 and a view 1000 wide, the cap is 800. With minWidth 900, the
            // cap becomes 900, so the minimum always wins.
            dialog.MaxWidth = Math.Max(_TopLevelView.ActualWidth * ratio, minWidth);
            dialog.MaxHeight = Math.Max(_TopLevelView.ActualHeight * ratio, minHeight);

            System.Windows.Point myMain = _TopLevelView.PointToScreen(new System.Windows.Point(0, 0));

            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Used to show a window in a simple manner in WPF.
        /// </summary>
        /// <param name="title">The title of the window.</param>
        /// <param name="content">The content of the windows.</param>
        /// <returns></returns>
        private object ShowSimpleCustomWpfDialog(string title, object content)
        {
            var dlg = new WPFDialog
                          {
                              Title = title,
                              ShowSystemMenu = false,
                              Content = content,
                              ResizeMode = ResizeMode.NoResize,
                              WindowStartupLocation = WindowStartupLocation.Manual,
                              Uid = string.Format(CultureInfo.CurrentCulture, "Dialog_{0}", title),
                          };

            // Startup location is Manual so the SourceInitialized handler can center the dialog
            // over the main view.
            dlg.SourceInitialized += dialog_SourceInitialized;

            // Hook up CloseCommand from exception dialog viewmodel to PerfomClose of dialog
            var closeableDialog = content as ICloseableDialog;
            // Only content that implements ICloseableDialog can close the dialog from its view
            // model. Other content closes only through the window itself.
            if (closeableDialog != null)
                closeableDialog.PerformClose += () => dlg.PerformClose();

            return dlg.ShowDialog();
        }

        /// <summary>
        /// Sets up the handler to show the WPF version of the error dialog.
        /// </summary>
        private void ShowWpfExceptionDialog(Exception e)
        {
            if (!this.DivertExceptionMessageToDDVM(e))
            {
                var viewModel = new Zenrovio.Inspire.Framework.UnhandledExceptions.InspireExceptionViewModel(e, () =>
                {
                    const int showErrorLogViewerCommandId = 32909;

                    // The command is loaded on first use only. Later error reports reuse it.
                    if (!CommandManager.CommandExists(showErrorLogViewerCommandId))
                    {
                        CommandManager.LoadCommand(showErrorLogViewerCommandId);
                    }

                    CommandManager.ExecuteCommand(showErrorLogViewerCommandId);
                });

                var displayOptions = true;
                var allowToggleOptions = false;

                // The dialog is shown again each time the user asks to toggle details, alternating
                // between the compact view (first pass) and the expanded view. The loop ends once
                // a dialog closes without requesting a redisplay.
                while (displayOptions)
                {
                    Zenrovio.Inspire.Framework.UnhandledExceptions.InspireExceptionView inspireExceptionView = DoExceptionPopup(viewModel, allowToggleOptions);

                    // Flipped after each showing, so the next pass uses the opposite layout from
                    // the one just closed.
                    allowToggleOptions = !allowToggleOptions;

                    displayOptions = inspireExceptionView.ToggleExpansionAndRedisplay;
                }
            }
        }

        private bool DivertExceptionMessageToDDVM(Exception ex)
        {
            // Only this exact message is diverted. The match is on the full text, so any change to
            // the message wording makes it fall through to the normal error dialog.
            if (ex != null && ex.Message == "CommandSecuritySetBondableMode Timeout")
            {
                CommunicationsView commView = (CommunicationsView)AppController.Instance.CommunicationsController.CurrentView;

                if (commView != null)
                {
                    DetectedDevicesViewModelBase ddvm = commView.CommunicationsViewModel.GetBleDDVM();

                    if (ddvm != null)
                    {
                        ddvm.SecondaryProgrammerIconPopupText = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.SecurityTimeOutRefresh), ddvm.ProgrammerDisplayName);
                    }

                    // Returns true whenever the communications view exists, even if no
                    // detected-devices view model was found. In that case the error is swallowed
                    // without showing anything.
                    return true;
                }
            }

            // A null exception or any other message returns false, so the caller shows the
            // standard exception dialog.
            return false;
        }

        private Zenrovio.Inspire.Framework.UnhandledExceptions.InspireExceptionView DoExceptionPopup(Zenrovio.Inspire.Framework.UnhandledExceptions.InspireExceptionViewModel viewModel, bool expanded)
        {
            var view = new Zenrovio.Inspire.Framework.UnhandledExceptions.InspireExceptionView { DataContext = viewModel, IsViewExpanded = expanded };

            var dlg = new WPFDialog
            {
                MinWidth = 520,
                Title = UITranslator.GetString(InspireStringKeys.SomethingUnexpectedHappened_Title),
                Content = view,
                WindowStartupLocation = WindowStartupLocation.Manual,
                ShowSystemMenu = expanded,
                ResizeMode = (expanded ? ResizeMode.CanResize : ResizeMode.NoResize),
                Uid = "UnexpectedInspireErrorDialog",
            };

            dlg.SourceInitialized += dialog_SourceInitialized;

            // Hook up CloseCommand from exception dialog viewmodel to PerfomClose of dialog
            view.PerformClose += () => dlg.PerformClose();
            viewModel.PerformClose += () => dlg.PerformClose();

            // The expanded layout has a fixed 1000 x 695 size with a matching minimum height. The
            // compact layout keeps automatic sizing and cannot be resized.
            if (expanded)
            {
                dlg.ShowInTaskbar = true;
                dlg.SizeToContent = SizeToContent.Manual;
                dlg.Width = 1000;
                dlg.Height = 695;
                dlg.MinHeight = 695;
            }

            dlg.ShowDialog();

            return view;
        }

        /// <summary>
        /// Event fired when window is showing.  This lets us position it center the top level view.
        /// </summary>
        /// <param name="sender">Unused.</param>
        /// <param name="e">Unused.</param>
        private void dialog_SourceInitialized(object sender, EventArgs e)
        {
            // Positioning is best effort. Any failure leaves the dialog where WPF put it, and the
            // dialog still opens.
            try
            {
                var dialog = sender as WPFDialog;
                if (dialog != null)
                {
                    System.Windows.Point myMain = _TopLevelView.PointToScreen(new System.Windows.Point(0, 0));
                    PresentationSource source = PresentationSource.FromVisual(_TopLevelView);
                    if (source?.CompositionTarget != null)
                    {
                        myMain = source.CompositionTarget.TransformFromDevice.Transform(myMain);
                    }

                    // The dialog is centered over the top-level view in screen coordinates.
                    // Example: view origin at X 100 and width 1200, dialog width 520, gives Left =
                    // 100 + (1200 - 520) / 2 = 440.
                    dialog.Left = myMain.X + (_TopLevelView.ActualWidth - dialog.ActualWidth) / 2;
                    dialog.Top = myMain.Y + (_TopLevelView.ActualHeight - dialog.ActualHeight) / 2;
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region UI Initialization / Update

        /// <summary>
        /// Does the real work for initializing the user interface.
        /// </summary>
        private void InitializeUI()
        {
            IBasicLog log = BasicLogManager.GetLogger(this.GetType());

            // NaN means auto size in WPF, letting the view take its size from its container.
            this._TopLevelView.Width = double.NaN;
            this._TopLevelView.Height = double.NaN;

            //Make sure that the balloon window
            //set its owner to us, as well as do focus management as apprpriate for those values.
            BalloonWindow.SetOwner = ((IDialogOwner)_TopLevelWindow).SetAsOwnerOfForm;

            SimpleCustomWpfMessageBox.ShowWpfDialogInInspire = this.ShowSimpleCustomWpfDialog;

            BinauralConfirmationView.ShowWpfDialogInInspire = this.ShowSimpleCustomWpfDialog;

            Zenrovio.Inspire.Framework.UnhandledExceptions.UnhandledExceptionManager.ShowWpfExceptionDialog = this.ShowWpfExceptionDialog;

            PopupWindow.SetMasterOwner = (w) => w.SetOwner(_TopLevelWindow);

            CustomMessageBox.MasterOwner = this;

            // Only requests that carry a Form are redirected to the modal wrapper. Requests with a
            // null Form are ignored here.
            CustomMessageBox.OverrideShowDialog += (sender, e) =>
            {
                var customEventArgs = e as CustomMessageBoxOverrideShowEventArgs;

                if (customEventArgs.Form != null)
                {
                    this.ShowFormAsModal(customEventArgs.Owner, customEventArgs.Form);
                }
            };

            // The communications view must already exist. It is dereferenced below with no null
            // check, so CreateUI has to run after the communications controller has a view.
            CommunicationsView commView = (CommunicationsView)AppController.Instance.CommunicationsController.CurrentView;
            
            log.Info("Creating Nav Bar Mediator");

            this.NavBarMediator = new NavBarMediator(new InspireNavigationServices(), commView.CommunicationsViewModel.FittingProxy, _TopLevelView.MainContentPanel, _TopLevelView.NavBarControl.Margin);

            _TopLevelView.NavBarMediator = this.NavBarMediator;

            log.Info("Done Creating Nav Bar Mediator");

            // Create the Top Toolbar
            log.Info("Creating Top Toolbar");

            System.Windows.Forms.Application.EnableVisualStyles();

            TopToolbarViewModel toolbarVM = new TopToolbarViewModel(commView.CommunicationsViewModel);

            _TopLevelView.TopToolbar.DataContext = toolbarVM;

            toolbarVM.ToolbarView = _TopLevelView.TopToolbar;

            toolbarVM.Refresh();

            log.Info("Done Creating Top Toolbar");

            _TopLevelView.InstrumentStatusControl.DataContext = commView.CommunicationsViewModel.CommunicationsStatusViewModel;

            // The view is attached to the window only after the nav bar, toolbar and status
            // bindings are in place.
            _TopLevelWindow.SetAsParentOfVisual(_TopLevelView);

            //Plug in the window's dispatcher so that animations can invoke methods on the UI thread.
            AnimationCoordinator.InvokeOnUIThread = _TopLevelWindow.Dispatcher.Invoke;

            InSituAudiometerManager.SubscribeToKeyDownEvent = SubscribeToKeyDownEvent;
            InSituAudiometerManager.UnsubscribeFromKeyDownEvent = UnsubscribeFromKeyDownEvent;

            // Menus are built only when the menu bar is visible, so a hidden menu stays empty.
            if (_TopLevelView.MainMenu.Visibility == Visibility.Visible)
            {
                log.Info("Creating Menus");

                new MenuManager().CreateMenu(_TopLevelView.MainMenu);

                log.Info("Done Creating Menus");
            }

            if (TranslationManager.PullStringsFromCATEnabled)
            {
                CustomWindow pullStringsFromCATWindow = new CustomWindow();
                PullStringsFromCATView pullStringsFromCATView = new PullStringsFromCATView();

                PullStringsFromCATViewModel pullStringsFromCATViewModel = new PullStringsFromCATViewModel();

                pullStringsFromCATView.DataContext = pullStringsFromCATViewModel;

                pullStringsFromCATWindow.Width = 430;
                pullStringsFromCATWindow.Content = pullStringsFromCATView;
                pullStringsFromCATWindow.Title = "Strings Pulled from CAT";
                pullStringsFromCATWindow.Resizable = true;
                pullStringsFromCATWindow.ResizeMode = ResizeMode.CanResizeWithGrip;

                pullStringsFromCATWindow.Top = 0;
                // Places the 430-wide window flush with the right edge of the primary screen's
                // working area.
                pullStringsFromCATWindow.Left = Screen.PrimaryScreen.WorkingArea.Width - 430;

                pullStringsFromCATWindow.Topmost = true;

                pullStringsFromCATWindow.Show();
            }
        }

        private void SubscribeToKeyDownEvent(System.Windows.Input.KeyEventHandler handler)
        {
            _TopLevelView.PreviewKeyDown += handler;
        }

        private void UnsubscribeFromKeyDownEvent(System.Windows.Input.KeyEventHandler handler)
        {
            _TopLevelView.PreviewKeyDown -= handler;
        }
        #endregion

        #endregion



        #region Public Methods

        /// <summary>
        /// Used to sets the font on the winFormsHost.
        /// </summary>
        /// <param name="font">The font to use.</param>
        /// <param name="winFormsHost">The winFormsHost to apply the font to.</param>
        public static void ApplyFontToWindowsFormsHost(System.Drawing.Font font, WindowsFormsHost winFormsHost)
        {
            winFormsHost.FontFamily = new System.Windows.Media.FontFamily(font.FontFamily.Name);

            //WpF font sizes are in pixels whereas Winforms is in points.
            //72 points per inch standard for written text, while the WpF font uses 96 pixels per inch as a standard. 
            //By multipyling by (96/72) we can correctly convert. 
            //Both 8 point and 8 pixel fonts are readable on our screens but the pixel fonts (which we typically use
            //are more readable when enlarged. 
            winFormsHost.FontSize = font.Size * 96f / 72f;
        }

        /// <summary>
        /// Sets the font on a WinFormsHost to the default Winforms font.
        /// </summary>
        /// <param name="winFormsHost"></param>
        public static void ApplyDefaultFontToWindowsFormsHost(WindowsFormsHost winFormsHost)
        {
            ApplyFontToWindowsFormsHost(System.Drawing.SystemFonts.DefaultFont, winFormsHost);
        }

        #region IDialogOwner Interface

        /// <summary>
        /// Tells if the owner is a top level window.
        /// </summary>
        public bool IsTopLevelWindow
        {
            get { return _TopLevelWindow != null ? _TopLevelWindow.IsTopLevelWindow : false; }
        }

        /// <summary>
        /// Suspends balloon window layout tracking before the parent is deactivated.
        /// </summary>
        public void ParentPreDeactivated()
        {
            BalloonWindow.SuspendLayoutTracking = true;
        }

        /// <summary>
        /// Tells me to deactivate myself all my children completely.
        /// </summary>
        public void DeactivateCompletely()
        {
            // The list is copied first, so a window removing itself from _OpenWindows while
            // closing does not break the enumeration.
            this._OpenWindows.ToList().ForEach(w => w.PerformClose());

            // Layout tracking, suspended in ParentPreDeactivated, is resumed only after every open
            // window has been asked to close.
            BalloonWindow.SuspendLayoutTracking = false;
        }

        #endregion

        /// <summary>
        /// Tells if a modal dialog is open.
        /// </summary>
        public bool IsModalDialogOpen { get; set; }

        private WeakMulticastDelegate<EventHandler> _BeginModal = null;
        
        /// <summary>
        /// Fires when modal dialog is opening.
        /// </summary>
        [WeakEvent("_BeginModal")]
        public event EventHandler BeginModal
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _BeginModal, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _BeginModal, value); }
        }

        /// <summary>
        /// Called to let observers know the begin modal event has been fired.
        /// </summary>
        public void OnBeginModal()
        {
            // Sender is this instance, while EndModal below passes null as the sender.
            if (_BeginModal != null)
                _BeginModal.Invoke(this, EventArgs.Empty);
        }

        private WeakMulticastDelegate<EventHandler> _EndModal = null;

        /// <summary>
        /// Fires when modal dialog is closing.
        /// </summary>
        [WeakEvent("_EndModal")]
        public event EventHandler EndModal
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _EndModal, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _EndModal, value); }
        }

        /// <summary>
        /// Called to let observers know the end modal event has been fired.
        /// </summary>
        public void OnEndModal()
        {
            if (_EndModal != null)
                _EndModal.Invoke(null, EventArgs.Empty);
        }

        #endregion

        #region Delegation helpers

        /// <summary>
        /// Displays the help system for the INSPIRE Application.
        /// </summary>
        public void DoDisplayHelp()
        {
            InspireHelp.DisplayHelp(this, HelpAccessMethod.NoFilter);            
        }

        public void AddMenuItem(MenuItem menuItem)
        {
            if (_TopLevelView != null)
                _TopLevelView.MainMenu.Items.Add(menuItem);
        }

        #endregion

        #region IWpfOwner

        public void SetCursor(CursorType cursor, bool preventNesting)
        {
            ApplicationCursorManager.SetCursor(cursor, preventNesting);
        }

        public void SetCursor(CursorType cursor)
        {
            ApplicationCursorManager.SetCursor(cursor);
        }

        public void RestoreCursor(CursorType restoreFrom)
        {
            ApplicationCursorManager.RestoreFromCursor(restoreFrom);
        }

        public void AddContent(FrameworkElement content)
        {
            content.Width = double.NaN;
            content.Height = double.NaN;

            _TopLevelView.MainContentPanel.Children.Add(content);
        }

        public void RemoveContent(FrameworkElement content)
        {
            _TopLevelView.MainContentPanel.Children.Remove(content);
        }

        internal void AddContent(System.Windows.Forms.Control control, bool sizeContentToContainer, int gridRow = 0)
        {
            WindowsFormsHost newWinFormsHost = new NoFlickerWindowsFormsHost();
            newWinFormsHost.Margin = new Thickness(1.0, 1.0, 1.0, 1.0);
            newWinFormsHost.ClipToBounds = true;

            ApplyFontToWindowsFormsHost(control.Font, newWinFormsHost);

            // One host per control. Adding the same control again replaces the entry, and the
            // earlier host is no longer tracked.
            _HostedWinFormsControls[control] = newWinFormsHost;

            if (sizeContentToContainer)
            {
                // The panel's actual size is truncated to whole pixels; for example, 812.6 x 540.4
                // becomes 812 x 540.
                control.Size = new System.Drawing.Size((int)_TopLevelView.MainContentPanel.ActualWidth, (int)_TopLevelView.MainContentPanel.ActualHeight);
            }
            newWinFormsHost.Child = control;
            this.AddContent(newWinFormsHost);
            // The row is set after the host is in the panel. It only takes effect if
            // MainContentPanel is a Grid.
            Grid.SetRow(newWinFormsHost, gridRow);
        }

        /// <summary>
        /// This is the size of the content panel that the main winforms control is hosted in.
        /// </summary>
        public System.Drawing.Size MainContentSize
        {
            get { return new System.Drawing.Size((int)_TopLevelView.MainContentPanel.ActualWidth, (int)_TopLevelView.MainContentPanel.ActualHeight); }
        }

        internal void ShowContent(System.Windows.Forms.Control control)
        {
            // The indexer throws if the control was never added through AddContent. The host is
            // made visible before its child control.
            _HostedWinFormsControls[control].Visibility = System.Windows.Visibility.Visible;
            control.Visible = true;
        }

        internal void HideContent(System.Windows.Forms.Control control)
        {
            // The reverse of ShowContent: the control is hidden before its host. Throws for a
            // control that has no host.
            control.Visible = false;                    
            _HostedWinFormsControls[control].Visibility = System.Windows.Visibility.Hidden;
        }

        internal void RemoveContent(System.Windows.Forms.Control control)
        {
            WindowsFormsHost currentHost;

            // Removing a control that was never added, or was already removed, does nothing.
            if (_HostedWinFormsControls.TryGetValue(control, out currentHost))
            {
                _HostedWinFormsControls.Remove(control);
                this.RemoveContent(currentHost);
                // The child is detached before the host is disposed, and the dictionary entry is
                // dropped first so no lookup can return the disposed host.
                currentHost.Child = null;
                currentHost.Dispose(); 
            }

        }

        #endregion

        #region Navigation Helpers

        /// <summary>
        /// Performs a navigation with a wait cursor if command is invoked.
        /// </summary>
        /// <param name="viewType"></param>
        /// <param name="clickedButton"></param>
        internal void PerformNavigationWithWaitCursor(FittingViewType viewType, System.Windows.Forms.Control clickedButton)
        {
            // The wait cursor is always restored in finally, even if navigation throws, so the
            // set/restore calls stay paired.
            try
            {
                this.SetCursor(CursorType.WaitCursor);

                //Make sure people aren't switching us into this if we aren't in full mode.
                //This could happen from an old button that still had focus.
                if (viewType == FittingViewType.RealTimeTestboxGraphController  ||
                     viewType == FittingViewType.RealTimeTestboxComponentController )
                {
                    // The testbox controllers are remapped to the navigation controller outside
                    // full mode. In full mode the requested view is used unchanged.
                    if (!AppController.Instance.InspireIsInFullMode)
                    {
                        viewType = FittingViewType.RealTimeTestBoxNavigationController;
                    }
                }

                AppController.Instance.SessionController.FittingController.NavigateToView(viewType);
            }
            finally
            {
                this.RestoreCursor(CursorType.WaitCursor);
            }
        }

        #endregion

        #region View Update for Transition

        /// <summary>
        /// Order matters here. Entering a fitting is handled before the nav bar is synced to the
        /// new view, and leaving a fitting is handled after the sync, so the nav bar always sees
        /// the fitting context it expects.
        /// </summary>
        internal void UpdateWithViewTransition(IView oldView, IView newView)
        {
            if (!IsFittingView(oldView) && IsFittingView(newView))
            {
                this.UpdateViewForEnterFitting(new DataContextServiceProvider(newView.GetModel() as FittingModel));
            }

            if (newView.GetController() is InspireFittingController)
            {
                InspireFittingController inspireController = newView.GetController() as InspireFittingController;

                // Both presentation refreshes run inside one binaural event transaction, so the
                // events they raise are grouped rather than fired one at a time.
                using (inspireController.Model.FittingDataManager.CreateBinauralEventTransaction(String.Empty))
                {
                    inspireController.RealTimePresentationMediator.RefreshPresentationRules(newView as IFittingView);
                    inspireController.GraphDisplayModeMediator.RefreshGraphDisplayMode(newView as IFittingView);
                }
            }

            if (this.NavBarMediator != null)
            {
                this.NavBarMediator.SyncNavBarWithView(newView);
            }

            if (IsFittingView(oldView) && !IsFittingView(newView))
            {
                this.UpdateViewForExitFitting(oldView, newView);
            }
        }

        /// <summary>
        /// Counseling and product-services views count as fitting views only when their
        /// FittingParticipation flag is set. Any other view counts only if it implements
        /// IFittingView.
        /// </summary>
        private static bool IsFittingView(IView view)
        {
            if (view is ICounselingToolsView)
            {
                return (view as ICounselingToolsView).FittingParticipation;
            }

            if (view is IProductServicesView)
            {
                return (view as IProductServicesView).FittingParticipation;
            }

            return view is IFittingView;
        }

        private void UpdateViewForEnterFitting(INavBarMediatorService newFitting)
        {
            this.NavBarMediator.SyncNavBarWithEnterFitting(newFitting);
        }

        private void UpdateViewForExitFitting(IView oldView, IView newView)
        {        
            this.NavBarMediator.SyncNavBarWithExitFitting();
            SoundEnvironmentManager.Instance.StopCurrentEnvironment();
            SoundEnvironmentManager.Instance.DisposeAllSoundEnvironmentsExceptMediaPlayer();
            DataLogging.DataLoggingFormDirectorBase.ResetStaticControlsForDataLogging(true);
        }

      
        #endregion
    }
}
