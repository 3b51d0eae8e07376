/*
 * Backs a tinnitus level view in which each hearing-aid side gets a dual slider for reserve output
 * and, on some level controllers, an attenuation limit, plus small and large step-size choices.
 * The constructor picks up per-side tinnitus features, level controllers and their bindable
 * settings. SetActive subscribes to memory, band and controller notifications, and SetInactive
 * removes them; a static counter makes only the first activation and the last deactivation do this
 * work. Every controller change rebuilds the slider tick lists and raises their property
 * notifications, while memory and band changes are passed on to TinnitusCuesMediator. Binaural
 * step-size and reserve-output changes are each wrapped in one undo transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.LevelControl
{
    /// <summary>
    /// Exported as a shared MEF part, so one container hands the same instance to every importer,
    /// and the activation counter below guards the subscriptions that this one instance makes.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TinnitusLevelViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Static, so it counts activations across every instance; SetActive and SetInactive use it
        /// to subscribe once and unsubscribe once. With two activations the count reaches 2 and the
        /// second call returns early; the first deactivation brings it to 1 and returns early, and
        /// the second brings it to 0 and unsubscribes.
        /// </summary>
        private static int _viewModelsActiveCounter;
        /// <summary>
        /// Obtained lazily in SetActive from whichever side's instrument first provides it, then
        /// kept; when it is null, side linking and the reserve-output cancel prompt are skipped.
        /// </summary>
        private IReserveOutputStepSizeBinauralController _reserveOuputStepSizeBinauralController;
        private ITinnitusLevelController _leftController;
        private ITinnitusLevelController _rightController;
        private bool _isStepSizeComboPreviewed;
        private bool _isReserveOutputComboPreviewed;

        /// <summary>
        /// Step-size, reserve-output and attenuation bindables stay null for a side whose
        /// instrument lacks the tinnitus feature; attenuation also stays null when the level
        /// controller is not an ITeslaTinnitusLevelController.
        /// </summary>
        private IBindableTinnitusStepSize _leftStepSize;
        private IBindableTinnitusStepSize _rightStepSize;

        private IBindableTinnitusReserveOutput _leftReserveOutput;
        private IBindableTinnitusReserveOutput _rightReserveOutput;

        private IBindableTinnitusAttenuationLimit _leftAttenuationLimit;
        private IBindableTinnitusAttenuationLimit _rightAttenuationLimit;

        private ICurrentMemoryIndexProvider _currentMemoryIndexProvider;

        private ITinnitusFeature _leftTinnitusFeature;
        private ITinnitusFeature _rightTinnitusFeature;

        /// <summary>
        /// Tick lists for the dual sliders, rebuilt from scratch by RefreshDualSliderAdjustments
        /// and set to null for a side that has no matching bindable.
        /// </summary>
        private List<DualSliderTickData> _rightReserveLevelOptions;
        private List<DualSliderTickData> _leftReserveLevelOptions;
        private List<DualSliderTickData> _rightAttenuationOptions;
        private List<DualSliderTickData> _leftAttenuationOptions;

        private DelegateCommand _leftReserveGainValueChangedCommand;
        private DelegateCommand _rightReserveGainValueChangedCommand;
        private DelegateCommand _leftAttenuationValueChangedCommand;
        private DelegateCommand _rightAttenuationValueChangedCommand;
        private DelegateCommand _stepSizeSmallCommand;
        private DelegateCommand _stepSizeLargeCommand;

        /// <summary>
        /// The tinnitus features are resolved first, then each side that supports the feature gets
        /// its level controller, and the bindable settings are read from it.
        /// </summary>
        [ImportingConstructor]
        public TinnitusLevelViewModel(IFittingViewModelContext context, ICurrentMemoryIndexProvider currentMemoryIndexProvider)
            : base(context)
        {
            UpdateTinnitusFeatures();

            _currentMemoryIndexProvider = currentMemoryIndexProvider;

            // Each side is checked separately, so a binaural fitting with one unsupported aid
            // still sets up the other side.
            if (_LeftFI != null && _LeftFI.Instrument != null && _LeftFI.Instrument.SupportsTinnitusFeature())
            {
                _leftController = _LeftFI.Instrument.GetFeature<ITinnitusUserControlFeature>().GetLevelController();
                _leftStepSize = _leftController.BindableStepSize;
                _leftReserveOutput = _leftController.BindableReserveOutput;

                // Only this controller type exposes an attenuation limit;
                // SupportsAdjustableAttenuation becomes true if either side has one and is never
                // reset to false here.
                if (_leftController is ITeslaTinnitusLevelController)
                {
                    _leftAttenuationLimit = ((ITeslaTinnitusLevelController)_leftController).BindableAttenuationLimit;
                    SupportsAdjustableAttenuation = true;
                }
            }
            if (_RightFI != null && _RightFI.Instrument != null && _RightFI.Instrument.SupportsTinnitusFeature())
            {
                _rightController = _RightFI.Instrument.GetFeature<ITinnitusUserControlFeature>().GetLevelController();
                _rightStepSize = _rightController.BindableStepSize;
                _rightReserveOutput = _rightController.BindableReserveOutput;

                if (_rightController is ITeslaTinnitusLevelController)
                {
                    _rightAttenuationLimit = ((ITeslaTinnitusLevelController)_rightController).BindableAttenuationLimit;
                    SupportsAdjustableAttenuation = true;
                }
            }
        }


        /// <summary>
        /// Injected by MEF after construction, and used only when a binaural reserve-output change
        /// needs the user's confirmation to flatten the response.
        /// </summary>
        [Import]
        public IPromptToFlattenResponse PromptToFlattenResponse { get; set; }


        #region Properties
        /// <summary>
        /// Only stored and announced here; nothing in this class reads it.
        /// </summary>
        public bool IsStepSizeComboPreviewed
        {
            get
            {
                return _isStepSizeComboPreviewed;
            }
            set
            {
                _isStepSizeComboPreviewed = value;
                RaisePropertyChanged(() => IsStepSizeComboPreviewed);
            }
        }

        public bool IsReserveOutputComboPreviewed
        {
            get
            {
                return _isReserveOutputComboPreviewed;
            }
            set
            {
                _isReserveOutputComboPreviewed = value;
                RaisePropertyChanged(() => IsReserveOutputComboPreviewed);
            }
        }

        /// <summary>
        /// Also raises LeftReserveOutput so that bindings on the reserve output read it again
        /// whenever the step size bindable is replaced.
        /// </summary>
        public IBindableTinnitusStepSize LeftStepSize
        {
            get { return _leftStepSize; }
            set
            {
                _leftStepSize = value;
                RaisePropertyChanged(() => LeftStepSize);
                RaisePropertyChanged(() => LeftReserveOutput);
            }
        }

        /// <summary>
        /// Mirrors LeftStepSize for the right side, raising RightReserveOutput as well.
        /// </summary>
        public IBindableTinnitusStepSize RightStepSize
        {
            get { return _rightStepSize; }
            set
            {
                _rightStepSize = value;
                RaisePropertyChanged(() => RightStepSize);
                RaisePropertyChanged(() => RightReserveOutput);
            }
        }

        public IBindableTinnitusReserveOutput LeftReserveOutput
        {
            get { return _leftReserveOutput; }
            set
            {
                _leftReserveOutput = value;
                RaisePropertyChanged(() => LeftReserveOutput);
            }
        }

        public IBindableTinnitusReserveOutput RightReserveOutput
        {
            get { return _rightReserveOutput; }
            set
            {
                _rightReserveOutput = value;
                RaisePropertyChanged(() => RightReserveOutput);
            }
        }

        public IBindableTinnitusAttenuationLimit LeftAttenuationLimit
        {
            get { return _leftAttenuationLimit; }
            set
            {
                _leftAttenuationLimit = value;
                RaisePropertyChanged(() => LeftAttenuationLimit);
            }
        }

        public IBindableTinnitusAttenuationLimit RightAttenuationLimit
        {
            get { return _rightAttenuationLimit; }
            set
            {
                _rightAttenuationLimit = value;
                RaisePropertyChanged(() => RightAttenuationLimit);
            }
        }

        /// <summary>
        /// True only while the left side is shown and its instrument lacks tinnitus support; the
        /// right-side version below works the same way.
        /// </summary>
        public bool LeftAidNotAvailableMsgVisible
        {
            get
            {
                return (CurrentSide == Side.Left && !_LeftFI.Instrument.SupportsTinnitusFeature());
            }
        }

        public bool RightAidNotAvailableMsgVisible
        {
            get
            {
                return (CurrentSide == Side.Right && !_RightFI.Instrument.SupportsTinnitusFeature());
            }
        }

        /// <summary>
        /// Shows the controls unless the side currently displayed has an aid without tinnitus
        /// support; for a binaural view, both flags are false because neither single side matches
        /// CurrentSide.
        /// </summary>
        public bool ShowTinnitusControls
        {
            get
            {
                return !LeftAidNotAvailableMsgVisible && !RightAidNotAvailableMsgVisible;
            }
        }

        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider
        {
            get { return _currentMemoryIndexProvider; }
        }

        public ITinnitusFeature LeftTinnitusFeature
        {
            get
            {
                return _leftTinnitusFeature;
            }
            set
            {
                _leftTinnitusFeature = value;
                RaisePropertyChanged(() => LeftTinnitusFeature);
            }
        }

        public ITinnitusFeature RightTinnitusFeature
        {
            get
            {
                return _rightTinnitusFeature;
            }
            set
            {
                _rightTinnitusFeature = value;
                RaisePropertyChanged(() => RightTinnitusFeature);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Subscription order matters: the binaural controller is resolved before OnSideChanged, so
        /// the call further down can set SidesLinked, and the slider lists are built last, once
        /// every bindable and handler is in place.
        /// </summary>
        protected override void SetActive()
        {
            // A second activation returns before base.SetActive, so the base class and the
            // handlers are only activated once until the count falls back to zero.
            _viewModelsActiveCounter++;
            if (_viewModelsActiveCounter > 1)
            {
                return;
            }
            base.SetActive();

            // The right instrument is queried only if the left side did not provide the
            // controller, and an already cached controller is never replaced.
            if (_LeftFI != null && _LeftFI.Instrument != null && _LeftFI.Instrument.SupportsTinnitusFeature() && _reserveOuputStepSizeBinauralController == null)
            {
                _reserveOuputStepSizeBinauralController = _LeftFI.Instrument.ExternalServices.GetService<IReserveOutputStepSizeBinauralController>();
            }

            if (_RightFI != null && _RightFI.Instrument != null && _RightFI.Instrument.SupportsTinnitusFeature() && _reserveOuputStepSizeBinauralController == null)
            {
                _reserveOuputStepSizeBinauralController = _RightFI.Instrument.ExternalServices.GetService<IReserveOutputStepSizeBinauralController>();
            }

            if (_reserveOuputStepSizeBinauralController != null)
            {
                _reserveOuputStepSizeBinauralController.CancelReserveOutputSettingChange += ReserveOuputStepSizeBinauralController_CancelReserveOutputSettingChange;
            }

            // Memory switches refresh the stimulus display and the mediator's hovered and selected
            // indexes, through the handler below.
            _currentMemoryIndexProvider.CurrentMemoryIndexChanged += _currentMemoryIndexProvider_CurrentMemoryIndexChanged;

            // Goes through each single side that SupportedSide covers, so a binaural view
            // subscribes to both instruments and a one-sided view to just one.
            foreach (var singleSide in new SideHelper(SupportedSide).SingleSideIterator)
            {
                var fi = GetInstrument(singleSide);
                if (fi != null && fi.Instrument != null && fi.Instrument.SupportsTinnitusFeature())
                {
                    //When memory environment has been changed, refresh the graph
                    ((List<IMemory>)fi.Instrument.Memories).ForEach(mem => mem.MemoryEnvironmentChanged += mem_MemoryEnvironmentChanged);

                    ((List<IMemory>)fi.Instrument.Memories).ForEach( mem => ((INotifyPropertyChanged)GetTinnitusFeature(singleSide).GetMemoryController(mem.MemoryIndex)).PropertyChanged += MemoryController_PropertyChanged);

                    // Band handlers are attached to every band of every memory, so an edit in a
                    // memory that is not shown still reaches the mediator.
                    for (int i = 0; i < GetTinnitusFeature(singleSide).BandCount; i++)
                    {
                        // A per-iteration copy, so each lambda reads this band's index and not the
                        // loop variable.
                        int bandIndex = i;
                        // singleSide is a single side here, so only one of these two branches
                        // runs, and each band controller gets the handler that matches its side.
                        if (singleSide.IsSideIncluded(Side.Left))
                        {
                            ((List<IMemory>)fi.Instrument.Memories).ForEach( mem => ((INotifyPropertyChanged)GetTinnitusFeature(singleSide).GetBandController(mem.MemoryIndex, bandIndex)).PropertyChanged += BandControllerLeft_PropertyChanged);
                        }
                        if (singleSide.IsSideIncluded(Side.Right))
                        {
                            ((List<IMemory>)fi.Instrument.Memories).ForEach( mem => ((INotifyPropertyChanged)GetTinnitusFeature(singleSide).GetBandController(mem.MemoryIndex, bandIndex)).PropertyChanged += BandControllerRight_PropertyChanged);
                        }
                    }
                }
            }

            // Passing null runs the side-change logic once, so SidesLinked matches the current
            // side as soon as the view becomes active.
            OnSideChanged(null);

            //Listen to property changed for each controller
            if (_leftController is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)_leftController).PropertyChanged += OnPropertyChanged_TinnitusLevelController;
            }
            if (_rightController is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)_rightController).PropertyChanged += OnPropertyChanged_TinnitusLevelController;
            }

            // Builds the initial tick lists, which the slider bindings otherwise see as null.
            RefreshDualSliderAdjustments();
        }

        /// <summary>
        /// Undoes exactly what SetActive subscribed, but only when the last active user leaves,
        /// which keeps the counter and the subscriptions in step.
        /// </summary>
        protected override void SetInactive()
        {
            _viewModelsActiveCounter--;
            if (_viewModelsActiveCounter > 0)
            {
                return;
            }
            // Runs only when the count has reached zero, matching the single base.SetActive call
            // made by the first activation.
            base.SetInactive();

            _currentMemoryIndexProvider.CurrentMemoryIndexChanged -= _currentMemoryIndexProvider_CurrentMemoryIndexChanged;
            foreach (var singleSide in new SideHelper(SupportedSide).SingleSideIterator)
            {
                var fi = GetInstrument(singleSide);
                if (fi != null && fi.Instrument != null && fi.Instrument.SupportsTinnitusFeature() )
                {
                    ((List<IMemory>)fi.Instrument.Memories).ForEach(mem => mem.MemoryEnvironmentChanged -= mem_MemoryEnvironmentChanged);

                    ((List<IMemory>)fi.Instrument.Memories).ForEach(mem => ((INotifyPropertyChanged)GetTinnitusFeature(singleSide).GetMemoryController(mem.MemoryIndex)).PropertyChanged -= MemoryController_PropertyChanged);

                    // Walks the same side, memory and band combinations as SetActive, so every
                    // band handler attached there is removed here.
                    for (int i = 0; i < GetTinnitusFeature(singleSide).BandCount; i++)
                    {
                        int bandIndex = i;
                        if (singleSide.IsSideIncluded(Side.Left))
                        {
                            ((List<IMemory>)fi.Instrument.Memories).ForEach(mem => ((INotifyPropertyChanged)GetTinnitusFeature(singleSide).GetBandController(mem.MemoryIndex, bandIndex)).PropertyChanged -= BandControllerLeft_PropertyChanged);
                        }
                        if (singleSide.IsSideIncluded(Side.Right))
                        {
                            ((List<IMemory>)fi.Instrument.Memories).ForEach(mem => ((INotifyPropertyChanged)GetTinnitusFeature(singleSide).GetBandController(mem.MemoryIndex, bandIndex)).PropertyChanged -= BandControllerRight_PropertyChanged);
                        }
                    }
                }
            }

            // Besides unhooking the cancel prompt, this unlinks the sides so that no binaural link
            // outlives the view.
            if (_reserveOuputStepSizeBinauralController != null)
            {
                _reserveOuputStepSizeBinauralController.CancelReserveOutputSettingChange -= ReserveOuputStepSizeBinauralController_CancelReserveOutputSettingChange;
                _reserveOuputStepSizeBinauralController.SidesLinked = false;
            }

            if (_leftController is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)_leftController).PropertyChanged -= OnPropertyChanged_TinnitusLevelController;
            }
            if (_rightController is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)_rightController).PropertyChanged -= OnPropertyChanged_TinnitusLevelController;
            }
        }

        /// <summary>
        /// Fetches ITinnitusFeature for each side whose instrument supports it; an unsupported side
        /// leaves its field null, which GetTinnitusFeature then returns.
        /// </summary>
        private void UpdateTinnitusFeatures()
        {
            var leftInstrument = GetInstrument(Side.Left);
            var rightInstrument = GetInstrument(Side.Right);

            if (leftInstrument != null && leftInstrument.Instrument != null && leftInstrument.Instrument.SupportsTinnitusFeature())
            {
                _leftTinnitusFeature = leftInstrument.Instrument.GetFeature<ITinnitusFeature>();
            }
            if (rightInstrument != null && rightInstrument.Instrument != null && rightInstrument.Instrument.SupportsTinnitusFeature())
            {
                _rightTinnitusFeature = rightInstrument.Instrument.GetFeature<ITinnitusFeature>();
            }

            if (_leftTinnitusFeature != null && _rightTinnitusFeature != null)
            {
                var temp = CurrentSide;
            }
        }

        /// <summary>
        /// Any side that includes Left, Both among them, maps to the left feature. Every other side
        /// maps to the right feature, so callers pass single sides when they need the right one.
        /// </summary>
        private ITinnitusFeature GetTinnitusFeature(Side side)
        {
            return side.IsSideIncluded(Side.Left) ? _leftTinnitusFeature : _rightTinnitusFeature;
        }

        /// <summary>
        /// This method handles when the user has changed the side to tinnitus (usually Binaural or Both).
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            // The base handling runs first, then linking is updated: a single side unlinks the two
            // sides, and any other side, such as Both, links them. Without the binaural controller
            // nothing is linked.
            base.OnSideChanged(e);

            if (_reserveOuputStepSizeBinauralController == null)
            {
                return;
            }

            if (CurrentSide.IsSingleSide())
            {
                _reserveOuputStepSizeBinauralController.SidesLinked = false;
            }
            else
            {
                _reserveOuputStepSizeBinauralController.SidesLinked = true;
            }
        }

        /// <summary>
        /// Any property change on a memory controller refreshes the stimulus for the whole
        /// supported side, using -1 as the index instead of a bar index.
        /// </summary>
        private void MemoryController_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            FireTinnitusAdjustmentChanged(SupportedSide, -1);
        }

        /// <summary>
        /// Raised by the binaural controller before it applies a reserve-output change; the user's
        /// answer decides through e.Cancel whether the change goes ahead.
        /// </summary>
        private void ReserveOuputStepSizeBinauralController_CancelReserveOutputSettingChange(object sender, CancelBinauralReserveOutputArgs e)
        {
            Dictionary<Side, IEnumerable<IMemory>> memoriesByChangedSide = new Dictionary<Side, IEnumerable<IMemory>>();
            // A side enters the dictionary only if it has affected memories, so the prompt sees
            // just the sides that actually change.
            if (e.RightMemoriesAffected.Count() > 0)
            {
                // The query is deferred, so GetMemory runs when the prompt enumerates it and not
                // here.
                memoriesByChangedSide.Add(Side.Right, (from memoryIndex in e.RightMemoriesAffected select GetInstrument(Side.Right).Instrument.GetMemory(memoryIndex)));
            }
            if (e.LeftMemoriesAffected.Count() > 0)
            {
                memoriesByChangedSide.Add(Side.Left, (from memoryIndex in e.LeftMemoriesAffected select GetInstrument(Side.Left).Instrument.GetMemory(memoryIndex)));
            }

            // Cancel is true when the prompt returns false, so a declined flatten stops the
            // change.
            e.Cancel = !PromptToFlattenResponse.PromptUserToFlattenResponseForTinnitus(e.Side, memoriesByChangedSide);

            // Queued on the current thread's dispatcher, so the selected reserve output item is
            // refreshed after this handler returns and the change has been applied or cancelled.
            // After a cancel, this puts the combo back on the stored value.
            Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
                    {
                        if (_reserveOuputStepSizeBinauralController.LeftUserControlFeature != null)
                        {
                            _reserveOuputStepSizeBinauralController.LeftUserControlFeature.GetLevelController().RefreshSelectedReserveOutputItem();
                        }
                        if (_reserveOuputStepSizeBinauralController.RightUserControlFeature != null)
                        {
                            _reserveOuputStepSizeBinauralController.RightUserControlFeature.GetLevelController().RefreshSelectedReserveOutputItem();
                        }
                    }));
        }


        /// <summary>
        /// Sends every stimulus update through the mediator singleton, which keeps this view model
        /// apart from the graph that listens to it.
        /// </summary>
        private void FireTinnitusAdjustmentChanged(Side side, int index)
        {
            TinnitusCuesMediator.Instance.FireStimulusUpdated(side, index);
        }


        /// <summary>
        /// An environment change on any memory refreshes the whole stimulus display and makes the
        /// mediator rebroadcast its hovered and selected indexes, with the table as the source of
        /// the selection.
        /// </summary>
        private void mem_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            FireTinnitusAdjustmentChanged(SupportedSide, -1);
            TinnitusCuesMediator.Instance.FireHoveredIndexesChanged();
            TinnitusCuesMediator.Instance.FireSelectedIndexesChanged(TinnitusSelectionChangedSource.Table);
        }

        /// <summary>
        /// Performs the same three notifications as an environment change, because switching memory
        /// changes which settings are shown.
        /// </summary>
        private void _currentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            FireTinnitusAdjustmentChanged(SupportedSide, -1);
            TinnitusCuesMediator.Instance.FireHoveredIndexesChanged();
            TinnitusCuesMediator.Instance.FireSelectedIndexesChanged(TinnitusSelectionChangedSource.Table);
        }

        /// <summary>
        /// The band's display frequency is turned into a bar index, so only the affected bar is
        /// refreshed on the left side.
        /// </summary>
        private void BandControllerLeft_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var tinnitusBand = sender as ITinnitusBandController;
            var barIndex = GetBarIndexFromFrequency(tinnitusBand.StimulusDisplayFrequency, Side.Left);
            FireTinnitusAdjustmentChanged(Side.Left, barIndex);

        }

        private void BandControllerRight_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var tinnitusBand = sender as ITinnitusBandController;
            var barIndex = GetBarIndexFromFrequency(tinnitusBand.StimulusDisplayFrequency, Side.Right);
            FireTinnitusAdjustmentChanged(Side.Right, barIndex);

        }

        /// <summary>
        /// The frequency is matched against the bands of memory 0, so the bar order is taken from
        /// that memory. Returns the first band with an equal display frequency, or -1 when none
        /// matches. With bands at 500, 1000 and 2000 and freq 1000, the result is 1.
        /// </summary>
        private int GetBarIndexFromFrequency(int freq, Side side)
        {
            var tinnitus = GetTinnitusFeature(side);

            for (int i = 0; i < tinnitus.BandCount; i++)
            {
                if (tinnitus.GetBandController(0, i).StimulusDisplayFrequency == freq)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Index 0 selects the first step-size option and index 1 the second, which the
        /// Is...StepSizeSmall and Is...StepSizeLarge properties treat as small and large. ElementAt
        /// throws when the index is past the end of the options.
        /// </summary>
        internal void DoBinauralStepSizeChange(int sourceSelectedIndex, Side fromSide = Side.Both)
        {
            // Every side changed here goes into one undo transaction, so one undo reverts the
            // binaural change.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.Changeallmemories), CurrentSide);
            // Side.Both applies the index to each side included in CurrentSide. A single fromSide
            // changes only that side, whatever CurrentSide is.
            if (fromSide == Side.Both)
            {
                if (CurrentSide.IsSideIncluded(Side.Right) && RightStepSize != null)
                {
                    RightStepSize.SelectedStepSizeOption = RightStepSize.StepSizeOptions.ElementAt(sourceSelectedIndex);
                }
                if (CurrentSide.IsSideIncluded(Side.Left) && LeftStepSize != null)
                {
                    LeftStepSize.SelectedStepSizeOption = LeftStepSize.StepSizeOptions.ElementAt(sourceSelectedIndex);
                }
            }
            else
            {
                if (RightStepSize != null && fromSide == Side.Right)
                {
                    RightStepSize.SelectedStepSizeOption = RightStepSize.StepSizeOptions.ElementAt(sourceSelectedIndex);
                }
                if (LeftStepSize != null && fromSide == Side.Left)
                {
                    LeftStepSize.SelectedStepSizeOption = LeftStepSize.StepSizeOptions.ElementAt(sourceSelectedIndex);
                }
            }
            // A null property name tells WPF bindings that every property may have changed, so all
            // step-size-dependent values are read again.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            OnPropertyChanged(null);
        }

        /// <summary>
        /// The right side is set first. When the sides are linked and the right side was set, the
        /// left side is not set here. The finally block ends the undo transaction and raises the
        /// notification on every path, the early return included.
        /// </summary>
        internal void DoBinauralReserveOutputChange(int sourceSelectedIndex)
        {
            try
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.ReserveOutput), CurrentSide);

                // rightPass also covers a missing right bindable, so with no right reserve output
                // the left side is always handled here.
                var rightPass = CurrentSide.IsSideIncluded(Side.Right) && RightReserveOutput != null;
                if (rightPass)
                {
                    RightReserveOutput.SelectedReserveOutputOption = RightReserveOutput.ReserveOutputOptions.ElementAt(sourceSelectedIndex);
                }

                // With linked sides, the early return leaves the left side to the binaural
                // controller.
                if (rightPass && _reserveOuputStepSizeBinauralController != null && _reserveOuputStepSizeBinauralController.SidesLinked == true)
                {
                    return;
                }

                if (CurrentSide.IsSideIncluded(Side.Left) && LeftReserveOutput != null)
                {
                    LeftReserveOutput.SelectedReserveOutputOption = LeftReserveOutput.ReserveOutputOptions.ElementAt(sourceSelectedIndex);
                }


            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                OnPropertyChanged(null);
            }
        }

        #endregion

        #region DualSlider

        /// <summary>
        /// Set by the constructor when either level controller exposes an attenuation limit.
        /// </summary>
        public bool SupportsAdjustableAttenuation { get; set; }

        /// <summary>
        /// Any property change on either level controller rebuilds all four tick lists.
        /// </summary>
        private void OnPropertyChanged_TinnitusLevelController(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RefreshDualSliderAdjustments();
        }

        /// <summary>
        /// Each list holds one tick per option: the option's display text, a Selected flag for the
        /// current choice, selection only on drag release, and the option itself as Param for the
        /// value-changed commands. A list is null when its bindable is missing.
        /// </summary>
        internal void RefreshDualSliderAdjustments()
        {
            if (RightReserveOutput != null)
            {
                // A level controller is fetched fresh from the instrument to ask whether each
                // taper needs the response curve flattened. Ticks where it does use the alternate
                // template.
                var rightController = _RightFI.Instrument.GetFeature<ITinnitusUserControlFeature>().GetLevelController();
                _rightReserveLevelOptions = new List<DualSliderTickData>();
                foreach (var option in RightReserveOutput.ReserveOutputOptions)
                {
                    _rightReserveLevelOptions.Add(new DualSliderTickData
                    {
                        Label = option.DisplayString,
                        Selected = option.Equals(RightReserveOutput.SelectedReserveOutputOption),
                        SelectOnDragReleaseOnly = true,
                        UseAlternateTickTemplate = rightController.DoesReserveOutputSettingRequireCurveFlatten((int)option.Taper),
                        Param = option
                    });
                }
            }
            else
            {
                _rightReserveLevelOptions = null;
            }

            // Attenuation ticks never use the alternate template; the list exists only for sides
            // with an attenuation bindable.
            if (RightAttenuationLimit != null)
            {
                _rightAttenuationOptions = new List<DualSliderTickData>();
                foreach (var option in RightAttenuationLimit.AttenuationLimitOptions)
                {
                    _rightAttenuationOptions.Add(new DualSliderTickData
                    {
                        Label = option.DisplayString,
                        Selected = option.Equals(RightAttenuationLimit.SelectedAttenuationLimitOption),
                        SelectOnDragReleaseOnly = true,
                        UseAlternateTickTemplate = false,
                        Param = option
                    });
                }
            }
            else
            {
                _rightAttenuationOptions = null;
            }

            if (LeftReserveOutput != null)
            {
                var leftController = _LeftFI.Instrument.GetFeature<ITinnitusUserControlFeature>().GetLevelController();
                _leftReserveLevelOptions = new List<DualSliderTickData>();
                foreach (var option in LeftReserveOutput.ReserveOutputOptions)
                {
                    _leftReserveLevelOptions.Add(new DualSliderTickData
                    {
                        Label = option.DisplayString,
                        Selected = option.Equals(LeftReserveOutput.SelectedReserveOutputOption),
                        SelectOnDragReleaseOnly = true,
                        UseAlternateTickTemplate = leftController.DoesReserveOutputSettingRequireCurveFlatten((int)option.Taper),
                        Param = option
                    });
                }
            }
            else
            {
                _leftReserveLevelOptions = null;
            }

            if (LeftAttenuationLimit != null)
            {
                _leftAttenuationOptions = new List<DualSliderTickData>();
                foreach (var option in LeftAttenuationLimit.AttenuationLimitOptions)
                {
                    _leftAttenuationOptions.Add(new DualSliderTickData
                    {
                        Label = option.DisplayString,
                        Selected = option.Equals(LeftAttenuationLimit.SelectedAttenuationLimitOption),
                        SelectOnDragReleaseOnly = true,
                        UseAlternateTickTemplate = false,
                        Param = option
                    });
                }
            }
            else
            {
                _leftAttenuationOptions = null;
            }

            // Raised after all four lists are rebuilt, so bindings never see a mix of old and new
            // lists.
            FireDualSliderPropertyChangeNotifications();
        }

        /// <summary>
        /// Lists every derived property in this region by name, because these getters have no
        /// setters that would raise their own notifications.
        /// </summary>
        internal void FireDualSliderPropertyChangeNotifications()
        {
            OnPropertyChanged("RightReserveLevelOptions");
            OnPropertyChanged("RightAttenuationOptions");
            OnPropertyChanged("LeftReserveLevelOptions");
            OnPropertyChanged("LeftAttenuationOptions");
            OnPropertyChanged("LeftGapBetweenTicks");
            OnPropertyChanged("RightGapBetweenTicks");
            OnPropertyChanged("RightRangeLabel");
            OnPropertyChanged("LeftRangeLabel");
            OnPropertyChanged("IsLeftStepSizeSmall");
            OnPropertyChanged("IsLeftStepSizeLarge");
            OnPropertyChanged("IsRightStepSizeSmall");
            OnPropertyChanged("IsRightStepSizeLarge");
        }


        public List<DualSliderTickData> RightReserveLevelOptions
        {
            get
            {
                return _rightReserveLevelOptions;
            }
        }

        public List<DualSliderTickData> LeftReserveLevelOptions
        {
            get
            {
                return _leftReserveLevelOptions;
            }
        }

        public List<DualSliderTickData> RightAttenuationOptions
        {
            get
            {
                return _rightAttenuationOptions;
            }
        }

        public List<DualSliderTickData> LeftAttenuationOptions
        {
            get
            {
                return _leftAttenuationOptions;
            }
        }

        /// <summary>
        /// Both parts are needed: if either the attenuation limit or the reserve output is missing,
        /// as on controllers without an attenuation limit, the label is empty. Otherwise the two
        /// display strings fill the localized range format, attenuation first.
        /// </summary>
        public string RightRangeLabel
        {
            get
            {
                string attenuation = null;
                string reserveOutput = null;

                if (RightAttenuationLimit != null)
                {
                    attenuation = RightAttenuationLimit.SelectedAttenuationLimitOption.DisplayString;
                }

                if (RightReserveOutput != null)
                {
                    reserveOutput = RightReserveOutput.SelectedReserveOutputOption.DisplayString;
                }

                if (attenuation != null && reserveOutput != null)
                {
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.RangeFromUpperToLowerAdjustment), attenuation, reserveOutput);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same rule as RightRangeLabel, using the left side's selections.
        /// </summary>
        public string LeftRangeLabel
        {
            get
            {
                string attenuation = null;
                string reserveOutput = null;

                if (LeftAttenuationLimit != null)
                {
                    attenuation = LeftAttenuationLimit.SelectedAttenuationLimitOption.DisplayString;
                }

                if (LeftReserveOutput != null)
                {
                    reserveOutput = LeftReserveOutput.SelectedReserveOutputOption.DisplayString;
                }

                if (attenuation != null && reserveOutput != null)
                {
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.RangeFromUpperToLowerAdjustment), attenuation, reserveOutput);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 5 when the left step size is small, otherwise 10, a missing step size included, so small
        /// steps get ticks twice as dense.
        /// </summary>
        public double LeftGapBetweenTicks
        {
            get
            {
                if (IsLeftStepSizeSmall == true)
                {
                    return 5;
                }
                return 10;
            }
        }

        public double RightGapBetweenTicks
        {
            get
            {
                if (IsRightStepSizeSmall == true)
                {
                    return 5;
                }
                return 10;
            }
        }

        /// <summary>
        /// Small means the selected option equals the first option. ElementAtOrDefault returns the
        /// default value when the list is empty, which avoids an exception on an empty list.
        /// </summary>
        public bool IsRightStepSizeSmall
        {
            get
            {
                if (RightStepSize != null)
                {
                    return RightStepSize.SelectedStepSizeOption.Equals(RightStepSize.StepSizeOptions.ElementAtOrDefault(0));
                }
                return false;
            }
        }

        /// <summary>
        /// Large means the selected option equals the second option. A missing step size counts as
        /// large, while the matching small check returns false, so the gap defaults to 10.
        /// </summary>
        public bool IsRightStepSizeLarge
        {
            get
            {
                if (RightStepSize != null)
                {
                    return RightStepSize.SelectedStepSizeOption.Equals(RightStepSize.StepSizeOptions.ElementAtOrDefault(1));
                }
                return true;
            }
        }

        public bool IsLeftStepSizeSmall
        {
            get
            {
                if (LeftStepSize != null)
                {
                    return LeftStepSize.SelectedStepSizeOption.Equals(LeftStepSize.StepSizeOptions.ElementAtOrDefault(0));
                }
                return false;
            }
        }

        public bool IsLeftStepSizeLarge
        {
            get
            {
                if (LeftStepSize != null)
                {
                    return LeftStepSize.SelectedStepSizeOption.Equals(LeftStepSize.StepSizeOptions.ElementAtOrDefault(1));
                }
                return true;
            }
        }

        /// <summary>
        /// Created on first use and then reused. The parameter must be a DualSliderTickData whose
        /// Param holds an AudiologyAdjustmentOption, as the tick lists above supply.
        /// </summary>
        public DelegateCommand LeftReserveGainValueChangedCommand
        {
            get
            {
                return _leftReserveGainValueChangedCommand ?? (_leftReserveGainValueChangedCommand = new DelegateCommand(new Action<object>(o =>
                {
                    var selectedOption = (AudiologyAdjustmentOption)((DualSliderTickData)o).Param;

                    if (LeftReserveOutput != null)
                    {
                        try
                        {
                            // The undo label says Increase only when the new taper is above the
                            // current one, and Decrease otherwise, equal included: going from
                            // taper 2 to 3 reads Increase, 3 to 3 reads Decrease.
                            var commandMessage = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", UITranslator.GetString(InspireStringKeys.ReserveOutput), selectedOption.Taper > LeftReserveOutput.SelectedReserveOutputOption.Taper ? UITranslator.GetString(InspireStringKeys.Increase) : UITranslator.GetString(InspireStringKeys.Decrease));
                            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(commandMessage, CurrentSide);
                            LeftReserveOutput.SelectedReserveOutputOption = selectedOption;
                        }
                        finally
                        {
                            // The lists are rebuilt before the transaction closes, even if setting
                            // the option throws, so the slider shows whatever value the bindable
                            // now holds.
                            RefreshDualSliderAdjustments();
                            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                        }
                    }
                }))); }
        }

        /// <summary>
        /// Same flow as the left command, applied to the right reserve output.
        /// </summary>
        public DelegateCommand RightReserveGainValueChangedCommand
        {
            get
            {
                return _rightReserveGainValueChangedCommand ?? (_rightReserveGainValueChangedCommand = new DelegateCommand(new Action<object>(o =>
                {
                    var selectedOption = (AudiologyAdjustmentOption)((DualSliderTickData)o).Param;

                    if (RightReserveOutput != null)
                    {
                        try
                        {
                            var commandMessage = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", UITranslator.GetString(InspireStringKeys.ReserveOutput), selectedOption.Taper > RightReserveOutput.SelectedReserveOutputOption.Taper ? UITranslator.GetString(InspireStringKeys.Increase) : UITranslator.GetString(InspireStringKeys.Decrease));
                            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(commandMessage, CurrentSide);
                            RightReserveOutput.SelectedReserveOutputOption = selectedOption;
                        }
                        finally
                        {
                            RefreshDualSliderAdjustments();
                            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                        }
                    }
                })));
            }
        }

        /// <summary>
        /// Same flow as the reserve-output commands, but for the left attenuation limit, under the
        /// preprogrammed attenuation undo label.
        /// </summary>
        public DelegateCommand LeftAttenuationValueChangedCommand
        {
            get
            {
                return _leftAttenuationValueChangedCommand ?? (_leftAttenuationValueChangedCommand = new DelegateCommand(new Action<object>(o =>
                {
                    var selectedOption = (AudiologyAdjustmentOption)((DualSliderTickData)o).Param;

                    if (LeftAttenuationLimit != null)
                    {
                        try
                        {
                            var commandMessage = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", UITranslator.GetString(InspireStringKeys.Preprogrammedattenuation), selectedOption.Taper > LeftAttenuationLimit.SelectedAttenuationLimitOption.Taper ? UITranslator.GetString(InspireStringKeys.Increase) : UITranslator.GetString(InspireStringKeys.Decrease));
                            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(commandMessage, CurrentSide);
                            LeftAttenuationLimit.SelectedAttenuationLimitOption = selectedOption;
                        }
                        finally
                        {
                            RefreshDualSliderAdjustments();
                            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                        }
                    }
                })));
            }
        }

        /// <summary>
        /// Right-side counterpart of LeftAttenuationValueChangedCommand.
        /// </summary>
        public DelegateCommand RightAttenuationValueChangedCommand
        {
            get
            {
                return _rightAttenuationValueChangedCommand ?? (_rightAttenuationValueChangedCommand = new DelegateCommand(new Action<object>(o =>
                {
                    var selectedOption = (AudiologyAdjustmentOption)((DualSliderTickData)o).Param;

                    if (RightAttenuationLimit != null)
                    {
                        try
                        {
                            var commandMessage = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", UITranslator.GetString(InspireStringKeys.Preprogrammedattenuation), selectedOption.Taper > RightAttenuationLimit.SelectedAttenuationLimitOption.Taper ? UITranslator.GetString(InspireStringKeys.Increase) : UITranslator.GetString(InspireStringKeys.Decrease));
                            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(commandMessage, CurrentSide);
                            RightAttenuationLimit.SelectedAttenuationLimitOption = selectedOption;
                        }
                        finally
                        {
                            RefreshDualSliderAdjustments();
                            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                        }
                    }
                })));
            }
        }

        /// <summary>
        /// The parameter must be a boxed Side naming the requesting side, or Both to apply the
        /// small option to every side in the view. The lists are then rebuilt so the tick gap
        /// follows the new step size.
        /// </summary>
        public DelegateCommand StepSizeSmallCommand
        {
            get
            {
                return _stepSizeSmallCommand ?? (_stepSizeSmallCommand = new DelegateCommand(new Action<object>(o =>
                {
                    var fromSide = (Side)o;
                    DoBinauralStepSizeChange(0, fromSide);
                    RefreshDualSliderAdjustments();
                })));
            }
        }

        /// <summary>
        /// Same as StepSizeSmallCommand, but selects the second step-size option, which the view
        /// treats as large.
        /// </summary>
        public DelegateCommand StepSizeLargeCommand
        {
            get
            {
                return _stepSizeLargeCommand ?? (_stepSizeLargeCommand = new DelegateCommand(new Action<object>(o =>
                {
                    var fromSide = (Side)o;
                    DoBinauralStepSizeChange(1, fromSide);
                    RefreshDualSliderAdjustments();
                })));
            }
        }
        #endregion
    }
}
