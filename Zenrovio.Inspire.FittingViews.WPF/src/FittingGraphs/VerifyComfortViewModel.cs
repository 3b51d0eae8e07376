/*
 * Manages the pair of comfort curves (50 dB soft and 90 dB loud) on one side's verify-comfort
 * graph. OnImportsSatisfied initializes both curves and hands them callbacks that turn grab-handle
 * indices into channel adjustments. SetupAdjustableFrequencies builds the grab-handle-to-channel
 * and channel-to-frequency mappings those callbacks rely on. RefreshPoints copies the model's
 * loudness curves into the curves once a graphical adjustments service has been attached via
 * SetupGraphicalAdjustments. Tone playback follows a fixed order:
 * GetVerifyComfortFrequenciesAndLevelsToPlay picks CurvePlayingTones, the tone callbacks need it
 * set, and OnFinishedTones clears it and restores the side's mute state. While active, the view
 * model follows memory switches, frequency translation and spatial hearing changes to keep the
 * adjustable frequencies current.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// ViewModel for the VerifyComfort control.
    /// It is NonShared as we are instantiating it once per window and we are setting its Model manually.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VerifyComfortViewModel : BinauralFittingViewModel, IPartImportsSatisfiedNotification
    {
        #region Constructor
        /// <summary>
        /// The importing constructor
        /// </summary>
        /// <param name="vmContext"></param>
        [ImportingConstructor]
        public VerifyComfortViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {
            // The scroll parameter must be a boxed double; anything else is ignored. The offset is
            // copied to the other graph's VerifyComfort view model so both sides scroll together.
            _vcScrollCommand = new DelegateCommand(
                o =>
                {
                    if (o is double)
                    {
                        double offset = (double)o;

                        VCScrollOffset = offset;

                        if (FittingGraphViewModel.OtherGraphViewModel != null)
                        {
                            FittingGraphViewModel.OtherGraphViewModel.VerifyComfort.VCScrollOffset = offset;
                        }
                    }
                },
                o => true);
        }
        #endregion

        #region IPartImportsSatisfiedNotification Members
        /// <summary>
        /// Notification to import parameters.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // Each curve is told its input level before any callbacks are wired, and the other
            // graph's curves are not touched here.
            FiftyCurve.Initialize(CurveInputLevel.VC50dB, true);
            NinetyCurve.Initialize(CurveInputLevel.VC90dB, true);

            // At import time FittingGraphViewModel may still be null. In that case the mappings
            // are built but no frequency is marked adjustable, because the null check gates only
            // the adjustable list.
            SetupAdjustableFrequencies();

            ForEachCurveViewModel(
                curve =>
                {
                    // These callbacks index VerifyComfortIndexToChannelIndicesMapping, so they are
                    // only valid after SetupAdjustableFrequencies has populated it for the current
                    // side.
                    curve.GetMinMaxAdjustmentOnCurrentMemory = GetMinMaxAdjustmentOnCurrentMemory;
                    curve.GetUpDownAdjustmentsOnCurrentMemory = GetUpDownAdjustmentsOnCurrentMemory;
                    curve.GetChannelIndicesFromGrabHandleIndices = this.GetChannelIndicesFromGrabHandleIndices;
                });

            FiftyCurve.ModelInputLevel = 50;
            NinetyCurve.ModelInputLevel = 90;
        }

        /// <summary>
        /// Side dependencies will be set in here. IFittingViewModel.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSideChanged(EventArgs e)
        {
            // A new side means a different instrument, so the mappings are rebuilt. Selections are
            // cleared on the dispatcher later, because the graph may not be loaded yet.
            base.OnSideChanged(e);
            SetupAdjustableFrequencies();
            ClearAllSelectedIndices(true);
        }
        #endregion

        #region Public Members

        #region Side
        /// <summary>
        /// This should be imported at definition by the concrete Fitting View.
        /// </summary>
        [Import]
        public Side Side { get; set; }
        #endregion

        #region CurvePlayingTones
        /// <summary>
        /// Non-null only between GetVerifyComfortFrequenciesAndLevelsToPlay and OnFinishedTones;
        /// the tone callbacks throw InvalidOperationException outside that window.
        /// </summary>
        internal CurveViewModel CurvePlayingTones { get; set; } = null;
        #endregion

        #region FittingInstrument
        /// <summary>
        /// Convenience accessor for Instrument.CurrentMemory
        /// </summary>
        private FittingInstrument FittingInstrument
        {
            get { return GetInstrument(Side); }
        }
        #endregion

        #region Curve Type
        /// <summary>
        /// 50dB curve
        /// </summary>
        [Import]
        public CurveViewModel FiftyCurve { get; set; }

        /// <summary>
        /// 90dB curve
        /// </summary>
        [Import]
        public CurveViewModel NinetyCurve { get; set; }
        #endregion CurveViewModel

        #region FittingGraphViewModel
        private FittingGraphViewModel _fittingGraphViewModel;
        /// <summary>
        /// Initializes the View Model for the specified graph type and sets the parent view model  class
        /// </summary>
        /// <param name="fittingGraphViewModel"></param>
        public FittingGraphViewModel FittingGraphViewModel
        {
            get { return _fittingGraphViewModel; }
            set
            {
                // Both curves must already be imported before this is set, since the value is
                // pushed straight into them.
                _fittingGraphViewModel = value;
                FiftyCurve.FittingGraphViewModel = value;
                NinetyCurve.FittingGraphViewModel = value;
            }
        }
        #endregion FittingGraphViewModel

        #region SetupAdjustableFrequencies
        /// <summary>
        /// This method will calculate and store current memories adjustable frequencies for verify comfort curves.
        /// </summary>
        internal void SetupAdjustableFrequencies()
        {
            // Without a current memory nothing is rebuilt, and the previous mappings and
            // adjustable frequencies stay in effect.
            if (FittingInstrument.CurrentMemory != null)
            {
                List<int> adjustableFrequencies = new List<int>();
                // Fresh lists replace the old ones so no stale entries survive a rebuild.
                // SortedList.Add throws on a duplicate key, so a channel index may appear under
                // only one frequency.
                VerifyComfortIndexToChannelIndicesMapping = new SortedList<int, int[]>();
                ChannelIndexToFrequencyMapping = new SortedList<int, int>();

                SortedList<int, int[]> tempVerifyComfortFrequencyChannelIndexMap = FittingInstrument.Instrument.VerifyComfortFrequencyChannelIndexMap;
                // this could eventually be stored on Memory
                int verifyComfortGrabHandleIndex = 0;
                // Keys of a SortedList are enumerated in ascending order, so grab handle i is the
                // i-th lowest frequency. For example, {500:[0,1], 1000:[2], 2000:[3]} gives
                // handles 0→[0,1], 1→[2], 2→[3] and channels 0,1→500, 2→1000, 3→2000.
                foreach (int freq in tempVerifyComfortFrequencyChannelIndexMap.Keys)
                {
                    if (this.FittingGraphViewModel != null)
                    {
                        //if frequency shift enabled then the null position will not draw unless frequency and local typicals are included.
                        if (!(this.FittingGraphViewModel.FrequencyTranslationCurves.IsFrequencyTranslationEnabled && freq >= FittingInstrument.Instrument.Model.FrequencySetProvider.FrequencyTranslationThreshold))
                        {
                            if (!(this.FittingGraphViewModel.SpatialHearingEnabledViewModel.IsSpatialHearingEnabled && freq >= FittingInstrument.Instrument.Model.FrequencySetProvider.SpatialHearingThreshold))
                            {
                                adjustableFrequencies.Add(freq);
                            }
                        }
                    }
                    // Every frequency gets a grab handle and channel entries, whether or not it is
                    // adjustable.
                    VerifyComfortIndexToChannelIndicesMapping.Add(verifyComfortGrabHandleIndex, tempVerifyComfortFrequencyChannelIndexMap[freq]);
                    foreach (int channelIndex in tempVerifyComfortFrequencyChannelIndexMap[freq])
                    {
                        ChannelIndexToFrequencyMapping.Add(channelIndex, freq);
                    }
                    ++verifyComfortGrabHandleIndex;
                }

                ForEachCurveViewModel(
                    curve =>
                    {
                        // Both curves receive the same list instance.
                        curve.AdjustableFrequencies = adjustableFrequencies;
                    });
            }
        }
        #endregion

        #region GetCurveViewModel
        /// <summary>
        /// Method that returns a specified  CurveViewModel
        /// </summary>
        /// <param name="lvl"></param>
        /// <returns></returns>
        public CurveViewModel GetCurveViewModel(CurveInputLevel lvl)
        {
            switch (lvl)
            {
                case CurveInputLevel.VC50dB:
                    return FiftyCurve;
                case CurveInputLevel.VC90dB:
                    return NinetyCurve;
                default:
                    return null;
            }
        }
        #endregion GetCurveViewModel

        #region ForEachCurveViewModel
        /// <summary>
        /// Method that executes an action for each CurveViewModel
        /// </summary>
        /// <param name="action"></param>
        public void ForEachCurveViewModel(Action<CurveViewModel> action)
        {
            // A null action is ignored; otherwise the 50 dB curve is always visited before the 90
            // dB curve.
            if (action == null)
            {
                return;
            }

            action(FiftyCurve);
            action(NinetyCurve);
        }
        #endregion ForEachCurveViewModel

        #region SetActive / SetInactive
        /// <summary>
        /// View becomes active.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            FittingInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;
            
            // Pulls the current model curves in, since changes made while inactive were not
            // tracked.
            RefreshPoints();

            // Captures whether mute was enabled at activation; OnFinishedTones uses this to
            // re-enable mute after a tone sweep.
            MuteEnabledOnSweepStart = FittingInstrument.MuteSideManager.MuteEnabled;

            if (FittingInstrument.Instrument != null)
            {
                //Start Listening for trainsient events
                var frequencyTranslation = FittingInstrument.CurrentMemory.FrequencyTranslation;
                if (frequencyTranslation != null)
                {
                    frequencyTranslation.FrequencyTranslationChanged += OnFrequencyTranslationChanged;
                }

                // The spatial hearing handler fires on any attempted position change, not only a
                // successful one, and recomputes the adjustable frequencies.
                var spatialHearing = FittingInstrument.CurrentMemory.Adjustments["SpatialHearingEnabled"];
                if (spatialHearing != null)
                {
                    spatialHearing.PositionChangeAttempted += OnSpatialHearingEnabledChanged;
                }
            }
        }

        private void OnSpatialHearingEnabledChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            SetupAdjustableFrequencies();
        }

        /// <summary>
        /// View becomes inactive.
        /// </summary>
        protected override void SetInactive()
        {
            // The unsubscriptions target the current memory, which
            // FittingInstrument_FittingDataChanged keeps in step with the frequency translation
            // subscription after memory switches.
            FittingInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;

            if (FittingInstrument.Instrument != null)
            {
                //Stop listening for transient events
                var frequencyTranslation = FittingInstrument.CurrentMemory.FrequencyTranslation;
                if (frequencyTranslation != null)
                {
                    frequencyTranslation.FrequencyTranslationChanged -= OnFrequencyTranslationChanged;
                }

                var spatialHearing = FittingInstrument.CurrentMemory.Adjustments["SpatialHearingEnabled"];
                if (spatialHearing != null)
                {
                    spatialHearing.PositionChangeAttempted -= OnSpatialHearingEnabledChanged;
                }
            }
            base.SetInactive();
        }
        #endregion SetActive / SetInactive

        #region Data Changed
        private void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // On a memory switch the frequency translation handler moves from the previous memory
            // to the new current one, so only one memory is listened to at a time.
            if (e.currentMemoryChanged)
            {
                if (FittingInstrument.Instrument != null)
                {
                    var frequencyTranslation = FittingInstrument.Instrument.GetMemory(FittingInstrument.PreviousMemoryIndex).FrequencyTranslation;
                    if (frequencyTranslation != null)
                    {
                        frequencyTranslation.FrequencyTranslationChanged -= OnFrequencyTranslationChanged;
                    }

                    frequencyTranslation = FittingInstrument.CurrentMemory.FrequencyTranslation;
                    if (frequencyTranslation != null)
                    {
                        frequencyTranslation.FrequencyTranslationChanged += OnFrequencyTranslationChanged;
                    }
                }
            }
            if (e.modelChanged)
            {
                if (this.FittingGraphViewModel != null)
                {
                    // Model changes redraw the points only while the Comfort graph is displayed;
                    // otherwise the redraw waits for GraphVisibilityChanged or the next
                    // activation.
                    if (this.FittingGraphViewModel.CurrentGraphTypeProvider.GetCurrentlyDisplayedGraphType() == FittingGraphType.Comfort)
                    {
                        RefreshPoints();
                    }
                }
            }
        }

        private void OnFrequencyTranslationChanged(object sender, EventArgs args)
        {
            SetupAdjustableFrequencies();
        }

        /// <summary>
        /// If the graph visibility has changed, the comfort curve may need to be redrawn. 
        /// </summary>
        public void GraphVisibilityChanged()
        {
            RefreshPoints();
        }

        private void RefreshPoints()
        {
            // Attachment of the graphical adjustments service is checked on the 50 dB curve only.
            // SetupGraphicalAdjustments and Cleanup always set both curves together.
            if (FiftyCurve.WpfGraphicalAdjustmentsService != null)
            {
                var verifyLoudnessCurves = FittingInstrument.GetModelCurves<VerifyLoudnessCurves>();

                // If the model has no loudness curves, the curves keep their previous data and
                // min/max regions.
                if (verifyLoudnessCurves == null)
                {
                    return;
                }

                FiftyCurve.Curve = verifyLoudnessCurves.FiftyCurve;
                NinetyCurve.Curve = verifyLoudnessCurves.NinetyCurve;

                ForEachCurveViewModel(
                curveVM =>
                {
                    // Min/max regions are recomputed only after both curves hold the new data.
                    curveVM.SetMinMaxRegion();
                });
            }
        }
        #endregion Data Changed

        #region VC Scrolling

        //Scroll Command
        private DelegateCommand _vcScrollCommand;

        public ICommand VCScrollCommand
        {
            get { return _vcScrollCommand; }
        }

        private double _vcScrollOffset;
        public double VCScrollOffset
        {
            get { return _vcScrollOffset; }
            set
            {
                // Raises a change on every assignment, even an unchanged value; the scroll command
                // sets this on both graphs.
                _vcScrollOffset = value;
                RaisePropertyChanged(() => VCScrollOffset);
            }
        }
        #endregion VC Scrolling

        #region SetupGraphicalAdjustments
        /// <summary>
        /// Clear Graphical Adjustments
        /// </summary>
        public void ClearGraphicalAdjustments()
        {
            // Detaches the service from this view model and both curves; with no service,
            // RefreshPoints does nothing.
            Cleanup();
        }

        public void SetupGraphicalAdjustments(IWpfGraphicalAdjustmentsMediatorService service)
        {
            // Any earlier service is detached first, so neither curve keeps the old one.
            Cleanup();

            _wpfGraphicalAdjustmentsMediatorService = service;

            ForEachCurveViewModel(
                curve =>
                {
                    curve.WpfGraphicalAdjustmentsService = service;
                });

            // The mappings are rebuilt before the points are refreshed, because drawing and the
            // adjustment callbacks depend on them.
            SetupAdjustableFrequencies();
            RefreshPoints();
        }
        #endregion SetupGraphicalAdjustments

        #region Cleanup
        private void Cleanup()
        {
            _wpfGraphicalAdjustmentsMediatorService = null;

            ForEachCurveViewModel(
                curve =>
                {
                    curve.WpfGraphicalAdjustmentsService = null;
                });
        }
        #endregion Cleanup

        #region SetupAudiometerMgr
        /// <summary>
        /// Setup and Clear Audiometer Manager
        /// </summary>
        /// <param name="audiometerMgr"></param>
        public void SetupAudiometerManager(IAudiometerManager audiometerMgr)
        {
            ForEachCurveViewModel(
                curve =>
                {
                    // The same audiometer manager is shared by both curves.
                    curve.AudiometerManager = audiometerMgr;
                });
        }

        public void ClearAudiometerManager()
        {
            ForEachCurveViewModel(
                curve =>
                {
                    curve.AudiometerManager = null;
                });
        }
        #endregion SetupAudiometerMgr

        #region GetAdjustmentOnMemory
        /// <summary>
        /// Method that obtains the adjustment for the specified channel
        /// </summary>
        /// <param name="cil"></param>
        /// <param name="indices"></param>
        /// <returns></returns>
        private List<IMinMaxMeasurableAdjustment> GetMinMaxAdjustmentOnCurrentMemory(CurveInputLevel cil, List<int> indices)
        {
            List<IMinMaxMeasurableAdjustment> result = new List<IMinMaxMeasurableAdjustment>();

            foreach (int index in indices)
            {
                // The SortedList indexer throws KeyNotFoundException for a handle index that is
                // not in the mapping. Every handle index must therefore come from the last
                // rebuild.
                int[] channelIndices = VerifyComfortIndexToChannelIndicesMapping[index];

                foreach (int channelIndex in channelIndices)
                {
                    // One adjustment is added per channel: "GSoft" for the 50 dB curve and "GLoud"
                    // for the 90 dB curve; any other level adds nothing. For example, handle 0
                    // mapped to [0,1] yields two adjustments.
                    switch (cil)
                    {
                        case CurveInputLevel.VC50dB:
                            result.Add(
                                (IMinMaxMeasurableAdjustment)FittingInstrument.CurrentMemory.Channels[channelIndex].Adjustments["GSoft"]);
                            break;
                        case CurveInputLevel.VC90dB:
                            result.Add(
                                (IMinMaxMeasurableAdjustment)FittingInstrument.CurrentMemory.Channels[channelIndex].Adjustments["GLoud"]);
                            break;
                    }
                }
            }
            return result;
        }

        private List<int> GetChannelIndicesFromGrabHandleIndices(List<int> grabHandleIndices)
        {
            List<int> channelIndices = new List<int>();

            foreach (int grabHandleIndex in grabHandleIndices)
            {
                // Flattens handles into channels in the given order. For example, [0,2] with the
                // mapping above gives [0,1,3].
                channelIndices.AddRange(VerifyComfortIndexToChannelIndicesMapping[grabHandleIndex]);
            }

            return channelIndices;
        }

        /// <summary>
        /// Reads from the instrument passed in, not from this side's FittingInstrument, so the
        /// caller chooses the side.
        /// </summary>
        private List<IUpDownAdjustment> GetUpDownAdjustmentsOnCurrentMemory(CurveInputLevel cil, FittingInstrument fi, List<int> indices)
        {
            List<IUpDownAdjustment> result = new List<IUpDownAdjustment>();

            foreach (int index in indices)
            {
                int[] channelIndices = VerifyComfortIndexToChannelIndicesMapping[index];

                foreach (int channelIndex in channelIndices)
                {
                    switch (cil)
                    {
                        case CurveInputLevel.VC50dB:
                            result.Add(
                                (IUpDownAdjustment)fi.CurrentMemory.Channels[channelIndex].Adjustments["GSoft"]);
                            break;
                        case CurveInputLevel.VC90dB:
                            MaxOutputLoudSoftPushableCombinedAdjustment loud =
                                (MaxOutputLoudSoftPushableCombinedAdjustment)
                                    fi.CurrentMemory.Channels[channelIndex].MultiAdjustments["MaxOutputLoudSoftPushableCombined"];
                            // The combined adjustment's Frequency is set from the channel's
                            // grab-handle frequency before it is handed out. Channel 1 in the
                            // example above gets 500.
                            loud.Frequency = ChannelIndexToFrequencyMapping[channelIndex];
                            result.Add(loud);
                            break;
                        default:
                            break;
                    }
                }
            }

            return result;
        }
        #endregion GetAdjustmentOnMemory
            
        #region Sounds
        #region VC GetFrequenciesAndLevelsToPlay
        /// <summary>
        /// Obtains the frequencies to play
        /// </summary>
        /// <param name="isPlayDirectionWest"></param>
        /// <param name="playFrequencies"></param>
        /// <param name="playLevels"></param>
        public void GetVerifyComfortFrequenciesAndLevelsToPlay(bool isPlayDirectionWest,
                                                                ref int[] playFrequencies, ref double[] playLevels)
        {
            // Both outputs are reset first, so earlier contents never leak into the result.
            playFrequencies = null;
            playLevels = null;

            //Play the loud first, then the soft.
            CurvePlayingTones = NinetyCurve;
            // A selection on the loud curve takes precedence; the soft curve is used only when the
            // loud curve has nothing selected.
            if (CurvePlayingTones.SelectedIndices == null || CurvePlayingTones.SelectedIndices.Count == 0)
            {
                CurvePlayingTones = FiftyCurve;
                if (CurvePlayingTones.SelectedIndices == null || CurvePlayingTones.SelectedIndices.Count == 0)
                {
                    //Default to the 50dB curve to root notes.
                    ClearAllSelectedIndices();
                }
            }

            List<int> adjustableFrequencies = CurvePlayingTones.AdjustableFrequencies;
            List<int> frequencies = new List<int>();
            List<double> levels = new List<double>();

            // endIndex holds a frequency, not an index: the lowest adjustable frequency when
            // playing west, the highest otherwise. The loop stops when it reaches that frequency.
            int polarity = isPlayDirectionWest ? -1 : 1;
            int endIndex = isPlayDirectionWest ? adjustableFrequencies[0] : adjustableFrequencies[adjustableFrequencies.Count - 1];

            // A single selection sweeps from that handle to the end in the play direction. With
            // adjustable [500,1000,2000] and handle 1 selected, east plays 1000,2000 and west
            // plays 1000,500.
            if (CurvePlayingTones.SelectedIndices.Count == 1)
            {
                int startIndex = CurvePlayingTones.SelectedIndices[0];

                while (true)
                {
                    int freq = adjustableFrequencies[startIndex];
                    frequencies.Add(freq);
                    // Levels come from the curve's value at each frequency, so each level pairs
                    // one-to-one with its frequency.
                    levels.Add(CurvePlayingTones.Curve[freq]);

                    if (freq == endIndex)
                    {
                        break;
                    }

                    startIndex += polarity;
                }
            }
            else
            {
                // With several selections, only those handles play, in SelectedIndices order; west
                // reverses both lists together so the pairs stay aligned.
                foreach (int index in CurvePlayingTones.SelectedIndices)
                {
                    int freq = adjustableFrequencies[index];
                    frequencies.Add(freq);
                    levels.Add(CurvePlayingTones.Curve[freq]);
                }

                if (isPlayDirectionWest)
                {
                    frequencies.Reverse();
                    levels.Reverse();
                }
            }

            playFrequencies = frequencies.ToArray();
            playLevels = levels.ToArray();
        }
        #endregion VC GetFrequenciesAndLevelsToPlay

        #region MutedOnSweep
        /// <summary>
        /// Read by OnFinishedTones; when false on the matching side, the side is unmuted and the
        /// flag is reset to true.
        /// </summary>
        private bool _MutedOnSweepStart = true;
        /// <summary>
        /// Keep track of whether this instance actually muted, so that if the app is removed or something, we don't restore a state that we shouldn't
        /// </summary>
        public bool MutedOnSweepStart
        {
            get { return _MutedOnSweepStart; }
            set { _MutedOnSweepStart = value; }
        }
        #endregion MutedOnSweep

        #region MutedOnSweep
        /// <summary>
        /// Set from MuteSideManager.MuteEnabled in SetActive; when true on the matching side,
        /// OnFinishedTones sets MuteEnabled back to true.
        /// </summary>
        private bool _MuteEnabledOnSweepStart = true;
        /// <summary>
        /// Keep track of whether this instance actually muted, so that if the app is removed or something, we don't restore a state that we shouldn't
        /// </summary>
        public bool MuteEnabledOnSweepStart
        {
            get { return _MuteEnabledOnSweepStart; }
            set { _MuteEnabledOnSweepStart = value; }
        }
        #endregion MutedOnSweep
        #endregion Sounds

        #region Tones events

        #region IsPlayingTone
        private bool _isPlayingTone;
        /// <summary>
        /// Able or unable to manipulate the VC NudgerBar
        /// </summary>
        public bool IsPlayingTone
        {
            get { return _isPlayingTone; }
            set
            {
                // Notifies on every assignment; bindings use this to lock the nudger bar while
                // tones play.
                _isPlayingTone = value;
                RaisePropertyChanged(() => IsPlayingTone);
            }
        }
        #endregion IsPlayingTone This bool also controlls the NudgerBar's ability to be manipulated via the mouse.

        #region TonesStarting

        public void OnStartingTones()
        {
            // Tone callbacks are only valid after GetVerifyComfortFrequenciesAndLevelsToPlay has
            // chosen a curve.
            if (CurvePlayingTones == null)
            {
                throw new System.InvalidOperationException();
            }

            // Set once per sweep; per-tone progress is tracked by OnStartingTone.
            IsPlayingTone = true;
        }

        public void OnStartingTone(int freq, double level)
        {
            if (CurvePlayingTones == null)
            {
                throw new System.InvalidOperationException();
            }

            if (CurvePlayingTones.AdjustableFrequencies != null)
            {
                int i = 0;
                // Marks the position of the playing frequency in the adjustable list. The loop
                // does not break, so a repeated frequency marks its last position, and a frequency
                // not in the list leaves the previous index.
                foreach (var frq in CurvePlayingTones.AdjustableFrequencies)
                {
                    if (freq == frq)
                    {
                        CurvePlayingTones.IsPlayingIndex = i;
                    }
                    ++i;
                }
            }
        }

        public void OnFinishedTones(Side side)
        {
            if (CurvePlayingTones == null)
            {
                throw new System.InvalidOperationException();
            }

            // if true, we want to restore the mute state when done. this will only be true
            // IF we actually muted on the start of the music sweep.
            CurvePlayingTones.IsPlayingIndex = -1;
            CurvePlayingTones = null;

            // now that we're done, restore those mute/unmute settings
            MuteSideManager msm = FittingInstrument.MuteSideManager;

            // Mute is restored only for the side that finished playing, so finishing tones on the
            // other side leaves this side's mute settings unchanged.
            if (MuteEnabledOnSweepStart && (side == this.Side))
            {
                msm.MuteEnabled = true;
                MuteEnabledOnSweepStart = true;
            }

            if (!MutedOnSweepStart && (side == this.Side))
            {
                msm.SetMuteState(false);
                MutedOnSweepStart = true;
            }

            // Cleared last, after the curve and mute state have been reset.
            IsPlayingTone = false;
        }

        public void OnFinishedTone(int freq, double level)
        {
            if (CurvePlayingTones == null)
            {
                // This callback only validates that a sweep is in progress.
                throw new System.InvalidOperationException();
            }
        }
        #endregion TonesStarting
        #endregion Tones events

        #region ClearSelection
        /// <summary>
        /// Method that clears the adjustable handle selection for both curves.
        /// </summary>
        public void ClearAllSelectedIndices()
        {
            // Clearing is skipped when there is no instrument or current memory, for example when
            // the async call runs after the data has gone.
            if (FittingInstrument != null && FittingInstrument.Instrument != null && FittingInstrument.CurrentMemory != null)
            {
                // The 90 dB and 50 dB curves are both cleared with no indices.
                NinetyCurve.OnSelectedAdjustmentsChanged(isFullyHighlightedCurve: false, highlightedFreqs: null, selectedIndices: new List<int>(),
                    hoveredIndices: null, weakSelectedIndices: null, showDecrease: false, showIncrease: false);

                FiftyCurve.OnSelectedAdjustmentsChanged(isFullyHighlightedCurve: false, highlightedFreqs: null, selectedIndices: new List<int>(),
                    hoveredIndices: null, weakSelectedIndices: null, showDecrease: false, showIncrease: false);
            }
        }

        /// <summary>
        /// This method is needed when switching to verify loudness comfort tab 
        /// as the clear all indices must be done async as it could be too early in the graph load to clear the indices before a side switch.
        /// </summary>
        public void ClearAllSelectedIndices(bool doAsync)
        {
            if (doAsync)
            {
                // Queued on the current thread's dispatcher at Background priority, so it runs
                // after pending higher-priority work such as layout and rendering has been
                // processed.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(ClearAllSelectedIndices),
                    System.Windows.Threading.DispatcherPriority.Background);
            }
            else
            {
                ClearAllSelectedIndices();
            }
        }
        #endregion ClearSelection

        #region Member variables
        /// <summary>
        /// Holds mappings of grab handle indices to a list of zero or more channel indices for that grab handle (multiple channel indices if frequency is shared).
        /// </summary>
        public SortedList<int, int[]> VerifyComfortIndexToChannelIndicesMapping = new SortedList<int, int[]>();

        /// <summary>
        /// Holds mapping of channel indices to their respective frequency.
        /// </summary>
        public SortedList<int, int> ChannelIndexToFrequencyMapping = new SortedList<int, int>();

        private IWpfGraphicalAdjustmentsMediatorService _wpfGraphicalAdjustmentsMediatorService;

        #endregion
        #endregion
    }
}
