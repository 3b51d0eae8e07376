using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    #region BinauralNoiseReductionClassViewModel

    /// <summary>
    /// The view model for Binaural Noise Reduction in the AA Enhancements feature.
    /// </summary>
    public class BinauralNoiseReductionClassViewModel : SoundEnhancementClassViewModel
    {
        #region Constants

        private const int BNR_OFF = 0; // The non-selected position in the switchable option.
        private const int BNR_ON = 1;  // The selected position in the switchable option.

        #endregion

        #region Fields & Properties

        /// <summary>
        /// Proxies to intercept changes in the underlying BinauralNoiseReductionEnableAdjustment
        /// for each memory for each side.
        /// </summary>
        private GenericPair<Dictionary<int, BinauralNoiseReductionEnabledProxyAdjustment>> _bnrEnabledAdjustmentProxies
            = new GenericPair<Dictionary<int, BinauralNoiseReductionEnabledProxyAdjustment>>(
                new Dictionary<int, BinauralNoiseReductionEnabledProxyAdjustment>(),
                new Dictionary<int, BinauralNoiseReductionEnabledProxyAdjustment>());

        /// <summary>
        /// Options offered to the enable control, in index order: off at 0, on at 1. EnableBNR and
        /// IsSelectedForMemory compare choice indexes and positions against these same values.
        /// </summary>
        private int[] _standardPositions = new int[]
        {
            BNR_OFF,
            BNR_ON
        };

        /// <summary>
        /// Gets the command to enable or disable the Binaural Noise Reduction feature.
        /// </summary>
        public DelegateCommand EnableBinauralNoiseReduction { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">The aggregation of various objects shared in the Fitting ViewModels.</param>
        public BinauralNoiseReductionClassViewModel(IFittingViewModelContext context)
            : base(context)
        {
            // The command parameter must be a boxed bool, because EnableBNR casts it directly and
            // a null or non-bool value throws.
            EnableBinauralNoiseReduction = new DelegateCommand(EnableBNR);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// BNR only supports primary memory settings.
        /// </summary>
        protected override bool ShouldApplyChangesBinaurally()
        {
            // Returning false keeps the base class from copying a change to the other side,
            // because BNR has a single setting that spans both instruments.
            return false;
        }

        public override bool IsBinauralOnlyFeature
        {
            get { return true; }
        }

        #endregion

        #region BNR specific method and properties

        /// <summary>
        /// The delegate to use for prompting the user if we should change frequency lowering levels
        /// in manual learn mode if they attempt to enable the binaural noise reduction feature.
        /// </summary>
        public IPromptForFrequencyLoweringBnrConflict PromptForFrequencyLoweringBnrConflict { get; set; }

        /// <summary>
        /// Whether BNR is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // All() is true on an empty sequence, so this is true if the iterator yields no
                // side. With both sides supported, one side being off makes the result false.
                return EnumExtensions.GetSingleSideIterator(SupportedSide) // Left, right or both.
                    .All(side => IsEnabledForMemory(side));
            }
        }

        /// <summary>
        /// Whether the user has selected BNR to be turned on or off.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return EnumExtensions.GetSingleSideIterator(SupportedSide) // Left, right or both.
                    .All(side => IsSelectedForMemory(side));
            }
        }

        /// <summary>
        /// Called from base constructor.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            // Proxies are rebuilt before the base refresh so the adjustment view models it creates
            // find current proxies.
            RefreshAdjustmentProxies();

            base.RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Since the ViewModel will be put in a CheckBox checked property, the property has to look like a check box.
        /// </summary>
        protected override void RefreshComfortClassAdjustment()
        {
            // The factory reports binaural differences as supported and offers only the off and on
            // positions, so the view can treat the choice as a checkbox.
            ComfortClassAdjustment = RefreshAdjustmentViewModel(ComfortClassAdjustment,
                new BinauralNoiseReductionEnableOptionAdjustmentViewModelFactory
                {
                    AreBinauralDifferencesSupported = true,
                    DesiredPositions = _standardPositions,
                    PromptForFrequencyLoweringBnrConflict = this.PromptForFrequencyLoweringBnrConflict
                },
                mem => mem.Adjustments[ClassType.ToAdjustmentName(mem.ParentInstrument)]);

            // Rebuilding the comfort adjustment can replace the underlying adjustments, so the
            // proxies and the popup state are rebuilt after it.
            RefreshAdjustmentProxies();
        }

        /// <summary>
        /// Creates the Up/Down adjustment view mode that will intercept calls to the position
        /// of the BNR enabled adjustment and ensure the binaural noise reduction 
        /// enabled proxy adjusment is consulted.
        /// </summary>
        /// <param name="fi"><see cref="FittingInstrument"/> for which to create the adjustment ViewModel.</param>
        /// <param name="tooltipBase">The base tooltip for the feature.</param>
        /// <param name="tooltipBaseProvider">The tooltip provider for the adjustment ViewModels.</param>
        /// <param name="parentMemory"><see cref="IMemory"/> that contains the adjustment.</param>
        /// <param name="selectedAdjustments">The adjustment representaing the comfort class adjustment.</param>
        /// <param name="positionMediator">The position mediator, if any.</param>
        /// <returns><see cref="UpDownAdjustmentViewModel"/> created.</returns>
        protected override UpDownAdjustmentViewModel CreateUpDownAdjustmentViewModel(FittingInstrument fi
            , string tooltipBase, Func<string> tooltipBaseProvider, IMemory parentMemory, IEnumerable<IUpDownAdjustment> selectedAdjustments, IPositionMediator positionMediator = null)
        {
            // Create a position mediator for the BNR feature; it is always used in place of the passed mediator.
            BinauralNoiseReductionPositionMediator mediator = new BinauralNoiseReductionPositionMediator
            {
                PromptForFrequencyLoweringBnrConflict = this.PromptForFrequencyLoweringBnrConflict
            };

            // The caller's positionMediator is ignored, so every BNR up/down view model goes
            // through the frequency lowering conflict prompt.
            return base.CreateUpDownAdjustmentViewModel(
                fi
                , tooltipBase
                , tooltipBaseProvider
                , parentMemory
                , selectedAdjustments
                , mediator);
        }

        protected override void SetActive()
        {
            base.SetActive();

            // We need to refresh the adjustment proxies to ensure the instrument is in a state, that allows BNR,
            // before the call to update the IsInAcousticAnalysis* properties occurs.
            RefreshAdjustmentProxies();
        }

        protected override void SetInactive()
        {
            // The base is deactivated first, and the proxies are dropped after it.
            base.SetInactive();

            // If the feature is inactive, the proxies are not needed and may actually get in the way
            // of other features if both BNR and Frequency Lowering are active concurrently in the
            // ManualLearnMode class view model.
            DisposeProxies();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called when a button command is fired and asks for the binaural noise reduction
        /// to be turned on or off.
        /// </summary>
        /// <param name="parameter">TRUE if BNR is to be enabled.</param>
        private void EnableBNR(object parameter)
        {
            // A non-bool parameter throws InvalidCastException here.
            bool enable = (bool)parameter;
            int position = enable ? BNR_ON : BNR_OFF;

            // One view model drives the setting for both ears, so right is used when present and
            // left otherwise. If both are null, this throws.
            IOptionAdjustmentViewModel vm = this.ComfortClassAdjustment.RightAdjustment ?? this.ComfortClassAdjustment.LeftAdjustment;
            if (vm.SelectedChoice.Index != position)
            {
                // If no choice has the wanted index, FirstOrDefault gives null and the selection
                // is cleared.
                vm.SelectedChoice = vm.AvailableChoices.FirstOrDefault(c => c.Index == position);
            }

            // IsSelected is raised even when nothing changed, so the checkbox snaps back to the
            // real state.
            RaisePropertyChanged(() => IsSelected);
        }

        private void RefreshAdjustmentProxies()
        {
            // Refresh for Left, Right (or both).
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                RefreshEnabledAdjustmentProxies(side);
            }

            // Force an update the ViewModel properties.
            RaisePropertyChanged(() => IsEnabled);
            RaisePropertyChanged(() => IsSelected);

            // The popup status depends on which instruments are present, so it is re-evaluated on
            // every proxy refresh.
            SetInfoPopupStatus();
        }

        private void SetInfoPopupStatus()
        {
            // If either ear has no instrument, the mixed-generation notice is shown. This check
            // must run before the tier check, which dereferences both instruments.
            if (_LeftFI.Instrument == null || _RightFI.Instrument == null)
            {
                this.InformationPopupText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MixedGeneration_UnsupportedMsg);
                this.ShowInformationIcon = true;
                return;
            }

            if (_LeftFI.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier() 
                != _RightFI.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                this.InformationPopupText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MixedTiers_UnsupportedMsg);
                this.ShowInformationIcon = true;
                return;
            }

            // The text is left as it was and only the icon is hidden; showing the icon again
            // always sets new text first.
            this.ShowInformationIcon = false;
        }

        private void RefreshEnabledAdjustmentProxies(Side side)
        {
            Dictionary<int, BinauralNoiseReductionEnabledProxyAdjustment> proxies
                = _bnrEnabledAdjustmentProxies.GetValue(side);

            // Start cleaning out and disposing off the old proxies.
            foreach (BinauralNoiseReductionEnabledProxyAdjustment proxy in proxies.Values)
            {
                // Be sure to detach from proxy events before clearing and disposing of them.
                DetachFromProxyEvents(proxy);
                // Event handlers are detached before disposal, so a disposed proxy cannot raise
                // IsEnabled or IsSelected on this view model.
                proxy.Dispose();
            }
            proxies.Clear();

            // Create proxies for each memory on the given side.
            FittingInstrument fi = GetInstrument(side);

            // If the instrument does not support BNR then exit while the current proxies have
            // been cleared and will remain with no proxies in the proxy collection.
            if (!InstrumentSupportsBNR(fi))
            {
                // For an instrument without BNR support, the dictionary stays empty rather than
                // keeping stale proxies.
                return;
            }

            foreach (IMemory memory in fi.Instrument.GetAllMemories())
            {
                BinauralNoiseReductionEnabledProxyAdjustment proxy
                    = new BinauralNoiseReductionEnabledProxyAdjustment(
                        memory.Adjustments["BinauralNoiseReductionEnabled"], side);

                AttachToProxyEvents(proxy);
                // Proxies are keyed by memory index, so a duplicate index replaces the earlier
                // proxy without disposing of it.
                proxies[memory.MemoryIndex] = proxy;
            }
        }

        private void AttachToProxyEvents(BinauralNoiseReductionEnabledProxyAdjustment proxy)
        {
            proxy.EnabledChanged += Proxy_EnabledChanged;
            proxy.PositionChangeAttempted += Proxy_PositionChangeAttempted;
        }

        private void DetachFromProxyEvents(BinauralNoiseReductionEnabledProxyAdjustment proxy)
        {
            proxy.EnabledChanged -= Proxy_EnabledChanged;
            proxy.PositionChangeAttempted -= Proxy_PositionChangeAttempted;
        }

        private void Proxy_EnabledChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsEnabled);
        }

        private void Proxy_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            BinauralNoiseReductionEnabledProxyAdjustment proxy = sender as BinauralNoiseReductionEnabledProxyAdjustment;
            if (proxy != null)
            {
                IBinauralNoiseReductionAdjustment bnrAdjustment = proxy.RealAdjustment as IBinauralNoiseReductionAdjustment;
                if (bnrAdjustment != null)
                {
                    // Any attempt to change the position marks the real adjustment as changed in
                    // this session, whether or not the attempt succeeds.
                    bnrAdjustment.SetPositionChangedInAFittingSession();
                }
            }
            // The attempted change may have been refused, for example through the conflict prompt,
            // so the selection is re-read from the adjustment.
            RaisePropertyChanged(() => IsSelected);
        }

        private void DisposeProxies()
        {
            Dictionary<int, BinauralNoiseReductionEnabledProxyAdjustment> proxies
                = _bnrEnabledAdjustmentProxies.GetValue(Side.Right);

            foreach (BinauralNoiseReductionEnabledProxyAdjustment proxy in proxies.Values)
            {
                DetachFromProxyEvents(proxy);
                proxy.Dispose();
            }
            proxies.Clear();

            proxies = _bnrEnabledAdjustmentProxies.GetValue(Side.Left);
            foreach (BinauralNoiseReductionEnabledProxyAdjustment proxy in proxies.Values)
            {
                DetachFromProxyEvents(proxy);
                proxy.Dispose();
            }
            proxies.Clear();
        }

        private bool IsEnabledForMemory(Side side)
        {
            IMemory mem = GetInstrument(side)?.CurrentMemory;
            // A missing instrument, memory or adjustment counts as not enabled.
            return mem?.Adjustments["BinauralNoiseReductionEnabled"]?.Enabled == true;
        }

        private bool IsSelectedForMemory(Side side)
        {
            IMemory mem = GetInstrument(side)?.CurrentMemory;
            if (mem == null)
                return false;

            // Position 1 matches BNR_ON. The cast throws if the adjustment is not an
            // IPositionAdjustment.
            return ((IPositionAdjustment)mem.Adjustments["BinauralNoiseReductionEnabled"])?.Position == 1;
        }
        #endregion

        #region Static Methods
        internal static bool InstrumentSupportsBNR(FittingInstrument fi)
        {
            // A fitting instrument without a connected or loaded instrument never supports BNR.
            // The fi argument itself must not be null.
            if (fi.Instrument == null)
            {
                return false;
            }

            return fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction);
        }

        #endregion
    }

    #endregion
}
