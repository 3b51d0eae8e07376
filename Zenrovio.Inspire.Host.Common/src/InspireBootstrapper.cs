using System;
using System.Windows;
using System.Windows.Threading;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Inspire.GlobalViews.WPF.TopLevelView;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Host.Common
{
    /// <summary>
    /// The program's start. A host hands over its office-system root and the root's arguments;
    /// the bootstrapper creates the controller, initialises the office system and communications,
    /// opens the main window and runs the WPF application loop.
    /// </summary>
    /// <remarks>
    /// Fields hold no WPF types, so the class loads where WPF is missing until a window is made.
    /// </remarks>
    public class InspireBootstrapper
    {
        private static readonly InspireBootstrapper _instance = new InspireBootstrapper();

        private Dispatcher _primaryDispatcher;

        private string _title;

        public static InspireBootstrapper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Runs on the UI thread once the application loop has started; set it before
        /// <see cref="RunApplication"/>.
        /// </summary>
        public Action PostStartupAction { get; set; }

        /// <summary>
        /// The main window's dispatcher, through which the office systems' calls from other threads
        /// reach the UI; null until CreateUI has made the window.
        /// </summary>
        public Dispatcher PrimaryInteropDispatcher
        {
            get { return _primaryDispatcher; }
        }

        public bool HasPrimaryDispatcher
        {
            get { return _primaryDispatcher != null; }
        }

        /// <summary>
        /// Starts the program on the root that <paramref name="rootFactory"/> returns.
        /// </summary>
        public IntPtr CreateUI(bool isRegisteredModule, Func<IOfficeSystemRoot> rootFactory, params object[] initializationArgs)
        {
            return CreateUI(isRegisteredModule, new OfficeSystemRootProvider(rootFactory), initializationArgs);
        }

        /// <summary>
        /// Creates the controller, initialises the root with <paramref name="initializationArgs"/>,
        /// starts communications and shows the main window.
        /// </summary>
        /// <returns>The main window's handle; IntPtr.Zero when the office system does not initialise
        /// or the evaluation renewal code is refused, and no window is made.</returns>
        public IntPtr CreateUI(bool isRegisteredModule, OfficeSystemRootProvider rootProvider, params object[] initializationArgs)
        {
            // The dialogs before the top-level window (WPF's first main window) must not end the application.
            Application application = Application.Current ?? new Application();
            application.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            var beginInvoke = new BeginInvokeProxy();
            var controller = new InspireController(beginInvoke);
            if (!controller.InitializeOfficeSystemAndUserPreferences(rootProvider.Root, initializationArgs))
            {
                return IntPtr.Zero;
            }

            if (!controller.CheckAndPromptForRenewalCode())
            {
                return IntPtr.Zero;
            }

            var fittingProxy = new CommunicationsFittingProxy();
            controller.InitializeCommunications(fittingProxy.CurrentLocaleSupportsSharc, fittingProxy.CurrentWirelessRFProfile);

            var window = new InspireTopLevelWindow();
            if (_title != null)
            {
                window.Title = _title;
            }

            beginInvoke.SetDispatcher(window.Dispatcher);
            controller.CreateUI(new TopLevelView(), window);
            application.MainWindow = window;
            application.ShutdownMode = ShutdownMode.OnMainWindowClose;
            _primaryDispatcher = window.Dispatcher;
            window.Show();

            controller.InitializeDataTracking();
            controller.PersistAccountNumbers();
            controller.PerformInitialNavigationFromOfficeSystem();

            return window.Handle;
        }

        /// <summary>
        /// Runs the application loop until the main window closes; the post-startup action runs once
        /// the loop is idle.
        /// </summary>
        public void RunApplication()
        {
            Window window = InspireController.Instance.View.TopLevelWindow.Window;
            window.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(OnApplicationStarted));
            Application.Current.Run(window);
        }

        private void OnApplicationStarted()
        {
            Win32.CloseSplashScreen();
            InspireController.Instance.CheckAndPromptForProgrammerOnFirstRun();
            if (PostStartupAction != null)
            {
                PostStartupAction();
            }
        }

        /// <summary>
        /// Sets the main window's title; a title set before the window exists is used when it is made.
        /// </summary>
        public void SetTitle(string title)
        {
            _title = title;
            if (_primaryDispatcher != null)
            {
                SetWindowTitle(title);
            }
        }

        private static void SetWindowTitle(string title)
        {
            InspireController.Instance.View.TopLevelWindow.Window.Title = title;
        }

        /// <summary>
        /// Makes the main window the owner of <paramref name="window"/>; before the main window
        /// exists the window stays unowned.
        /// </summary>
        public void SetTopLevelWindowAsOwner(Window window)
        {
            if (_primaryDispatcher != null)
            {
                InspireController.Instance.View.TopLevelWindow.SetAsOwnerOfWindow(window);
            }
        }

        public void Show()
        {
            if (_primaryDispatcher != null)
            {
                _primaryDispatcher.BeginInvoke(new Action(() => InspireController.Instance.View.TopLevelWindow.Window.Show()));
            }
        }

        public void Hide()
        {
            if (_primaryDispatcher != null)
            {
                _primaryDispatcher.BeginInvoke(new Action(() => InspireController.Instance.View.TopLevelWindow.Window.Hide()));
            }
        }

        /// <summary>
        /// Asks the main window to close, which lets the program save and shut the office system down.
        /// </summary>
        /// <returns>true when the window closed or the loop has already ended; false when the close
        /// was refused.</returns>
        public bool ShutDown()
        {
            Dispatcher dispatcher = _primaryDispatcher;
            if (dispatcher == null || dispatcher.HasShutdownStarted)
            {
                return true;
            }

            return dispatcher.Invoke(new Func<bool>(CloseMainWindow));
        }

        private static bool CloseMainWindow()
        {
            var window = (InspireTopLevelWindow)InspireController.Instance.View.TopLevelWindow;
            window.ShutDown();
            return window.IsClosed;
        }

        public void HandleUnhandledException(Exception exception)
        {
            UnhandledExceptionManager.Instance.HandleUnhandledException(exception);
        }
    }
}
