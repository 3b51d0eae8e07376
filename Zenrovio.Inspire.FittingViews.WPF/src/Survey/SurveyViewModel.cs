/*
 * Hosts a CefSharp browser that shows a survey page identified by a per-instance random key. The
 * first read of Url creates the key, reports it through TrackData and caches the resulting
 * address, so every later load and refresh uses the same survey. WebBrowser attaches the lifespan
 * handler and load events. Those events set IsLoading and HasLoadError, but only when their URL
 * exactly matches Url. While the view is active, a timer pumps CEF's message loop on the UI
 * thread.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Survey
{
    using CefSharp.Wpf;
    using Zenrovio.DataTracking;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Shared.Controls.WPF;
    using System;
    using System.ComponentModel.Composition;
    using System.Timers;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// NonShared creation gives each import its own instance, and with it a new survey key.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SurveyViewModel : FittingViewModel, IDisposable
    {
        /// <summary>
        /// Empty until Url is first read, then kept for the lifetime of the instance.
        /// </summary>
        private string _url;
        /// <summary>
        /// Guid.Empty marks that no key has been created yet.
        /// </summary>
        private Guid _surveyKey;
        private IWpfWebBrowser _webBrowser;
        private bool _hasLoadError;
        private DelegateCommand _refreshCommand;
        private Timer _timer;
        private const int MaxTimerDelay = 33;
        private bool _isLoading = true;
        private readonly LifeSpanHandler _lifeSpanHandler;

        [ImportingConstructor]
        public SurveyViewModel(IFittingViewModelContext context) : base(context)
        {
            // The callback reads Url, so the first load also creates and tracks the survey key.
            _lifeSpanHandler = new LifeSpanHandler(() => WebBrowser.Load(Url));
        }

        public string Url
        {
            get
            {
                if (_url == null)
                {
                    // The Guid is added in its default hyphenated form after the configured survey
                    // base address.
                    _url = UIConfigurationManager.SurveyUrl + SurveyKey;
                }
                return _url;
            }
        }

        public Guid SurveyKey
        {
            get
            {
                if (_surveyKey == Guid.Empty)
                {
                    _surveyKey = Guid.NewGuid();
                    // The key is tracked only when it is created, so each instance reports it
                    // once.
                    TrackData.TrackSurveyKey(_surveyKey.ToString());
                }
                return _surveyKey;
            }
        }

        public IWpfWebBrowser WebBrowser
        {
            get =>
                _webBrowser;

            set
            {
                if (_webBrowser == null && value != null)
                {
                    _webBrowser = value;
                    _webBrowser.LifeSpanHandler = _lifeSpanHandler;
                    SubscribeToWebBrowserEvents();
                }
                else if (_webBrowser != null && value == null)
                {
                    // In both the clearing and replacement branches, the old browser is detached
                    // from the handler and events but not disposed here.
                    UnubscribeToWebBrowserEvents();
                    _webBrowser.LifeSpanHandler = null;
                    _webBrowser = value;
                }
                else if (_webBrowser != null && _webBrowser != value)
                {
                    UnubscribeToWebBrowserEvents();
                    _webBrowser.LifeSpanHandler = null;
                    _webBrowser = value;
                    _webBrowser.LifeSpanHandler = _lifeSpanHandler;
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

        private void WebBrowser_FrameLoadEnd(object sender, CefSharp.FrameLoadEndEventArgs e)
        {
            // Only a frame whose URL exactly equals Url ends the loading state. Sub-frames, or a
            // page that lands on a different address, leave IsLoading true.
            if (e.Url == Url)
            {
                IsLoading = false;
            }
        }

        private void WebBrowser_LoadError(object sender, CefSharp.LoadErrorEventArgs e)
        {
            // Errors for other URLs, such as sub-resources, are ignored and do not show the error
            // state.
            if (e.FailedUrl == Url)
            {
                IsLoading = false;
                HasLoadError = true;
            }
        }

        public bool HasLoadError
        {
            get =>
                _hasLoadError;
            set
            {
                _hasLoadError = value;
                RaisePropertyChanged(() => HasLoadError);
            }
        }

        public bool IsLoading
        {
            get =>
                _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public ICommand RefreshCommand =>
            _refreshCommand ?? (_refreshCommand = new DelegateCommand(ExecuteRefresh));

        private void ExecuteRefresh(object parameter)
        {
            HasLoadError = false;
            IsLoading = true;
            // The cached Url is reloaded, so a refresh keeps the same survey key.
            Application.Current.Dispatcher.BeginInvoke((Action)(() => WebBrowser.Load(Url)), DispatcherPriority.Background);
        }

        protected override void SetActive()
        {
            base.SetActive();

            // Holding left Ctrl and left Shift on activation shows Url. Reading it here can also
            // create and track the key.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() => 
                {
                    SimpleCustomWpfMessageBox.Show(Url);
                }));
            }

            // Elapsed fires on a thread-pool thread every MaxTimerDelay milliseconds until
            // SetInactive stops it.
            _timer = new Timer
            {
                Interval = MaxTimerDelay,
                AutoReset = true
            };
            _timer.Start();
            _timer.Elapsed += TimerTick;
        }

        protected override void SetInactive()
        {
            base.SetInactive();
            if(_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // CEF work must run on the UI thread, so each tick posts it to the dispatcher at
            // Render priority.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                CefSharp.Cef.DoMessageLoopWork();
            }), DispatcherPriority.Render);
        }

        public void Dispose()
        {
            // Disposes only the browser currently held; browsers replaced earlier through the
            // setter are not disposed here.
            WebBrowser?.Dispose();
        }
    }
}
