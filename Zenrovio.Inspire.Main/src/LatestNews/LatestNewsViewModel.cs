/*
 * Shows the latest-news page in a CefSharp WPF browser. Assigning WebBrowser goes through
 * AttachWebBrowser and ReleaseWebBrowser, which give the shared life-span and request handlers and
 * the load events to one browser at a time and dispose the browser being dropped. Load events
 * drive IsLoading and HasLoadError for the view, and RefreshCommand clears both flags and reloads
 * Url. A 33 ms timer pumps CEF's message loop on the UI dispatcher until Dispose stops it.
 */
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CefSharp;
using CefSharp.Wpf;
using LifeSpanHandler = Zenrovio.Inspire.FittingViews.WPF.LifeSpanHandler;

namespace Zenrovio.Inspire.Main.LatestNews
{
    /// <summary>
    /// ViewModel of Latest News Content View.
    /// </summary>
    public class LatestNewsViewModel : PropertyChangedViewModel, IDisposable
    {
        private IWpfWebBrowser _webBrowser;

        /// <summary>
        /// True from construction; only FrameLoadEnd, LoadError or a refresh change it.
        /// </summary>
        private bool _isLoading = true;
        private bool _hasLoadError = false;

        private DelegateCommand _refreshCommand;

        private Timer _timer;
        private readonly LifeSpanHandler _lifeSpanHandler;
        private readonly RequestEventHandler _requestEventHandler;

        private const int MaxTimerDelay = 33;//this is roughly 30 frames per second

        public LatestNewsViewModel()
        {
            // The callback looks up WebBrowser each time it runs, so it always targets the browser
            // attached at that moment.
            _lifeSpanHandler = new LifeSpanHandler(() => { WebBrowser.Load(Url); });
            _requestEventHandler = new RequestEventHandler();

            // check to see if url keyboard combination is pressed on load
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                // Holding Left Ctrl and Left Shift while the view model is built queues a message
                // box that shows the configured Url.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SimpleCustomWpfMessageBox.Show(Url, "", System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
                }));
            }

            // Repeats every 33 ms, about 30.3 ticks per second, until Dispose stops it.
            _timer = new Timer { Interval = MaxTimerDelay, AutoReset = true };
            _timer.Start();
            _timer.Elapsed += TimerTick;
        }

        /// <summary>
        /// Url for the Latest News.
        /// </summary>
        public string Url => UIConfigurationManager.LatestNewsUrl;

        /// <summary>
        /// Gets or set the web browser wrapper.
        /// </summary>
        public IWpfWebBrowser WebBrowser
        {
            get => _webBrowser;
            set
            {
                // Assigning the same browser again, or null while none is attached, matches no
                // branch and leaves everything as it is.
                if (_webBrowser == null && value != null)
                {
                    _webBrowser = value;
                    AttachWebBrowser();
                }
                else if (_webBrowser != null && value == null)
                {
                    // Released before the field is cleared, because ReleaseWebBrowser works
                    // through _webBrowser and the WebBrowser getter.
                    ReleaseWebBrowser();
                    _webBrowser = null;
                }
                else if (_webBrowser != null && _webBrowser != value)
                {
                    // The order matters: the old browser is released while it is still in the
                    // field, and only then is the new one stored and attached.
                    ReleaseWebBrowser();
                    _webBrowser = value;
                    AttachWebBrowser();
                }
            }
        }

        /// <summary>
        /// Needs _webBrowser already set, since the event subscription goes through the WebBrowser
        /// getter, which returns that field.
        /// </summary>
        private void AttachWebBrowser()
        {
            _webBrowser.LifeSpanHandler = _lifeSpanHandler;
            _webBrowser.RequestHandler = _requestEventHandler;
            SubscribeToWebBrowserEvents();
        }

        /// <summary>
        /// Must run while _webBrowser still holds the outgoing browser; it leaves the field set, so
        /// callers clear or replace it afterwards.
        /// </summary>
        private void ReleaseWebBrowser()
        {
            UnubscribeToWebBrowserEvents();

            // The browser is disposable, so it is disposed when it is removed.
            _webBrowser.RequestHandler = null;
            _webBrowser.LifeSpanHandler = null;
            _webBrowser.Dispose();
        }

        private void SubscribeToWebBrowserEvents()
        {
            WebBrowser.FrameLoadEnd += WebBrowser_FrameLoadEnd;
            WebBrowser.LoadError += WebBrowser_LoadError;
        }

        private void UnubscribeToWebBrowserEvents()
        {
            WebBrowser.FrameLoadEnd -= WebBrowser_FrameLoadEnd;
            WebBrowser.LoadError -= WebBrowser_LoadError;
        }

        private void WebBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            IsLoading = false;
        }

        private void WebBrowser_LoadError(object sender, LoadErrorEventArgs e)
        {
            IsLoading = false;

            // Aborted loads end the loading state without showing an error; any other code sets
            // HasLoadError.
            if (e.ErrorCode != CefErrorCode.Aborted)
            {
                HasLoadError = true;
            }
        }

        /// <summary>
        /// Indicates if a load error has occurred.
        /// </summary>
        public bool HasLoadError
        {
            get => _hasLoadError;
            set
            {
                _hasLoadError = value;
                RaisePropertyChanged(() => HasLoadError);
            }
        }

        /// <summary>
        /// Indicates if the browser is loading content or not.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// Gets the refresh command.
        /// </summary>
        public System.Windows.Input.ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new DelegateCommand(ExecuteRefresh));

        /// <summary>
        /// The flags are cleared first so the view shows loading at once; the load itself waits in
        /// the dispatcher queue at Background priority.
        /// </summary>
        private void ExecuteRefresh(object parameter)
        {
            HasLoadError = false;
            IsLoading = true;

            Application.Current.Dispatcher.BeginInvoke(new Action(() => WebBrowser.Load(Url)), DispatcherPriority.Background);
        }

        /// <summary>
        /// Disposes resources.
        /// </summary>
        public void Dispose()
        {
            // The null check makes a second Dispose skip the timer; the browser is still disposed
            // through WebBrowser if one is attached.
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }

            WebBrowser?.Dispose();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // The thread-pool Elapsed callback only queues DoMessageLoopWork onto the UI
            // dispatcher at Render priority, so the CEF work runs on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(Cef.DoMessageLoopWork), DispatcherPriority.Render);
        }
    }
}
