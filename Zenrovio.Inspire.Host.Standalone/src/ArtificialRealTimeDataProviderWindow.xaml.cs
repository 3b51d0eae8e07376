/*
 * Implements IRealTimeDataProvider with artificial data built from this window's sliders and check
 * boxes, and registers the window as FittingDataManager's provider while it is open. Request flags
 * are kept per side by RealtimeDataStartStop. Polling a side throws until at least one flag is set
 * for it. BeginRealtimeDataPolling returns a result that is already completed and queues the
 * success callback. EndRealtimeDataPolling then builds one sample from the controls' current
 * values, with some arrays jittered by up to about five percent.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.Windows;

namespace Zenrovio.Inspire.Host.Standalone
{

    /// <summary>
    /// Interaction logic for ArtificialRealTimeDataProviderWindow.xaml
    /// </summary>

    public partial class ArtificialRealTimeDataProviderWindow : Window, IRealTimeDataProvider
    {
        /// <summary>
        /// One Random instance is reused, so successive samples differ.
        /// </summary>
        Random rand = new Random();
        /// <summary>
        /// Both sides start at None, so polling is rejected until flags are turned on.
        /// </summary>
        private GenericPair<RealTimeDataFlags> _rtdFlags =
            new GenericPair<RealTimeDataFlags>(RealTimeDataFlags.None, RealTimeDataFlags.None);

        public ArtificialRealTimeDataProviderWindow()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            FittingDataManager.RealTimeDataProvider = this;
        }

        protected override void OnClosed(EventArgs e)
        {
            FittingDataManager.RealTimeDataProvider = null;
            base.OnClosed(e);
        }

        private IRealTimeData CreateRealTimeData(Hia.Audiology.Side side)
        {
            // The defaults are 8 channels and 12 bands. When the model supports the extended
            // feature, both become 16.
            int numChannels = 8;
            int numBands = 12;
            if (AppController.Instance.SessionController.FittingController.Model
                .SupportsFeature(FittingFeatures.ExtendedHaGainAndCirosound))
            {
                numChannels = 16;
                numBands = 16;
            }
            // Values are read from the controls at poll time. Per-channel and per-band arrays
            // repeat a single slider value, and IsOwnSpeechDetected is always false.
            return new DummyRealTimeData
            {
                IsNoiseOnlyDetected = noiseOnly.IsChecked.Value,
                IsSpeechDetected = speech.IsChecked.Value,
                IsSpeechInNoiseDetected = speechInNoise.IsChecked.Value,

                EstimatedInputLevel = Randomize(PopulateArray(side == Hia.Audiology.Side.Left? inputLevelSliderLeft.Value : inputLevelSliderRight.Value, numBands)),
                AdaptationGainPerChannel = PopulateArray(adaptationGainSlider.Value, numChannels),
                BandLevels = Randomize(PopulateArray(bandLevelSlider.Value, numBands)),
                DirectionalityWeighting = directionalSlider.Value,
                ExpansionGainPerChannel = PopulateArray(expansionGainSlider.Value, numChannels),
                GainPerChannel = Randomize(PopulateArray(channelGainSlider.Value, numChannels)),
                InputLevelInDbSpl = (side == Hia.Audiology.Side.Left ? inputLevelSliderLeft.Value : inputLevelSliderRight.Value),
                IsExpansionActive = PopulateArray(quiet.IsChecked.Value, numChannels),
                IsMachineNoiseDetected = mechanical.IsChecked.Value,
                IsOtherNoiseDetected = otherNoise.IsChecked.Value,
                IsOwnSpeechDetected = false,
                IsWindNoiseDetected = wind.IsChecked.Value,
                IsQuietDetected = quiet.IsChecked.Value
            };
        }

        /// <summary>
        /// Scales each element in place by a factor in [0.95, 1.05) and returns the same array. A
        /// value of 60, for example, becomes something from 57 up to just under 63.
        /// </summary>
        private double[] Randomize(double[] array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] *= ((rand.NextDouble() / 10.0) + 0.95);
            }
            return array;
        }

        /// <summary>
        /// Fills a new array with copies of one value. A length of 0 gives an empty array.
        /// </summary>
        private static T[] PopulateArray<T>(T value, int arrayLength)
        {
            var array = new T[arrayLength];
            for (int index = 0; index < arrayLength; index++)
            {
                array[index] = value;
            }
            return array;
        }

        #region IRealTimeDataProvider

        public IAsyncResult BeginRealtimeDataPolling(FittingInstrument fittingInstrument, TimeSpan timeSpan,
            AsyncCallback successCallback, AsyncCallback errorCallback, object stateObject)
        {
            // The check uses only the instrument's side, so flags set for the other side do not
            // allow this poll.
            if(_rtdFlags.GetValue(fittingInstrument.Side)==RealTimeDataFlags.None)
            {
                throw new InvalidOperationException("Cannot poll RTD before setting the request flags");
            }
            // The result is marked completed before it is returned, so callers never need to wait
            // on it.
            RTDResult result = new RTDResult
            {
                IsCompleted = true,
                AsyncState = stateObject
            };
            // The callback is invoked asynchronously rather than inline, so it does not run on
            // this method's call stack.
            successCallback.BeginInvoke(result, null, null);
            return result;
        }

        public IRealTimeData[] EndRealtimeDataPolling(FittingInstrument fittingInstrument, IAsyncResult pollingTask)
        {
            // Each poll yields exactly one sample, for the instrument's side.
            return new IRealTimeData[] { CreateRealTimeData(fittingInstrument.Side) };
        }

	    public void HandleException(FittingInstrument fittingInstrument, Exception exception)
	    {
		    MessageBox.Show(exception.Message);
	    }

        public bool IsInstrumentSourceValidForRealTime(FittingInstrument fittingInstrument)
        {
            // Any source except Unknown is accepted.
            return fittingInstrument.Source != FittingInstrumentSource.Unknown;
        }

        public bool CanGetRTDFrom(FittingInstrument fittingInstrument)
        {
            return fittingInstrument.Instrument != null;
        }

        public bool? IsCommandSupported(FittingInstrument fittingInstrument, RealTimeSupport realTimeSupport)
        {
            return fittingInstrument.Instrument != null;
        }

        public void RealtimeDataStartStop(FittingInstrument fittingInstrument, bool turnOn, RealTimeDataFlags realTimeDataFlags)
        {
            if(turnOn)
            {
                // OR adds the given flags to those already on for the side.
                _rtdFlags.SetValue(fittingInstrument.Side, _rtdFlags.GetValue(fittingInstrument.Side) | realTimeDataFlags);
            }
            else
            {
                // AND with the complement clears only the given flags. For example, if Left has
                // A|B, turning off B leaves A. Clearing every flag returns the side to None, and
                // polling throws again.
                _rtdFlags.SetValue(fittingInstrument.Side, _rtdFlags.GetValue(fittingInstrument.Side) & ~realTimeDataFlags);
            }
        }

        public void StartPing(FittingInstrument fittingInstrument)
        {
            //Nothing needed here
        }

        /// <summary>
        /// A minimal IAsyncResult. AsyncWaitHandle is not set by this class and stays null.
        /// </summary>
        private class RTDResult : IAsyncResult
        {
            public object AsyncState { get; set; }
            public System.Threading.WaitHandle AsyncWaitHandle { get; set; }
            public bool CompletedSynchronously => false;
            public bool IsCompleted { get; set; }
        }

        #endregion IRealTimeDataProvider
    }
}
