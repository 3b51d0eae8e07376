/*
 * Builds the translated watermark messages shown over each graph type for one side's instrument.
 * Activation subscribes to instrument data, connection, acoustic plumbing and mute events, and
 * calls the refresh. Each event that passes its filter rebuilds all five string arrays and raises
 * change notification for every property. Each array combines shared helpers: the data-source
 * message, the frequency-lowering-inactive message and per-view extras. Tinnitus gets only the
 * source message.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class WatermarkViewModel : BinauralFittingViewModel
    {
        [ImportingConstructor]
        public WatermarkViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {

        }

        [Import]
        public Side Side { get; set; }

        [Import]
        public IWasSideOriginallyLiveProvider WasSideOriginallyLiveProvider { get; set; }

        [Import]
        public FrequencyTranslationCurveViewModel FrequencyTranslationCurves { get; set; }

        /// <summary>
        /// Resolved through GetInstrument(Side) on each access and dereferenced without null checks
        /// in activation. Detaching works only when each access returns the instance that was
        /// subscribed to.
        /// </summary>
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
            FittingInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;
            FittingInstrument.SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;

            // The acoustic plumbing manager may be absent, so it is checked both when attaching
            // and when detaching.
            if (FittingInstrument.AcousticPlumbingSideManager != null)
            {
                FittingInstrument.AcousticPlumbingSideManager.AcousticPlumbingItemChanged += AcousticPlumbingSideManager_AcousticPlumbingItemChanged;
            }

            FittingInstrument.MuteSideManager.MuteActiveChanged += MuteSideManager_MuteActiveChanged;
            // Refreshed at once so the arrays are filled at activation rather than on the first
            // event.
            RefreshWatermarks();
        }

        protected override void SetInactive()
        {
            FittingInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;
            FittingInstrument.SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;

            if (FittingInstrument.AcousticPlumbingSideManager != null)
            {
                FittingInstrument.AcousticPlumbingSideManager.AcousticPlumbingItemChanged -= AcousticPlumbingSideManager_AcousticPlumbingItemChanged;
            }

            FittingInstrument.MuteSideManager.MuteActiveChanged -= MuteSideManager_MuteActiveChanged; ;
            base.SetInactive();
        }

        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, System.EventArgs e)
        {
            RefreshWatermarks();
        }

        private void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Only model changes rebuild the watermarks; other fitting data changes are ignored.
            if (e.modelChanged == true)
            {
                RefreshWatermarks();
            }
        }

        private void AcousticPlumbingSideManager_AcousticPlumbingItemChanged(object sender, SideEventArgs e)
        {
            RefreshWatermarks();
        }

        private void MuteSideManager_MuteActiveChanged(object sender, System.EventArgs e)
        {
            RefreshWatermarks();
        }

        private void RefreshWatermarks()
        {
            // Each view gets a fresh list; the order of helper calls sets display order, with the
            // source message first and view-specific messages last.
            List<string> strings = new List<string>();
            AddStandardWatermark(strings);
            AddFOGWatermark(strings);
            Strings = strings.ToArray();

            List<string> ftStrings = new List<string>();
            AddStandardWatermark(ftStrings);
            AddFOGWatermark(ftStrings);
            AddFrequencyTranslationWatermark(ftStrings);
            FrequencyTranslationStrings = ftStrings.ToArray();

            List<string> verifyComfortStrings = new List<string>();
            AddStandardWatermark(verifyComfortStrings);
            AddFOGWatermark(verifyComfortStrings);
            VerifyComfortStrings = verifyComfortStrings.ToArray();

            List<string> tinnitusStrings = new List<string>();
            AddStandardWatermark(tinnitusStrings);
            TinnitusStrings = tinnitusStrings.ToArray();

            List<string> audiometerStrings = new List<string>();
            AddStandardWatermark(audiometerStrings);
            AddMicMutedWatermark(audiometerStrings);
            AudiometerStrings = audiometerStrings.ToArray();

            // A null property name signals that every property changed, which is how bindings
            // learn of the new arrays, since their setters raise nothing.
            this.OnPropertyChanged((string)null);
        }

        private void AddStandardWatermark(List<string> strings)
        {
            // Source rules: a database spare adds nothing; an instrument file adds a message only
            // when no live link exists and the device is hearing-aid-only or an NFMI receiver; any
            // other source adds virtual mode if the side was originally live, else data from
            // database.
            if (FittingInstrument.Source == FittingInstrumentSource.DatabaseSpare)
            {
                return;
            }
            else if (FittingInstrument.Source == FittingInstrumentSource.InstrumentFile)
            {
                if (!FittingInstrument.CanCommunicateWithLiveInstrument)
                {
                    if (FittingInstrument.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly ||
                        FittingInstrument.Instrument.IsNFMIReceiver())
                    {
                        strings.Add(UITranslator.GetString(InspireStringKeys.Qp1640757_DataFromInstrumentFile));
                    }

                }
            }
            else
            {
                if (WasSideOriginallyLiveProvider.WasSideOriginallyLive(Side))
                {
                    strings.Add(UITranslator.GetString(InspireStringKeys.Qp1640755_VirtualModeActive));
                }
                else
                {
                    strings.Add(UITranslator.GetString(InspireStringKeys.Qp1640756_DataFromDatabase));
                }
            }
        }

        private void AddFrequencyTranslationWatermark(List<string> strings)
        {
            // The unsupported message is added only to the frequency translation list.
            if (!FrequencyTranslationCurves.IsFrequencyTranslationSupported)
            {
                strings.Add(UITranslator.GetString(InspireStringKeys.Qp1642878_FrequencyTranslationNotAppliedXNotSupported));
            }
        }

        private void AddFOGWatermark(List<string> strings)
        {
            // Check for frequency lowering not being applied
            if (FittingInstrument.Instrument.CurrentlyInMaxGain(FittingInstrument.CurrentMemoryIndex) &&
                FittingInstrument.CurrentMemory.Enabled)
            {
                strings.Add(UITranslator.GetString(InspireStringKeys.Qp1640758_FrequencyLoweringNotActive));
            }
        }

        private void AddMicMutedWatermark(List<string> strings)
        {
            // Only the audiometer list shows the muted-microphone message.
            if (FittingInstrument.MuteSideManager.InstrumentMuted)
            {
                strings.Add(UITranslator.GetString(InspireStringKeys.Qp1644822_InstrumentMicrophoneMutedXOYUTESTARS));
            }
        }

        /// <summary>
        /// Arrays stay null until the first refresh.
        /// </summary>
        public string[] Strings { get; set; }

        public string[] FrequencyTranslationStrings { get; set; }

        public string[] VerifyComfortStrings { get; set; }

        public string[] TinnitusStrings { get; set; }

        public string[] AudiometerStrings { get; set; }
    }
}
