/*
 * Drives the directionality part of a fitting view. It rebuilds four binaural composite adjustment
 * view models: sound class, time constants, switching thresholds and Directionality Plus. The
 * rebuild runs on activation, on a side change and when IsCurrentMemoryEnabled changes, and then
 * raises change notices so bindings re-read. Which sides offer directionality is worked out once,
 * lazily, from each side's current memory. Those results are copied into two boolean flags before
 * every rebuild.
 */
using System;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding.AdjustmentFactories;
using System.Threading;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    /// <summary>
    /// This VM handles the important and complex logic for Directionality support.
    /// </summary>
    public class DirectionalityViewModel : SupportedSideAdjustmentFittingViewModel
    {
        #region Private Variables

        /// <summary>
        /// Caches which sides have a Directionality adjustment. The value is computed on first read
        /// and never recomputed, so later memory changes do not alter it.
        /// </summary>
        private readonly Lazy<SideHelper> _directionalitySideHelper;
        private string _directionalClassText;
        private bool _directionalityRightSideSupported;
        private bool _directionalityLeftSideSupported;
        private bool _isCurrentMemoryEnabled;

        #endregion Private Variables

        public DirectionalityViewModel(IFittingViewModelContext context)
            : base(context)
        {
            // PublicationOnly lets concurrent first readers each run
            // LoadDirectionalitySupportedSide, but only one result is kept and every reader sees
            // that result.
            _directionalitySideHelper = new Lazy<SideHelper>(this.LoadDirectionalitySupportedSide, LazyThreadSafetyMode.PublicationOnly);
        }

        public BinauralOptionAdjustmentCompositeViewModel SoundClassAdjustment
        {
            get;
            set;
        }

        public BinauralOptionAdjustmentCompositeViewModel TimeConstantsAdjustment
        {
            get;
            set;
        }

        public BinauralBooleanAdjustmentCompositeViewModel AdaptiveDirectionalityPlusAdjustment
        {
            get;
            private set;
        }

        public BinauralOptionAdjustmentCompositeViewModel SwitchingAdjustment
        {
            get;
            private set;
        }

        /// <summary>
        /// This text becomes the AdjustmentName of the sound class factory. Setting it does not
        /// rebuild anything, so a new value takes effect on the next RefreshAdjustmentViewModels.
        /// </summary>
        public string DirectionalClassText
        {
            get
            {
                return _directionalClassText;
            }

            set
            {
                if (value == _directionalClassText) return;
                _directionalClassText = value;
                RaisePropertyChanged(nameof(DirectionalClassText));
            }
        }

        /// <summary>
        /// True only when a switching view model exists and its active adjustment exposes a choices
        /// list. The view is told to re-read it at the end of each refresh.
        /// </summary>
        public bool HasSwitchingChoices
        {
            get
            {
                return this.SwitchingAdjustment?.ActiveAdjustment.AvailableChoices != null;
            }
        }

        public bool HasTimeConstantChoices
        {
            get
            {
                return this.TimeConstantsAdjustment?.ActiveAdjustment.AvailableChoices != null;
            }
        }

        public bool DirectionalityRightSideSupported
        {
            get => _directionalityRightSideSupported;
            set
            {
                if (value == _directionalityRightSideSupported)
                {
                    return;
                }

                _directionalityRightSideSupported = value;
                RaisePropertyChanged(nameof(DirectionalityRightSideSupported));
            }
        }

        public bool DirectionalityLeftSideSupported
        {
            get => _directionalityLeftSideSupported;
            set
            {
                if (value == _directionalityLeftSideSupported)
                {
                    return;
                }

                _directionalityLeftSideSupported = value;
                RaisePropertyChanged(nameof(DirectionalityLeftSideSupported));
            }
        }

        /// <summary>
        /// Unlike the side flags, a change here triggers a full rebuild of the adjustment view
        /// models at once.
        /// </summary>
        public bool IsCurrentMemoryEnabled
        {
            get => _isCurrentMemoryEnabled;
            set
            {
                if (value == _isCurrentMemoryEnabled)
                {
                    return;
                }

                _isCurrentMemoryEnabled = value;
                OnPropertyChanged(nameof(IsCurrentMemoryEnabled));
                RefreshAdjustmentViewModels();
            }
        }

        protected SideHelper DirectionalitySideHelper
        {
            get { return _directionalitySideHelper.Value; }
        }

        /// <summary>
        /// Each rebuild passes the previous view model, a factory and a selector. The selectors
        /// reach different scopes: sound class uses a per-memory adjustment, time constants an
        /// adjustment on the memory's parent instrument, switching an adjustment on the side's
        /// instrument, and Directionality Plus the memory at the instrument's current index.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            // This CurrentSide instrument is used only for the product check below.
            FittingInstrument fi = GetInstrument(CurrentSide);

            this.SoundClassAdjustment =
                RefreshAdjustmentViewModel(
                    SoundClassAdjustment,
                    new VisibilityEnabledOptionAdjustmentViewModelFactory
                    {
                        AdjustmentName = this.DirectionalClassText,
                        ChoiceToolTipSource = ToolTipSource.Default
                    },
                    (IMemory mem) => mem.Adjustments[AdjustmentClassType.Directionality.ToAdjustmentName(mem.ParentInstrument)]);

            this.TimeConstantsAdjustment =
                RefreshAdjustmentViewModel(
                    this.TimeConstantsAdjustment,
                    new OptionAdjustmentViewModelFactory(),
                    (IMemory mem) => mem.ParentInstrument.Adjustments[AdjustmentClassType.DirectionalityTime.ToAdjustmentName(mem.ParentInstrument)]);

            // Instruments without MusicalFreedomV4_2 count as Product2-based, which changes how
            // the switching factory builds its choices.
            var isProduct2Based = fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicalFreedomV4_2) == false;
            this.SwitchingAdjustment = RefreshAdjustmentViewModel(this.SwitchingAdjustment, new DirectionalitySwitchingOptionAdjustmentViewModelFactory(isProduct2Based), side => GetInstrument(side).Instrument.Adjustments["DynDirSwitchingThresholds"]);

            this.AdaptiveDirectionalityPlusAdjustment =
                this.RefreshAdjustmentViewModel(
                this.AdaptiveDirectionalityPlusAdjustment,
                new BooleanAdjustmentViewModelFactory { Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MemoryEnvironmentDisplayStringDirectionalityPlus) },
                GetAdaptiveDirectionalityPlusAdjustment
                );

            // This hook runs after all four view models are rebuilt and before any notice is
            // raised, so an override sees the new view models.
            this.RefreshDirectionalityPosition();

            // Notices are raised only after every view model is replaced, so bindings never see a
            // half-refreshed state. The derived Has flags and SupportedSide are raised too.
            RaisePropertyChanged(nameof(SoundClassAdjustment));
            RaisePropertyChanged(nameof(SwitchingAdjustment));
            RaisePropertyChanged(nameof(HasSwitchingChoices));
            RaisePropertyChanged(nameof(TimeConstantsAdjustment));
            RaisePropertyChanged(nameof(HasTimeConstantChoices));
            RaisePropertyChanged(nameof(AdaptiveDirectionalityPlusAdjustment));
            RaisePropertyChanged(nameof(IsCurrentMemoryEnabled));
            RaisePropertyChanged(nameof(SupportedSide));
        }

        /// <summary>
        /// The side flags are set before the rebuild so both are current when notices go out. The
        /// base handler runs last.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            this.SetDirectionalitySupportedSide();
            this.RefreshAdjustmentViewModels();

            base.OnSideChanged(e);
        }

        protected override void SetActive()
        {
            this.SetDirectionalitySupportedSide();
            this.RefreshAdjustmentViewModels();

            base.SetActive();
        }

        /// <summary>
        /// Reading DirectionalitySideHelper here is what first triggers the lazy load. The setters
        /// raise a notice only when the flag actually changes.
        /// </summary>
        protected virtual void SetDirectionalitySupportedSide()
        {
            this.DirectionalityRightSideSupported = this.DirectionalitySideHelper.DoesSideIntersect(Side.Right);
            this.DirectionalityLeftSideSupported = this.DirectionalitySideHelper.DoesSideIntersect(Side.Left);
        }

        /// <summary>
        /// Empty by default. Subclasses can use it to adjust position-dependent state after a
        /// rebuild.
        /// </summary>
        protected virtual void RefreshDirectionalityPosition()
        {
        }

        /// <summary>
        /// This reads the memory at fi.CurrentMemoryIndex instead of CurrentMemory.
        /// </summary>
        private static IAdjustment GetAdaptiveDirectionalityPlusAdjustment(FittingInstrument fi)
        {
            return fi.Instrument.GetMemory(fi.CurrentMemoryIndex).Adjustments["DirectionalityPlus"];
        }

        /// <summary>
        /// Example: if SupportedSide covers both sides but only the right current memory has a
        /// Directionality key, the helper holds Right only. Then DoesSideIntersect(Left) is false.
        /// </summary>
        private SideHelper LoadDirectionalitySupportedSide()
        {
            // We only run this on the supported side.
            SideHelper sideHelper = new SideHelper();

            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                IMemory memory = GetInstrument(side).CurrentMemory;
                // The null-conditional together with == true treats a side with no current memory
                // as not supported.
                if (memory?.Adjustments.ContainsKey("Directionality") == true)
                {
                    sideHelper.Add(side);
                }
            }

            return sideHelper;
        }
    }
}
