/*
 * Drives an embedded CefSharp browser that plays a local HTML tutorial, and exposes replay and
 * close commands. The LifeSpanHandler is given PlayTutorial, which builds a file URI to the page
 * and loads it, passing the skin accent colour and translated labels as query parameters. A 33 ms
 * timer keeps Cef's message loop pumped on the UI thread. Replay stays disabled for seven seconds
 * after each load or reload. Closing inside that window is tracked as leaving the tutorial early.
 */
using CefSharp;
using CefSharp.Wpf;
using InspireStringEnums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    public class TutorialViewModel : PropertyChangedViewModel, IDisposable
    {
        private IWpfWebBrowser _webBrowser;
        private bool _canExecuteReplayCommand;
        private DelegateCommand _replayCommand;
        private DelegateCommand _closeCommand;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why TimerTick
        /// marshals its work to the dispatcher.
        /// </summary>
        private Timer _timer;
        private readonly LifeSpanHandler _lifeSpanHandler;
        /// <summary>
        /// The interval is in milliseconds, so 33 ms gives about 30 message-loop pumps per second.
        /// </summary>
        private const int MaxTimerDelay = 33;

        public TutorialViewModel()
        {
            _lifeSpanHandler = new LifeSpanHandler(PlayTutorial);

            _timer = new Timer
            {
                Interval = MaxTimerDelay,
                AutoReset = true
            };
            _timer.Start();
            _timer.Elapsed += TimerTick;
        }

        public Action PerformClose { get; set; }

        public IWpfWebBrowser WebBrowser
        {
            get
            {
                return _webBrowser;
            }

            // Attaching a first browser hooks up the shared LifeSpanHandler, and clearing it
            // unhooks and disposes the old browser. Swapping browsers disposes the old one and
            // hooks up the new one. Setting the same browser again, or setting null when none is
            // held, changes nothing.
            set
            {
                if (_webBrowser == null && value != null)
                {
                    _webBrowser = value;
                    _webBrowser.LifeSpanHandler = _lifeSpanHandler;
                }
                else if (_webBrowser != null && value == null)
                {
                    _webBrowser.LifeSpanHandler = null;
                    _webBrowser.Dispose();
                    _webBrowser = null;
                }
                else if (_webBrowser != null && _webBrowser != value)
                {
                    _webBrowser.LifeSpanHandler = null;
                    _webBrowser.Dispose();
                    _webBrowser = value;
                    _webBrowser.LifeSpanHandler = _lifeSpanHandler;
                }
            }
        }

        public ICommand ReplayCommand
        {
            get { return _replayCommand ?? (_replayCommand = new DelegateCommand(ExecuteReplay, CanExecuteReplay)); }
        }

        /// <summary>
        /// The finally block schedules re-enabling even if Reload throws, so the command cannot
        /// stay disabled.
        /// </summary>
        private void ExecuteReplay(object parameter)
        {
            TrackData.UserControlsReplayTutorialClicked();
            try
            {
                CanExecuteReplayCommand = false;
                WebBrowser.Reload();
            }
            finally
            {
                Application.Current.Dispatcher.DelayInvoke(TimeSpan.FromSeconds(7), () =>
                {
                    CanExecuteReplayCommand = true;
                });
            }
        }
        
        private bool CanExecuteReplay(object parameter)
        {
            return CanExecuteReplayCommand;
        }
        
        /// <summary>
        /// CanExecuteChanged is raised only on a real change, so bound controls re-query their
        /// state just when it flips.
        /// </summary>
        private bool CanExecuteReplayCommand
        {
            get
            {
                return _canExecuteReplayCommand;
            }

            set
            {
                if (_canExecuteReplayCommand != value)
                {
                    _canExecuteReplayCommand = value;
                    _replayCommand.FireCanExecuteChanged();
                }
            }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteClose)); }
        }

        /// <summary>
        /// Nothing happens unless the view has set PerformClose. A disabled replay means the
        /// seven-second window after the last load is still open.
        /// </summary>
        private void ExecuteClose(object parameter)
        {
            if (PerformClose != null)
            {
                if (!CanExecuteReplayCommand)
                {
                    TrackData.UserControlsTutorialExitedBeforeCompletion();
                }
                PerformClose();
            }
        }
        
        private void PlayTutorial()
        {
            try
            {
                CanExecuteReplayCommand = false;

                ApplyFixForMicrosoftBug594562();

                // The colour becomes a six-digit uppercase hex string with no '#' or alpha. For
                // example, R=255, G=128, B=0 gives FF8000.
                Color accentColor = (Color)SkinResources.CurrentSkinResources["brandAccentColor"];
                var hexCode = accentColor.R.ToString("X2", CultureInfo.InvariantCulture) + accentColor.G.ToString("X2", CultureInfo.InvariantCulture) + accentColor.B.ToString("X2", CultureInfo.InvariantCulture);

                Dictionary<string, string> keyValueDictionary = new Dictionary<string, string>
                {
                    { "color", hexCode },
                    { "dragLabel", UITranslator.GetString(InspireStringKeys.DemoDragLabel) },
                    { "dropLabel", UITranslator.GetString(InspireStringKeys.DemoDropLabel) },
                    { "spLabel", UITranslator.GetString(InspireStringKeys.SoundPointTitle) },
                    { "phLabel", AudiologyTranslator.GetString(AudiologyStringKeys.PersonalityHeadingText) },
                    { "e2eLabel", UITranslator.GetString(InspireStringKeys.EarningHealthIndicatorTitle) },
                    { "disabledLabel", UITranslator.GetString(InspireStringKeys.DemoDisabledLabel) },
                    { "volume", UITranslator.GetString(InspireStringKeys.DemoVolume) },
                    { "tinnitus", UITranslator.GetString(InspireStringKeys.DemoTinnitus) },
                    { "memory", UITranslator.GetString(InspireStringKeys.DemoMemory) },
                    { "mute", UITranslator.GetString(InspireStringKeys.DemoMute) },
                    { "right", UITranslator.GetString(InspireStringKeys.DemoRight) },
                    { "left", UITranslator.GetString(InspireStringKeys.DemoLeft) },
                    { "sprinkler", UITranslator.GetString(InspireStringKeys.DemoSprinkler) },
                    { "volumeup", UITranslator.GetString(InspireStringKeys.DemoVolumeUp) },
                    { "volumedown", UITranslator.GetString(InspireStringKeys.DemoVolumeDown) },
                    { "select", UITranslator.GetString(InspireStringKeys.DemoSelect) }
                };

                // The page is resolved from the folder holding this assembly, not from the working
                // directory.
                string folderPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                Uri localUri = new Uri(@"file://" + folderPath + RelativePath);
                // Starting from the bare file URI, each pair is appended in turn in the
                // dictionary's enumeration order.
                localUri = keyValueDictionary.Aggregate(localUri, (current, queryKvp) =>
                {
                    string query = HttpUtility.UrlPathEncode(queryKvp.Value);
                    return current.AddQuery(queryKvp.Key, query);
                });

                WebBrowser.Load(localUri.ToString());
            }
            finally
            {
                Application.Current.Dispatcher.DelayInvoke(TimeSpan.FromSeconds(7), () =>
                {
                    CanExecuteReplayCommand = true;
                });
            }
        }

        /* Sets an additional flag on the framework's internal file URI parser so that
         * the local tutorial page can be loaded with its query parameters.
         */
        private void ApplyFixForMicrosoftBug594562()
        {
            // Reads the static file-URI parser and its private flags field by reflection, then ORs
            // in the flag. Because the parser is static, the change lasts for the process, and
            // repeating it on each load leaves the value unchanged. If either field is not found,
            // GetField returns null and the next call throws.
            Type uriParserType = typeof(System.UriParser);
            UriParser uriParser = (UriParser)uriParserType.GetField("FileUri", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            FieldInfo fieldInfo = uriParserType.GetField("m_Flags", BindingFlags.NonPublic | BindingFlags.Instance);
            int parserFlags = (int)fieldInfo.GetValue(uriParser);

            const int ParserFlag = 0x20;
            parserFlags |= ParserFlag;
            fieldInfo.SetValue(uriParser, parserFlags);
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so only an exact match selects the page
        /// without tinnitus.
        /// </summary>
        private string RelativePath
        {
            get
            {
                if (UITranslator.Context.targetAudience == "Pelvitix")
                {
                    return @"\UserControls\Accordion\ConfigurationSection\DemoWithoutTinnitus\Demo_Modal_Main.html";
                }

                return @"\UserControls\Accordion\ConfigurationSection\Tutorial\Demo_Modal.html";
            }
        }
        
        /// <summary>
        /// Nulling the timer means a second Dispose skips the timer shutdown.
        /// </summary>
        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }

            WebBrowser?.Dispose();
        }
        
        /// <summary>
        /// This runs on a timer thread, so the Cef call is posted to the UI dispatcher at Render
        /// priority.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => Cef.DoMessageLoopWork()), DispatcherPriority.Render);
        }
    }

    public static class HttpExtensions
    {
        #region Public Methods and Operators

        /// <summary>
        /// Existing parameters are kept. Adding a name that is already present keeps both values
        /// rather than replacing the first one.
        /// </summary>
        public static Uri AddQuery(this Uri uri, string name, string value)
        {
            var httpValueCollection = HttpUtility.ParseQueryString(uri.Query, System.Text.Encoding.Default);

            httpValueCollection.Add(name, value);

            var ub = new UriBuilder(uri);
            ub.Query = httpValueCollection.ToString();

            return ub.Uri;
        }
        #endregion
    }
}
