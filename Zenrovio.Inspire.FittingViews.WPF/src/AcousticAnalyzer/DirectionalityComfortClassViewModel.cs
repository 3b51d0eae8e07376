/*
 * Builds the view models behind the directionality comfort class: directional switching,
 * directional preference, the per-memory Directionality Plus, Natural Ear and low-frequency
 * roll-off lists, one combined Natural Ear control and the comfort class option itself. The
 * constructor records which sides have a Directionality adjustment in their current memory.
 * RefreshAdjustmentViewModels and RefreshComfortClassAdjustment then rebuild each view model,
 * passing the existing one (or null) back in. The shared flag _useSupportedSide is set around
 * selected refresh calls so that both CreateBinauralAdjustmentViewModel overrides target
 * SupportedSide instead of CurrentSide. Each such block resets the flag in a finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding.AdjustmentFactories;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    public class DirectionalityComfortClassViewModel : ComfortClassViewModel
    {
		#region Private Fields

	    /// <summary>
	    /// Holds one proxy per memory, so a rebuild for the same memory can dispose the old proxy
	    /// before wrapping the adjustment again; SetInactive disposes and empties the whole map.
	    /// </summary>
	    private Dictionary<IMemory, AlwaysPositionZeroWhenDisabledAdjustmentProxy> _naturalEarAdjustmentProxies =
		    new Dictionary<IMemory, AlwaysPositionZeroWhenDisabledAdjustmentProxy>();

		private BinauralOptionAdjustmentCompositeViewModel _directionalSwitchingAdjustment;
        private BinauralOptionAdjustmentCompositeViewModel _switchingAdjustment;
        private IEnumerable<BinauralOptionAdjustmentCompositeViewModel> rollOffAdjustments;
        private IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> directionalityPlusAdjustments;
        private IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> naturalEarAdjustments;
		private BinauralBooleanAdjustmentCompositeViewModel naturalEarAdjustment;
	    /// <summary>
	    /// Both CreateBinauralAdjustmentViewModel overrides read this flag: true selects
	    /// SupportedSide and false selects CurrentSide. It is only true inside the refresh try
	    /// blocks, and because their finally blocks reset it, a failing refresh cannot leave later
	    /// view models on the wrong side.
	    /// </summary>
	    private bool _useSupportedSide;
	    /// <summary>
	    /// Computed once in the constructor; true only for a binaural fitting in which just one
	    /// side's current memory has a Directionality adjustment.
	    /// </summary>
	    private bool _isDirectionalitySupportedOnlyOnMonauralSideInBinauralFitting;

		#endregion Private Fields

		#region Public Constructors

		public DirectionalityComfortClassViewModel(IFittingViewModelContext context) : base(context)
	    {
			{
			    // Collects each side whose current memory exposes a Directionality adjustment; a
			    // side with no current memory is skipped.
			    var directionalitySupportedSides = new SideHelper();
			    foreach (var side in SupportedSide.GetSingleSideIterator())
			    {
			        var memory = GetInstrument(side).CurrentMemory;
			        if (memory != null)
			        {
			            if (memory.Adjustments.ContainsKey("Directionality"))
			            {
			                directionalitySupportedSides.Add(side);
			            }
			        }
			    }

			    // Example: SupportedSide is Binaural and only the left memory has Directionality,
			    // so this becomes Left, a single side, and the flag below is true.
			    DirectionalitySupportedSide = directionalitySupportedSides.Side;
			    _isDirectionalitySupportedOnlyOnMonauralSideInBinauralFitting =
				    SupportedSide == Side.Binaural &&
					new SideHelper(DirectionalitySupportedSide).IsSingleSide;
			}
		}

		#endregion Public Constructors

		#region Public Properties

	    public Side DirectionalitySupportedSide { get; set; }

		public BinauralOptionAdjustmentCompositeViewModel DirectionalSwitchingAdjustment
        {
            get { return _directionalSwitchingAdjustment; }
            set
            {
                if (_directionalSwitchingAdjustment != value)
                {
                    _directionalSwitchingAdjustment = value;
                    OnPropertyChanged("DirectionalSwitchingAdjustment");
                }
            }
        }

		public BinauralOptionAdjustmentCompositeViewModel SwitchingAdjustment
        {
            get { return _switchingAdjustment; }
            set
            {
                if (_switchingAdjustment != value)
                {
                    _switchingAdjustment = value;
                    OnPropertyChanged("SwitchingAdjustment");
                }
            }
        }
        public IEnumerable<BinauralOptionAdjustmentCompositeViewModel> RollOffAdjustments
    {
        get { return rollOffAdjustments; }
        set { SetProperty(ref rollOffAdjustments, value, () => RollOffAdjustments); }
    }

        public IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> DirectionalityPlusAdjustments
        {
            get { return directionalityPlusAdjustments; }
            set { SetProperty(ref directionalityPlusAdjustments, value, () => DirectionalityPlusAdjustments); }
        }

        public IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> NaturalEarAdjustments
        {
            get { return naturalEarAdjustments; }
            set { SetProperty(ref naturalEarAdjustments, value, () => NaturalEarAdjustments); }
        }

		public BinauralBooleanAdjustmentCompositeViewModel NaturalEarAdjustment
		{
			get { return naturalEarAdjustment; }
			set
			{
				SetProperty(ref naturalEarAdjustment, value, () => NaturalEarAdjustment);
			}
		}

		/// <summary>
		/// An instrument without an Instrument object counts as lacking the feature. The hide check
		/// runs first, so it wins over the switching text.
		/// </summary>
		public override string EarToEarToolTip
		{
			get
			{
				if (Instruments.Either((FittingInstrument fi, Side side) =>
					fi.Instrument?.Has(AudiologyFeature.HideDirectionalityEarToEar) ?? false))
				{
					return null;
				}

				if (Instruments.Either((FittingInstrument fi, Side side) =>
					fi.Instrument?.Has(AudiologyFeature.BinauralDirectionalSwitching) ?? false))
				{
					return Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.DirectionalityEarToEarSwitchingToolTip);
				}

				return Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.DirectionalityEarToEarToolTip);
			}
		}

		#endregion Public Properties

		#region Protected Methods

		#region Initialization

		protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            try
	        {
		        // With directionality on one side of a binaural fitting, directional switching is
		        // built against SupportedSide; otherwise it is built against CurrentSide.
		        _useSupportedSide = _isDirectionalitySupportedOnlyOnMonauralSideInBinauralFitting;
		        //
		        // DSM - Directional Switching
		        //
		        DirectionalSwitchingAdjustment = RefreshAdjustmentViewModel(DirectionalSwitchingAdjustment,
			        new DirectionalSwitchingOptionAdjustmentViewModelFactory(),
			        side => GetInstrument(side).Instrument.Adjustments["DirectionalSwitching"]);
	        }
	        finally
	        {
		        _useSupportedSide = false;
	        }


			//
			// SMNR - Directional Preference
			//
			var useForwardableFacl =
				!GetInstrument(CurrentSide).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SortVoiceFacl);

			// useForwardableFacl is true when the current side's instrument definition lacks
			// SortVoiceFacl. The flag is already false here, so this view model targets
			// CurrentSide.
			SwitchingAdjustment = RefreshAdjustmentViewModel(SwitchingAdjustment,
                new DirectionalitySwitchingOptionAdjustmentViewModelFactory(useForwardableFacl),
                side => GetInstrument(side).Instrument.Adjustments["DynDirSwitchingThresholds"]);

            //
            // Directionality Plus
            //
            var tempDirPlusAdjs = new List<BinauralBooleanAdjustmentCompositeViewModel>();
            var tempNatEarAdjs = new List<BinauralBooleanAdjustmentCompositeViewModel>();
            var tempDirAdjs = new List<BinauralOptionAdjustmentCompositeViewModel>();
            // Each of the three lists gets one entry per memory index, in the same order, so
            // element n of each list belongs to the nth index from GetAllMemoryIndices.
            var memories = GetAllMemoryIndices();
            // counter picks the previous view model at the same position. ElementAtOrDefault gives
            // null when the old list is null or too short; for example, with three memories and
            // two old entries, the third call gets null.
            var counter = 0;
            foreach (var memIndex in memories)
            {
                // Copy captured by the lambdas below. The null-conditional turns a memory that
                // GetMemory does not return into a null adjustment.
                var index = memIndex;
                BinauralBooleanAdjustmentCompositeViewModel viewmodel = null;
                viewmodel = RefreshAdjustmentViewModel(DirectionalityPlusAdjustments == null ? null : DirectionalityPlusAdjustments.ElementAtOrDefault(counter),
                    new BooleanAdjustmentViewModelFactory(),
                    f => f.Instrument.GetMemory(index)?.Adjustments["DirectionalityPlus"]);
                tempDirPlusAdjs.Add(viewmodel);

                viewmodel = RefreshAdjustmentViewModel(NaturalEarAdjustments == null ? null : NaturalEarAdjustments.ElementAtOrDefault(counter),
                    new BooleanAdjustmentViewModelFactory(),
                    f => f.Instrument.GetMemory(index)?.Adjustments["NaturalEarEnabled"]);
                tempNatEarAdjs.Add(viewmodel);

                var vm = RefreshAdjustmentViewModel(RollOffAdjustments == null ? null : RollOffAdjustments.ElementAtOrDefault(counter),
                    new IndexedMemoryOptionAdjustmentViewModelFactory { MemoryIndex = memIndex},
                    memory => memory?.Adjustments["DirectionalLowFrequencyRollOff"],
                    memIndex);
                tempDirAdjs.Add(vm);

                counter++;
            }

            // Assigned only after the loop, so each list property is set once per refresh rather
            // than once per memory.
            DirectionalityPlusAdjustments = tempDirPlusAdjs;
            NaturalEarAdjustments = tempNatEarAdjs;
            RollOffAdjustments = tempDirAdjs;

            try
            {
                // Unlike the per-memory lists, Natural Ear always uses SupportedSide. Its selector
                // goes through GetNaturalEarAdjustmentProxy, so the view model sees a position of
                // 0 while the adjustment is disabled.
                _useSupportedSide = true;
                NaturalEarAdjustment = RefreshAdjustmentViewModel(NaturalEarAdjustment,
                    new BooleanAdjustmentViewModelFactory
                    {
                        Name = Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.NaturalEar)
                    }, GetNaturalEarAdjustmentProxy);
            }
            finally
            {
                _useSupportedSide = false;
            }
        }

		/// <summary>
		/// Rebuilds the comfort class option with the same side rule as directional switching.
		/// ClassType supplies the adjustment name per memory's parent instrument, and
		/// SoundClassText labels the view model.
		/// </summary>
		protected override void RefreshComfortClassAdjustment()
        {
            base.RefreshComfortClassAdjustment();

			try
	        {

		        _useSupportedSide = _isDirectionalitySupportedOnlyOnMonauralSideInBinauralFitting;
		        ComfortClassAdjustment = RefreshAdjustmentViewModel(
			        ComfortClassAdjustment,
			        new DirectionalityOptionAdjustmentViewModelFactory
			        {
				        AdjustmentName = this.SoundClassText,
				        ChoiceToolTipSource = ToolTipSource.Default
			        },
			        mem => mem.Adjustments[ClassType.ToAdjustmentName(mem.ParentInstrument)]);
			}
			finally
			{
				_useSupportedSide = false;
			}
        }

		protected override UpDownAdjustmentViewModel CreateUpDownAdjustmentViewModel(FittingInstrument fi,
			string tooltipBase, Func<string> tooltipBaseProvider, IMemory parentMemory,
			IEnumerable<IUpDownAdjustment> selectedAdjustments,
			IPositionMediator positionMediator = null)
		{
			var adjViewModel = new UpDownAdjustmentViewModel(fi, tooltipBase, tooltipBaseProvider, parentMemory,
				selectedAdjustments, positionMediator)
			{
				ToolTipTextType = ToolTipTextType.Adjust
			};

			// Runs after the object initializer has set ToolTipTextType to Adjust, so the tooltips
			// are built with that type.
			adjViewModel.UpdateTooltips();

			return adjViewModel;
		}

		protected override BinauralOptionAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(IOptionAdjustmentViewModelFactory viewModelFactory,
			GetFittingAdjustment getFittingAdjustment)
        {
			// Only chooses the side; the three-argument overload builds the view model.
			return CreateBinauralAdjustmentViewModel(viewModelFactory, getFittingAdjustment, _useSupportedSide ? SupportedSide : CurrentSide);
		}

		protected override BinauralBooleanAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(
			IBooleanAdjustmentViewModelFactory viewModelFactory, GetAdjustment getAdjustment)
        {
			return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, _useSupportedSide ? SupportedSide : CurrentSide);
		}

		/// <summary>
		/// Disposes every cached Natural Ear proxy, skipping null entries, and empties the cache so
		/// a later activation starts without old wrappers.
		/// </summary>
		protected override void SetInactive()
		{
			base.SetInactive();
			foreach (FittingAdjustmentProxy proxy in _naturalEarAdjustmentProxies.Values)
			{
				proxy?.Dispose();
			}

			_naturalEarAdjustmentProxies.Clear();
		}

		#endregion Initialization

		#endregion Protected Methods

		#region Private Methods

	    /// <summary>
	    /// Replaces the proxy cached for fi's current memory. Any existing one is removed and
	    /// disposed first; then that memory's Natural Ear adjustment, when present, is wrapped in a
	    /// new proxy and stored under the same key.
	    /// </summary>
	    private IAdjustment GetNaturalEarAdjustmentProxy(FittingInstrument fi)
	    {
		    var proxy = (AlwaysPositionZeroWhenDisabledAdjustmentProxy) null;
		    var memory = fi.CurrentMemory;
		    if (_naturalEarAdjustmentProxies.ContainsKey(memory))
		    {
			    proxy = _naturalEarAdjustmentProxies[memory];
			    _naturalEarAdjustmentProxies.Remove(memory);
			    proxy.Dispose();
		    }

		    var adjustment = GetNaturalEarAdjustment(fi);
		    if (adjustment != null)
		    {
				proxy = new AlwaysPositionZeroWhenDisabledAdjustmentProxy(adjustment);
			    _naturalEarAdjustmentProxies.Add(memory, proxy);
		    }
			return proxy;
		}

		private static IAdjustment GetNaturalEarAdjustment(FittingInstrument fi)
	    {
		    return fi.Instrument.GetMemory(fi.CurrentMemoryIndex).Adjustments["NaturalEarEnabled"];
	    }

		#endregion Private Methods
	}
    /// <summary>
    /// Readers see position 0 whenever the wrapped adjustment is disabled, while writes still reach
    /// it unchanged. Example: a disabled adjustment at position 1 reads as 0 here, and setting 1
    /// stores 1 on the real adjustment.
    /// </summary>
    public class AlwaysPositionZeroWhenDisabledAdjustmentProxy : FittingAdjustmentProxy
    {
	    public AlwaysPositionZeroWhenDisabledAdjustmentProxy(IAdjustment adjustment) : base(adjustment)
	    {
	    }

	    public override int Position
	    {
		    get
		    {
			    if (_RealAdjustment != null && !_RealAdjustment.Enabled)
			    {
				    return 0;
			    }

			    return _RealAdjustment.Position;
		    }

		    set
		    {
			    _RealAdjustment.Position = value;
		    }
	    }
    }
}
