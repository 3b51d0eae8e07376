/*
 * Hosts a CefSharp browser that shows the ReadySetHear web page for the current client and fitted
 * instruments. Url is rebuilt from the current client, user preferences, translation settings and
 * instrument data each time it is read, so every load and refresh sends current values. The view
 * assigns WebBrowser, which wires the lifespan handler and the load events that drive IsLoading
 * and HasLoadError. While the view is active, a timer pumps CEF's message loop on the UI thread.
 * SetInactive and Dispose stop the timer and dispose the browser.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.ReadySetHear
{
    using CefSharp.Wpf;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using Zenrovio.Inspire.OfficeSystem;
    using Zenrovio.Shared.Controls.WPF;
    using Zenrovio.Translation;
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Timers;
    using System.Web;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// MEF creates a new instance for each import, so every view gets its own browser, timer and
    /// handler.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReadySetHearViewModel : FittingViewModel, IDisposable
    {
        private static readonly string _baseUrl = "https://redirect.example/ReadySetHear.aspx";
        private IWpfWebBrowser _webBrowser;
        private bool _hasLoadError;
        private DelegateCommand _refreshCommand;
        private Timer _timer;
        /// <summary>
        /// Timer interval in milliseconds.
        /// </summary>
        private const int MaxTimerDelay = 33;
        private bool _isLoading = true;
        private readonly LifeSpanHandler _lifeSpanHandler;

        [ImportingConstructor]
        public ReadySetHearViewModel(IFittingViewModelContext context) : base(context)
        {
            // The handler is given a callback that loads Url into whichever browser WebBrowser
            // holds at that moment.
            _lifeSpanHandler = new LifeSpanHandler(() => WebBrowser.Load(Url));
        }

        /// <summary>
        /// Every key is always present, even when its value is empty. A null value from UrlEncode
        /// becomes an empty string in the interpolation, so a missing email gives "ClientEmail=".
        /// </summary>
        public string Url =>
            _baseUrl + '?' + GetInspireVersion() + '&' + GetTargetAudienceAndLocale() + '&' + GetPatientEmail() + '&' + GetPatientName() + '&' + GetShipToAccountNumber() + '&' + GetHearingAidInfo() + '&' + GetSerialNumber() + '&' + GetBirthdate();

        /// <summary>
        /// HttpUtility.UrlEncode leaves apostrophes as they are, so they are escaped here as well;
        /// for example "O'Neil Smith" becomes "O%27Neil+Smith". Null input returns null instead of
        /// throwing.
        /// </summary>
        private static string UrlEncode(string s) =>
            s == null ? null : HttpUtility.UrlEncode(s).Replace("'", "%27");

        /// <summary>
        /// nameof yields the key "Version"; the value is the displayed PFS version.
        /// </summary>
        private string GetInspireVersion() =>
            $"{nameof(Version)}={UrlEncode(new VersionNumberProvider().PFSVersionDisplay)}";

        /// <summary>
        /// The key names come from nameof, so they read "TargetAudience" and "Locale".
        /// </summary>
        private string GetTargetAudienceAndLocale() =>
            $"{nameof(TranslationManager.TargetAudience)}={UrlEncode(TranslationManager.TargetAudience)}&{nameof(TranslationManager.Locale)}={UrlEncode(TranslationManager.Locale)}";

        private string GetPatientEmail() =>
            $"ClientEmail={UrlEncode(OfficeSystemRoot.Instance.CurrentClient.Email)}";
        
        private object GetPatientName() =>
            $"FirstName={UrlEncode(OfficeSystemRoot.Instance.CurrentClient.FirstName)}&LastName={UrlEncode(OfficeSystemRoot.Instance.CurrentClient.LastName)}";

        private object GetShipToAccountNumber()
        {
            var userPrefs = new ShippingTabUserPreferencesFacade();
            return $"ShipToAccountNumber={UrlEncode(userPrefs.ShipToAccountNumber)}";
        }

        private object GetHearingAidInfo()
        {
            // When graph info for a side is null, that product is sent as an empty value rather
            // than being left out.
            var url = $"LeftProduct={UrlEncode((LeftGraphInstrumentInfo == null) ? "" : LeftGraphInstrumentInfo.InstrumentName)}&RightProduct={UrlEncode((RightGraphInstrumentInfo == null) ? "" : RightGraphInstrumentInfo.InstrumentName)}";

            url += "&LeftStyle=";
            // The style is looked up only for sides the fitting includes. A left-only fitting
            // therefore ends with "&LeftStyle=<name>&RightStyle=".
            if (SupportedSide.IsSideIncluded(Side.Left))
            {
                AudiologyInstrumentConfig config = ViewModelContext.LeftInstrument.Instrument.Definition.AudiologyInstrumentConfig;
                url += UrlEncode(Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(config.StyleID, config.FitDepthID, config.ProductLineIncludeID, config.CircuitFeaturePackageID));
            }

            url += "&RightStyle=";
            if (SupportedSide.IsSideIncluded(Side.Right))
            {
                AudiologyInstrumentConfig config = ViewModelContext.RightInstrument.Instrument.Definition.AudiologyInstrumentConfig;
                url += UrlEncode(Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(config.StyleID, config.FitDepthID, config.ProductLineIncludeID, config.CircuitFeaturePackageID));
            }

            return url;
        }

        private object GetSerialNumber() =>
            $"SNL={UrlEncode(ViewModelContext.LeftInstrument.SerialNumber)}&SNR={UrlEncode(ViewModelContext.RightInstrument.SerialNumber)}";

        /// <summary>
        /// Only month and day are sent, never the year. Invariant culture keeps the digits ASCII,
        /// so March 7 gives "BirthMonth=3&amp;BirthMonthDay=7".
        /// </summary>
        private object GetBirthdate() =>
            $"BirthMonth={UrlEncode(OfficeSystemRoot.Instance.CurrentClient.BirthDate.Month.ToString(CultureInfo.InvariantCulture))}&BirthMonthDay={UrlEncode(OfficeSystemRoot.Instance.CurrentClient.BirthDate.Day.ToString(CultureInfo.InvariantCulture))}";

        public IWpfWebBrowser WebBrowser
        {
            get =>
                _webBrowser;

            // Setting null when no browser is held, or setting the same instance again, changes
            // nothing.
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
                    // Events are unsubscribed before the field changes, because the subscribe
                    // helpers go through the WebBrowser property and must reach the old instance.
                    UnubscribeToWebBrowserEvents();
                    _webBrowser.LifeSpanHandler = null;
                    _webBrowser.Dispose();
                    _webBrowser = null;
                }
                else if (_webBrowser != null && _webBrowser != value)
                {
                    // A replacement detaches and disposes the old browser, then attaches the
                    // handler and events to the new one.
                    UnubscribeToWebBrowserEvents();
                    _webBrowser.LifeSpanHandler = null;
                    _webBrowser.Dispose();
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

        /// <summary>
        /// This handler does not check the frame or URL, so the first frame that finishes loading
        /// clears IsLoading.
        /// </summary>
        private void WebBrowser_FrameLoadEnd(object sender, CefSharp.FrameLoadEndEventArgs e)
        {
            IsLoading = false;
        }

        private void WebBrowser_LoadError(object sender, CefSharp.LoadErrorEventArgs e)
        {
            IsLoading = false;
            HasLoadError = true;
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

        /// <summary>
        /// The flags are set first so the UI shows the loading state at once. The load is queued at
        /// Background priority, behind pending higher-priority dispatcher work.
        /// </summary>
        private void ExecuteRefresh(object parameter)
        {
            HasLoadError = false;
            IsLoading = true;
            Application.Current.Dispatcher.BeginInvoke((Action)(() => WebBrowser.Load(Url)), DispatcherPriority.Background);
        }

        protected override void SetActive()
        {
            base.SetActive();

            // Holding left Ctrl and left Shift while the view activates shows the full Url in a
            // message box. The box is posted to the dispatcher so activation does not wait for it.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() => { SimpleCustomWpfMessageBox.Show(Url); }));
            }

            // System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread.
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
            // The timer is stopped, disposed and cleared, so message-loop pumping ends while the
            // view is inactive.
            if(_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // CEF's message loop work is marshalled to the UI thread at Render priority on every
            // tick.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                CefSharp.Cef.DoMessageLoopWork();
            }), DispatcherPriority.Render);
        }

        public void Dispose()
        {
            // Only the browser currently held is disposed; the timer is released in SetInactive.
            WebBrowser?.Dispose();
        }
    }
}
