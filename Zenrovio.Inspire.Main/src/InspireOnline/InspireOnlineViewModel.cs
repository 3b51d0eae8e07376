/*
 * Hosts a CefSharp WPF browser for the get-started page. The view binds its browser to WebBrowser,
 * whose setter attaches the shared life-span and request handlers and the load events, and
 * detaches and disposes any browser it replaces. FrameLoadEnd and LoadError clear IsLoading, and
 * every error except an aborted load also sets HasLoadError. RefreshCommand resets both flags and
 * reloads Url. A 33 ms timer keeps pumping CEF's message loop on the UI dispatcher until Dispose
 * stops it and disposes the browser.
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

namespace Zenrovio.Inspire.Main.InspireOnline
{
    /// <summary>
    /// ViewModel of Inspire Online Content View.
    /// </summary>
    public class InspireOnlineViewModel : PropertyChangedViewModel, IDisposable
    {
        private IWpfWebBrowser _webBrowser;

        /// <summary>
        /// Starts true because the page counts as loading from construction until the first
        /// FrameLoadEnd or LoadError clears it.
        /// </summary>
        private bool _isLoading = true;
        private bool _hasLoadError = false;

        private DelegateCommand _refreshCommand;

        private Timer _timer;
        private readonly LifeSpanHandler _lifeSpanHandler;
        private readonly RequestEventHandler _requestEventHandler;

        private const int MaxTimerDelay = 33;//this is roughly 30 frames per second

        public InspireOnlineViewModel()
        {
            // The callback reads WebBrowser when it runs, not now, so it loads Url into whichever
            // browser is attached at that moment.
            _lifeSpanHandler = new LifeSpanHandler(() => { WebBrowser.Load(Url); });
            _requestEventHandler = new RequestEventHandler();
            
            // check to see if url keyboard combination is pressed on load
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                // Queued on the dispatcher rather than shown inline, so the message box with the
                // configured Url appears after construction has finished.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SimpleCustomWpfMessageBox.Show(Url, "", System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
                }));
            }

            // AutoReset keeps it firing every 33 ms, about 30.3 times per second (1000 / 33),
            // until Dispose stops it.
            _timer = new Timer { Interval = MaxTimerDelay, AutoReset = true };
            _timer.Start();
            _timer.Elapsed += TimerTick;
        }
        
        /// <summary>
        /// Url for the Inspire Online.
        /// </summary>
        public string Url => UIConfigurationManager.GetStartedUrl;

        /// <summary>
        /// Gets or set the web browser wrapper.
        /// </summary>
        public IWpfWebBrowser WebBrowser
        {
            get => _webBrowser;
            set
            {
                // There are three cases: the first non-null browser is adopted, null releases and
                // disposes the current one, and a different browser replaces it. Assigning the
                // same reference again, or null when none is attached, falls through and changes
                // nothing.
                if(_webBrowser == null && value != null)
                {
                    _webBrowser = value;

                    _webBrowser.LifeSpanHandler = _lifeSpanHandler;
                    _webBrowser.RequestHandler = _requestEventHandler;
                    SubscribeToWebBrowserEvents();
                }
                else if(_webBrowser != null && value == null)
                {
                    // The events are removed before the dispose, so the outgoing browser no longer
                    // calls back into this view model.
                    UnubscribeToWebBrowserEvents();
                    // webBrowser.WebBrowser is of IDisposable. When the webBrowser is being removed, we want to Dispose it.
                    _webBrowser.RequestHandler = null;
                    _webBrowser.LifeSpanHandler = null;
                    _webBrowser.Dispose();
                    _webBrowser = null;
                }
                else if (_webBrowser != null && _webBrowser != value)
                {
                    UnubscribeToWebBrowserEvents();

                    // webBrowser.WebBrowser is of IDisposable. When the webBrowser is being removed, we want to Dispose it.
                    _webBrowser.RequestHandler = null;
                    _webBrowser.LifeSpanHandler = null;
                    _webBrowser.Dispose();
                    
                    // Handlers are attached only after the old browser has let go of them and been
                    // disposed, so the shared handler instances serve one browser at a time.
                    _webBrowser = value;

                    _webBrowser.LifeSpanHandler = _lifeSpanHandler;
                    _webBrowser.RequestHandler = _requestEventHandler;
                    SubscribeToWebBrowserEvents();
                }
            }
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

            // An aborted load only ends the loading state; every other error code also switches
            // the view to its error state.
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
        /// Both flags are reset before the load is queued at Background priority, so the view shows
        /// loading and drops the error state before the browser starts navigating again.
        /// </summary>
        private void ExecuteRefresh(object parameter)
        {
            HasLoadError = false;
            IsLoading = true;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                WebBrowser.Load(Url);
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Disposes resources.
        /// </summary>
        public void Dispose()
        {
            // Stopping the timer first ends the message-loop pumping; the null check lets a
            // repeated Dispose skip this part.
            if(_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }

            WebBrowser?.Dispose();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the CEF message-loop work is marshalled to
            // the UI dispatcher at Render priority.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
               Cef.DoMessageLoopWork();
            }), DispatcherPriority.Render);
        }
    }
}
