using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// View Model holding frequency translation data for the fitting graph
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class FrequencyTranslationCurveViewModel : BinauralFittingViewModel, ISupportMemorySpecificReports
    {
        #region Fields

        private readonly DelegateCommand _ftScrollCommand;

        /// <summary>
        /// Field to back the FT scroll position
        /// </summary>
        private double _ftScrollOffset;

        /// <summary>
        /// Data points and range points for the modeled s curve
        /// </summary>
        private SortedList<int, double> _modeledSCurve;

        /// <summary>
        /// Data points and range points for the entered s curve
        /// </summary>
        private SortedList<int, double> _inputSCurve;

        /// <summary>
        /// Backing field for the splitting frequency
        /// </summary>
        private double _splittingFrequency;

        /// <summary>
        /// Backing field for the frequency range rectangle left X value
        /// </summary>
        private double _targetRectangleLeft;

        /// <summary>
        /// Backing field for the frequency range rectangle width
        /// </summary>
        private double _targetRectangleWidth;

        /// <summary>
        /// Backing field for the input s curve visibility.
        /// </summary>
        private bool _isInputSCurveVisible;

        /// <summary>
        /// Backing field for a dictionary of the FT enabled values for each memory.
        /// </summary>
        private Dictionary<int, bool> _ftEnabledMemories;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FrequencyTranslationCurveViewModel" /> class
        /// </summary>
        [ImportingConstructor]
        public FrequencyTranslationCurveViewModel(IFittingViewModelContext vmContext) : base(vmContext)
        {
            // Scroll offsets arrive as boxed doubles; any other parameter type, including null, is
            // ignored without changing either ear.
            _ftScrollCommand = new DelegateCommand(o =>
            {
                if (o is double amount)
                {
                    FTScrollOffset = amount;
                    // Opposite fitting has its own copy of the scroll offset value that may need to be updated
                    if (FittingGraphViewModel.OtherGraphViewModel != null)
                    {
                        // The opposite ear keeps its own copy of the offset, so both graphs scroll
                        // together; setting it directly avoids running that graph's command, which
                        // would write back here.
                        FittingGraphViewModel.OtherGraphViewModel.FrequencyTranslationCurves.FTScrollOffset =
                            amount;
                    }
                }
            }, o => true);

        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Side to use for data updates
        /// </summary>
        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// Provider of the current memory index
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        /// <summary>
        /// The view model of the graph containing these data
        /// </summary>
        public FittingGraphViewModel FittingGraphViewModel { get; internal set; }

        /// <summary>
        /// Gets the instrument the current side.
        /// </summary>
        public FittingInstrument FittingInstrument => GetInstrument(Side);

        #endregion Properties

        #region Methods

        protected override void SetActive()
        {
            base.SetActive();

            // Subscribes to every memory, not only the current one, so changes made in inactive
            // memories still refresh the curves.
            IAudiologyInstrument instrument = FittingInstrument.Instrument;
            if (instrument != null)
            {
                // Need to be notified of frequency translation changes, including in other inactive memories
                var memoryList = !instrument.Has(AudiologyFeature.Memories)
                    ? instrument.Memories
                    : instrument.GetAllMemories();
                foreach (IMemory memory in memoryList)
                {
                    if (memory.FrequencyTranslation != null)
                    {
                        memory.FrequencyTranslation.FrequencyTranslationChanged += OnFrequencyTranslationChanged;
                    }
                }
            }

            // These subscriptions must match the removals in SetInactive exactly; an extra add
            // would run handlers twice per event.
            FittingInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;

            // Refreshes once on activation, since changes made while inactive raised no events
            // here.
            RefreshPoints();
        }

        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            RefreshPoints();
        }

        protected override void SetInactive()
        {
            // The memory list is rebuilt the same way as in SetActive; if the instrument or its
            // memories changed in between, some handlers may stay attached.
            IAudiologyInstrument instrument = FittingInstrument.Instrument;
            if (instrument != null)
            {
                var memoryList = !instrument.Has(AudiologyFeature.Memories)
                    ? instrument.Memories
                    : instrument.GetAllMemories();
                foreach (IMemory memory in memoryList)
                {
                    if (memory.FrequencyTranslation != null)
                    {
                        memory.FrequencyTranslation.FrequencyTranslationChanged -= OnFrequencyTranslationChanged;
                    }
                }
            }

            FittingInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;

            base.SetInactive();
        }

        /// <summary>
        /// Event Handler for FT changes
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">EventArgs</param>
        private void OnFrequencyTranslationChanged(object sender, System.EventArgs args)
        {
            RefreshPoints();
        }

        /// <summary>
        /// Event handler for fitting data changes.
        /// </summary>
        private void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Only model changes matter; on the adjust graph the curves are redrawn, while
            // elsewhere only the per-memory FT enabled flags are recalculated.
            if (e.modelChanged && FittingGraphViewModel != null)
            {
                if (FittingGraphViewModel.CurrentGraphTypeProvider.GetCurrentlyDisplayedGraphType() ==
                    FittingGraphType.AdjustGraph)
                {
                    RefreshPoints();
                }
                else
                {
                    // When on the modify memories screens we may need to refresh FT enabled on change of the model or trueq mode
                    UpdateFTEnabledProperties();
                }
            }
        }

        public void GraphVisibilityChanged()
        {
            RefreshPoints();
        }

        #endregion Methods

        #region FT Scroll

        /// <summary>
        /// Scroll Command for Frequency translation, do not bind directly to this but the FT graph will replace with this version.
        /// </summary>
        public ICommand FTScrollCommand => _ftScrollCommand;

        /// <summary>
        /// Frequency translation offset (in octaves)
        /// </summary>
        public double FTScrollOffset
        {
            get => _ftScrollOffset;
            set
            {
                _ftScrollOffset = value;
                RaisePropertyChanged(() => FTScrollOffset);
            }
        }

        #endregion

        #region Curves

        /// <summary>
        /// Modeled SCurve
        /// </summary>
        public SortedList<int, double> ModeledSCurve
        {
            get => _modeledSCurve;
            private set
            {
                _modeledSCurve = value;
                RaisePropertyChanged(() => ModeledSCurve);
            }
        }

        /// <summary>
        /// Input SCurve
        /// </summary>
        public SortedList<int, double> InputSCurve
        {
            get => _inputSCurve;
            private set
            {
                _inputSCurve = value;
                RaisePropertyChanged(() => InputSCurve);
            }
        }

        /// <summary>
        /// Point at which the lower segment ends and the upper may begin
        /// </summary>
        public double SplittingFrequency
        {
            get => _splittingFrequency;
            set
            {
                _splittingFrequency = value;
                RaisePropertyChanged(() => SplittingFrequency);
            }
        }

        /// <summary>
        /// Backing property for frequency range rectangle left X value.
        /// </summary>
        public double TargetRectangleLeft
        {
            get => _targetRectangleLeft;
            set
            {
                _targetRectangleLeft = value;
                RaisePropertyChanged(() => TargetRectangleLeft);
            }
        }

        /// <summary>
        /// Backing property for frequency range rectangle width.
        /// </summary>
        public double TargetRectangleWidth
        {
            get => _targetRectangleWidth;
            set
            {
                _targetRectangleWidth = value;
                RaisePropertyChanged(() => TargetRectangleWidth);
            }
        }

        /// <summary>
        /// Gets whether modeled s curve should be displayed.
        /// </summary>
        public bool IsModeledSCurveVisible => IsFrequencyTranslationSupported;

        /// <summary>
        /// Gets or sets whether input s curve should be displayed.
        /// </summary>
        public bool IsInputSCurveVisible
        {
            // Input curve is hidden whenever FT is unsupported, whatever was stored; the stored
            // flag comes back into effect once support returns.
            get => IsFrequencyTranslationSupported && _isInputSCurveVisible;
            set
            {
                _isInputSCurveVisible = value;
                RaisePropertyChanged(() => IsInputSCurveVisible);
            }
        }

        /// <summary>
        /// Both visibility values depend on IsFrequencyTranslationSupported, so they are
        /// re-announced together when it may have changed.
        /// </summary>
        private void UpdateCurveVisibility()
        {
            RaisePropertyChanged(() => IsInputSCurveVisible);
            RaisePropertyChanged(() => IsModeledSCurveVisible);
        }

        /// <summary>
        /// Update the FT enabled properties.
        /// </summary>
        private void UpdateFTEnabledProperties()
        {
            CalculateFTEnabledMemories();
            RaisePropertyChanged(() => IsFrequencyTranslationEnabled);
            RaisePropertyChanged(() => IsFrequencyTranslationEnabledForAnyMemory);
            RaisePropertyChanged(() => FrequencyTranslationEnabledMemories);
        }

        /// <summary>
        /// Updates the <see cref="_ftEnabledMemories"/> dictionary.
        /// </summary>
        private void CalculateFTEnabledMemories()
        {
            // A new dictionary is built each time so memories that no longer exist drop out; with
            // no instrument it stays empty rather than null.
            _ftEnabledMemories = new Dictionary<int, bool>();
            IAudiologyInstrument instrument = FittingInstrument.Instrument;
            if (instrument != null)
            {
                // We need to consider all memories, not just active ones
                var memoryList = !instrument.Has(AudiologyFeature.Memories)
                    ? instrument.Memories
                    : instrument.GetAllMemories();
                foreach (IMemory memory in memoryList)
                {
                    // A memory counts as FT enabled only when the adjustment exists, is at
                    // position 1 and the memory is not a Program type; anything else is recorded
                    // as false.
                    if (memory.Adjustments.ContainsKey("FrequencyTranslationEnabled") &&
                        memory.Adjustments["FrequencyTranslationEnabled"].Position == 1 &&
                        memory.MemoryEnvironmentType != MemoryEnvironmentType.Program)
                    {
                        // Add throws if two memories share a MemoryIndex.
                        _ftEnabledMemories.Add(memory.MemoryIndex, true);
                    }
                    else
                    {
                        _ftEnabledMemories.Add(memory.MemoryIndex, false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether FT is enabled for any memories.
        /// </summary>
        public bool IsFrequencyTranslationEnabledForAnyMemory =>
            _ftEnabledMemories == null ? false : _ftEnabledMemories.Values.Any(b => b);

        /// <summary>
        /// Gets a list of whether FT is enabled for each memory. FT that is not enabled will be returned
        /// as false at the appropriate index.
        /// </summary>
        public List<bool> FrequencyTranslationEnabledMemories
        {
            get
            {
                if (_ftEnabledMemories != null)
                {
                    // Values come out in key order, so list position follows MemoryIndex only when
                    // indexes run from 0 with no gaps.
                    return _ftEnabledMemories.Values.ToList();
                }
                else
                {
                    // Before the first calculation a list of 100 false entries is returned, so
                    // indexing by memory number does not go out of range.
                    var temp = new bool[100];
                    return temp.ToList();
                }
            }
        }

        /// <summary>
        /// Gets the threshold Hz frequency for the frequency translation curve.
        /// </summary>
        public double FrequencyTranslationThreshold => FittingInstrument?.Instrument?.Model.FrequencySetProvider.FrequencyTranslationThreshold ?? 0;

        #endregion
    }
}
