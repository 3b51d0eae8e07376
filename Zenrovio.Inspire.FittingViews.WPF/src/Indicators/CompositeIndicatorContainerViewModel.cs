/*
 * Holds the indicator view models for a fitting view, tracks which one is selected, and exposes a
 * reminder-interval adjustment context that is filled only while the battery reminder indicator is
 * active. The constructor builds every indicator view model once from a
 * CompositeIndicatorContainerModel. SetActive subscribes to each indicator's PropertyChanged and
 * to side changes and creates per-side reminder proxies, and SetInactive undoes these steps.
 * Selecting an indicator flows through the PropertyChanged handler into ActiveIndicator. A change
 * there calls RefreshAdjustmentViewModels, which asks GetReminderAdjustment for each side's
 * adjustment.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// NonShared makes MEF create a new instance for every import rather than sharing one.
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public class CompositeIndicatorContainerViewModel : AdjustmentFittingViewModel, IDisposable
    {
        private bool _IsSelected = false;

        public IGenerateToneSequenceProvider GenerateToneSequenceProvider { get; private set; }

        public ICommunicationsServiceProvider CommunicationsServiceProvider { get; private set; }

        private CompositeIndicatorViewModel _ActiveIndicator;

        /// <summary>
        /// Holds one proxy per side, indexed by Side. Both start null and are filled only during
        /// SetActive, for sides whose instrument has the reminder interval adjustment.
        /// </summary>
        private GenericPair<SimulatedReminderAdjustmentProxy> _SimulatedReminderAdjustmentProxies = new GenericPair<SimulatedReminderAdjustmentProxy>(null, null);

        /// <summary>
        /// Wraps the real reminder adjustment but always reports Enabled as false, so code reading
        /// Enabled sees it as not adjustable. GetReminderAdjustment hands it out in place of the
        /// real one when the instrument's source is SetInactive.
        /// </summary>
        private class SimulatedReminderAdjustmentProxy : FittingAdjustmentProxy
        {
            public SimulatedReminderAdjustmentProxy(IAdjustment adj)
                : base(adj)
            {
            }

            public override bool Enabled
            {
                get
                {
                    return false;
                }
            }
        }

        [ImportingConstructor]
        public CompositeIndicatorContainerViewModel([Import("left")] FittingInstrument leftInstrument, [Import("right")] FittingInstrument rightInstrument,
            IGenerateToneSequenceProvider generateToneSequenceProvider, ICommunicationsServiceProvider communicationsServiceProvider,
            IFittingViewModelContext context, ICurrentSideProvider currentSideProvider)
            : base(context)
        {
            GenerateToneSequenceProvider = generateToneSequenceProvider;
            CommunicationsServiceProvider = communicationsServiceProvider;
            var attributes = new IndicatorAttributesContainer(leftInstrument, rightInstrument, currentSideProvider);
            // Each model gets a view model chosen in order: the two special model types first,
            // then the CROS variant, and otherwise the plain one. ToList runs the Select once, so
            // SetActive, SetInactive and Dispose all work on the same instances instead of
            // building new ones on each enumeration.
            CompositeIndicators = new CompositeIndicatorContainerModel(attributes, leftInstrument, rightInstrument).CompositeIndicators
                .Select(x =>
                {
                    if (x is EnablePlusVolumeIndicatorModel)
                    {
                        return new EnablePlusVolumeIndicatorViewModel(x as EnablePlusVolumeIndicatorModel, generateToneSequenceProvider, context)
                            as CompositeIndicatorViewModel;
                    }

                    if (x is FallManagementIndicatorModel)
                    {
                        return new FallManagementIndicatorViewModel((FallManagementIndicatorModel)x, generateToneSequenceProvider, context) as CompositeIndicatorViewModel;
                    }

                    var indicatorModel = x as CompositeIndicatorModel;
                    // The instrument is read from the current fitting side at construction time.
                    // The CROS variant needs NFMI WiCros support, a CROS system device type and an
                    // indicator ID with a post cue for the CROS transmitter.
                    IAudiologyInstrument instrument = GetACurrentFittingInstrument().Instrument;
                    if (instrument != null && instrument.SupportsNFMIWiCros()
                        && instrument != null && instrument.CrosBiCrosDeviceType.IsPartOfCrosSystem()
                        && x.IndicatorID.HasPostCueForCROSTransmitter())
                    {
                        return new QuebecCROSIndicatorViewModel(indicatorModel, generateToneSequenceProvider, context) as CompositeIndicatorViewModel;
                    }

                    return new CompositeIndicatorViewModel(x, generateToneSequenceProvider, context);
                })
                .ToList();
        }

        /// <summary>
        /// A selected indicator becomes ActiveIndicator. A deselected one clears the container's
        /// IsSelected, which then passes false on to the current ActiveIndicator.
        /// </summary>
        private void CompositeIndicatorViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsSelected))
            {
                if ((sender as CompositeIndicatorViewModel).IsSelected)
                {
                    ActiveIndicator = sender as CompositeIndicatorViewModel;
                }
                else
                {
                    IsSelected = false;
                }
            }
        }

        public IEnumerable<CompositeIndicatorViewModel> CompositeIndicators { get; private set; }

        public void Dispose()
        {
            foreach (var item in CompositeIndicators)
            {
                item.Dispose();
            }
        }

        protected override void SetActive()
        {
            base.SetActive();
            // This subscription is matched by the unsubscribe in SetInactive, so the handler only
            // runs while the view model is active.
            foreach (var item in CompositeIndicators)
            {
                item.PropertyChanged += CompositeIndicatorViewModel_PropertyChanged;
                item.IsActive = true;
            }

            foreach (var eachSide in new SideHelper(SupportedSide).SingleSideIterator)
            {
                // A new proxy is made per side on every activation, where the instrument has the
                // reminder interval adjustment, as GetReminderAdjustment also checks.
                var sideInstrument = GetInstrument(eachSide).Instrument;
                if (sideInstrument != null && sideInstrument.Adjustments.ContainsKey("ReminderDateInterval"))
                {
                    _SimulatedReminderAdjustmentProxies.SetValue(eachSide, new SimulatedReminderAdjustmentProxy(sideInstrument.Adjustments["ReminderDateInterval"]));
                }
            }

            // GetReminderAdjustment depends on the side, so a side change must rebuild the
            // reminder context.
            _FittingViewModelContext.CurrentSideProvider.CurrentSideChanged += CurrentSideProvider_CurrentSideChanged;
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            foreach (var item in CompositeIndicators)
            {
                item.PropertyChanged -= CompositeIndicatorViewModel_PropertyChanged;
                item.IsActive = false;
            }

            foreach (var eachSide in new SideHelper(SupportedSide).SingleSideIterator)
            {
                // A side without the reminder adjustment never got a proxy, hence the null checks.
                // Resetting to null makes the next SetActive start fresh.
                _SimulatedReminderAdjustmentProxies?.GetValue(eachSide)?.Dispose();
                _SimulatedReminderAdjustmentProxies?.SetValue(eachSide, null);
            }

            _FittingViewModelContext.CurrentSideProvider.CurrentSideChanged -= CurrentSideProvider_CurrentSideChanged;
        }

        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            // After the base refresh, the reminder context is rebuilt with GetReminderAdjustment
            // as the per-side source. It is then announced, because the property's setter raises
            // no change itself.
            ReminderAdjustmentContext = RefreshAdjustmentViewModel(ReminderAdjustmentContext, new OptionAdjustmentViewModelFactory(), GetReminderAdjustment);

            RaisePropertyChanged(() => ReminderAdjustmentContext);
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // Only a real change is forwarded. With no active indicator the flag is just
                // stored.
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    if (ActiveIndicator != null)
                    {
                        ActiveIndicator.IsSelected = _IsSelected;
                    }

                    OnPropertyChanged(nameof(this.IsSelected));
                }
            }
        }

        public Controls.General.WPF.BinauralOptionAdjustmentCompositeViewModel ReminderAdjustmentContext { get; private set; }

        public CompositeIndicatorViewModel ActiveIndicator
        {
            get
            {
                return _ActiveIndicator;
            }
            // Trace: switching from A to B sets A.IsSelected to false, stores B, notifies and
            // refreshes the adjustments. The last line then copies B.IsSelected into the
            // container, overwriting any false the handler may have set while A was deselected.
            // Setting null leaves IsSelected false.
            private set
            {
                if (_ActiveIndicator != value)
                {
                    if (_ActiveIndicator != null)
                    {
                        _ActiveIndicator.IsSelected = false;
                    }
                    _ActiveIndicator = value;
                    OnPropertyChanged(nameof(ActiveIndicator));
                    RefreshAdjustmentViewModels();
                }
                IsSelected = _ActiveIndicator == null ? false : _ActiveIndicator.IsSelected;
            }
        }

        /// <summary>
        /// Returns null unless the active indicator is the battery reminder and the side's
        /// instrument has the reminder interval adjustment. For an instrument whose source is
        /// SetInactive, it returns that side's disabled proxy instead of the real adjustment.
        /// </summary>
        private IAdjustment GetReminderAdjustment(Side side)
        {
            FittingInstrument fittingInstrument = GetInstrument(side);

            if (ActiveIndicator != null
                && ActiveIndicator.IndicatorID == IndicatorID.BatteryReminder
                && fittingInstrument.Instrument != null && fittingInstrument.Instrument.Adjustments.ContainsKey("ReminderDateInterval"))
            {
                IAdjustment adj = fittingInstrument.Instrument.Adjustments["ReminderDateInterval"];
                if (fittingInstrument.Source == FittingInstrumentSource.SetInactive)
                {
                    adj = _SimulatedReminderAdjustmentProxies.GetValue(side);
                }
                return adj;
            }

            return null;
        }

        /// <summary>
        /// Pushes the sound card flag to every indicator, whether active or not.
        /// </summary>
        public void SetSoundCardAvailable(bool available)
        {
            foreach (CompositeIndicatorViewModel item in CompositeIndicators)
            {
                item.IsSoundCardAvailable = available;
            }
        }

        private void CurrentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();
        }
    }
}
