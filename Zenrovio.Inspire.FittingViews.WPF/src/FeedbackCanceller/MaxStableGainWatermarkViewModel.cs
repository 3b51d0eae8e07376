/*
 * Builds the watermark text lines shown over one side's maximum stable gain graph: first a note on
 * where the fitting data came from, then a warning when the graph data is not valid. While active
 * it listens to the side's instrument and rebuilds on model changes or same-instrument connection
 * changes; the graph view model also calls RefreshWatermarks from its Refresh. Each rebuild
 * replaces Strings with a new array and notifies every property.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
    public class MaxStableGainWatermarkViewModel : BinauralFittingViewModel
    {
        public MaxStableGainWatermarkViewModel(IFittingViewModelContext vmContext, IWasSideOriginallyLiveProvider wasSideOriginallyLiveProvider, Side side)
            : base(vmContext)
        {
            Side = side;
            WasSideOriginallyLiveProvider = wasSideOriginallyLiveProvider;
        }

        public Side Side { get; private set; }
        public IWasSideOriginallyLiveProvider WasSideOriginallyLiveProvider { get; private set; }

        private FittingInstrument FittingInstrument
        {
            get
            {
                return GetInstrument(Side);
            }
        }
        protected override void SetActive()
        {
            base.SetActive();

            // Subscribing happens on activation and the watermarks are rebuilt at once, so they
            // are current even if something changed while inactive.
            FittingInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;
            FittingInstrument.SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;

            RefreshWatermarks();
        }

        protected override void SetInactive()
        {
            FittingInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;
            FittingInstrument.SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
            base.SetInactive();
        }
        
        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, System.EventArgs e)
        {
            RefreshWatermarks();
        }

        private void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Only changes that alter the instrument model affect the watermarks; other fitting
            // data changes are ignored.
            if (e.modelChanged)
                RefreshWatermarks();
        }

        public void RefreshWatermarks()
        {
            var stringWaterMarks = new System.Collections.Generic.List<string>();
            AddStandardWatermark(stringWaterMarks);
            AddMaxStableGainWatermark(stringWaterMarks);

            // A new array each time, then a null property name notifies bindings of every
            // property.
            Strings = stringWaterMarks.ToArray();
            OnPropertyChanged(null);
        }

        private void AddStandardWatermark(System.Collections.Generic.List<string> strings)
        {
            // Simulated instruments get no source watermark; live ones get one only when
            // communication is not possible; otherwise the text says whether data came from the
            // device or, for any result other than true, from a reference instrument.
            var source = FittingInstrument.Source;
            if (source == FittingInstrumentSource.ChosenFromSimulation)
                return;
            if (source == FittingInstrumentSource.Live)
            {
                if (!FittingInstrument.CanCommunicateWithLiveInstrument)
                    strings.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.General_LimitedApplyCommands));
            }
            else if (WasSideOriginallyLiveProvider.WasSideOriginallyLive(Side) == true)
            {
                strings.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.General_DataOriginatedOnDevice));
            }            
            else
            {
                strings.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.General_DataOriginatedFromReferenceInstrument));
            }
        }

        private void AddMaxStableGainWatermark(System.Collections.Generic.List<string> strings)
        {
            var maxStableGainDataProvider = FittingInstrument.MaxStableGainDataProvider;
            // Same conditions as the graph's bar creation except that memory enablement is not
            // checked here, so a disabled memory gets no invalid-data watermark.
            if (!maxStableGainDataProvider.AreMSGCurvesAvailable || maxStableGainDataProvider.IsPhoneRelatedMemoryWithNoMic || maxStableGainDataProvider.IsTinnitusEnabledAndMicrophoneOff)
            {
                strings.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MaxStableGain_InvalidDataWatermark));
            }
        }

        /// <summary>
        /// Null until the first RefreshWatermarks.
        /// </summary>
        public string[] Strings { get; set; }
    }
}
