/*
 * Binds the self-learning on/off adjustment for both sides and limits when it can change. Each
 * side's adjustment is looked up by feature name and wrapped in a disabled proxy when the
 * instrument comes from a loaded session that was originally live. RefreshAdjustmentViewModels
 * builds the binaural composite through a factory that receives a flag for auto acclimatization
 * being on, sorts choices by descending Taper, and creates a mediator that ignores any request to
 * switch self-learning on while that flag is set. The flag is evaluated at refresh time, so it
 * holds until the next refresh.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using System;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    #region Data-bound ViewModels

    public abstract class SelfLearningOnOffAdjustmentViewModel : AdjustmentFittingViewModel
    {
        private BinauralOptionAdjustmentCompositeViewModel _SelfLearningAdjustment;

        public SelfLearningOnOffAdjustmentViewModel(IFittingViewModelContext context) : base(context) { }

        public BinauralOptionAdjustmentCompositeViewModel SelfLearningAdjustment
        {
            get { return _SelfLearningAdjustment; }
            // Also notifies both per-side enabled flags so bindings re-read them with the new
            // composite.
            set { if (_SelfLearningAdjustment != value) { _SelfLearningAdjustment = value; RaisePropertyChanged(() => SelfLearningAdjustment); RaisePropertyChanged(() => this.IsEnabledLeft); RaisePropertyChanged(() => this.IsEnabledRight); } }
        }

        public bool AreSelectAdjustmentsEqual
        {
            get
            {
                // False when the composite or either side's adjustment is missing, so a one-sided
                // fitting never reports equal choices.
                if (SelfLearningAdjustment == null || SelfLearningAdjustment.RightAdjustment == null ||
                    SelfLearningAdjustment.LeftAdjustment == null)
                {
                    return false;
                }

                return SelfLearningAdjustment.RightAdjustment.SelectedChoice.Equals(SelfLearningAdjustment.LeftAdjustment.SelectedChoice);
            }
        }

        public bool IsEnabledLeft
        {
            get
            {
                // False when the side has no instrument or no adjustment, and always false for the
                // retrieved proxy.
                return (GetSelfLearningAdjustment(Side.Left) != null) &&
                    GetSelfLearningAdjustment(Side.Left).Enabled;
            }
        }

        public bool IsEnabledRight
        {
            get
            {
                return (GetSelfLearningAdjustment(Side.Right) != null) &&
                    GetSelfLearningAdjustment(Side.Right).Enabled;
            }
        }

        protected override void RefreshAdjustmentViewModels()
        {
            // The conflict flag is computed once here and baked into the factory and the mediators
            // it creates.
            this.SelfLearningAdjustment = RefreshAdjustmentViewModel(this.SelfLearningAdjustment,
                new SelfLearningOptionAdjustmentViewModelFactory(DoesAutoAccConflictExist()) { Sorter = (choices) => choices.OrderByDescending(choice => choice.Taper) },
                this.GetSelfLearningAdjustment);


            RaisePropertyChanged(() => this.IsEnabledLeft);
            RaisePropertyChanged(() => this.IsEnabledRight);
        }

        #region Private Methods

        private IAdjustment GetSelfLearningAdjustment(Side side)
        {
            IAudiologyInstrument instrument = this.GetInstrument(side).Instrument;

            if (instrument == null)
            {
                return null;
            }

            // The adjustment is looked up by the feature's name string.
            IInstrumentAdjustment ia = instrument.Adjustments[AudiologyFeature.SelfLearningEnable.ToString()];

            if (ia == null)
            {
                return null;
            }

            // All three must hold: a loaded-session source, a context that implements
            // IFittingSourceService, and a side that was originally live.
            if (this.GetInstrument(side).Source.IsLoadedSession() && this._FittingViewModelContext is IFittingSourceService && ((IFittingSourceService)_FittingViewModelContext).WasSideOriginallyLive(side))
            {
                return new RetrievedSelfLearningAdjustmentProxy(ia);
            }

            return ia;
        }

        // The user should not be able to modify self-learning when the instrument is from a loaded session.
        // In order to do this, a "Retrieved" proxy for the IDataAdjustment must be used.
        private class RetrievedSelfLearningAdjustmentProxy : FittingAdjustmentProxy
        {
            public RetrievedSelfLearningAdjustmentProxy(IAdjustment adjustment) : base(adjustment) { }
            /// <summary>
            /// Only Enabled is overridden; other members come from FittingAdjustmentProxy around
            /// the wrapped adjustment.
            /// </summary>
            public override bool Enabled { get { return false; } }
        }

        public bool DoesAutoAccConflictExist()
        {
            // Returns true as soon as any single supported side supports the feature and has auto
            // acclimatization on.
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                if (this.GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatizationSelfLearning))
                {
                    IAutoAcclimatizationFeature instrumentAAFeature = this.GetInstrument(side).Instrument.GetFeature<IAutoAcclimatizationFeature>();
                    if (instrumentAAFeature != null && instrumentAAFeature.IsAutoAcclimatizationOn)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Passes selections to the base mediator, except that it drops a request for On when auto
    /// acclimatization was on at creation.
    /// </summary>
    public class SelfLearningOptionAdjustmentMediator : OptionAdjustmentMediator
    {
        private bool _autoAccEnabled;

        public SelfLearningOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, IBinauralTransactionManager binauralTxManager, bool autoAccEnabled)
            : base(applyChangesBinaurally, mediatedAdjustments, binauralTxManager)
        {
            _autoAccEnabled = autoAccEnabled;
        }

        internal override void SetSelected(Side side, object id)
        {
            // If Auto Acclimatization is enabled, we do not want to allow user to enable self-learning
            if (_autoAccEnabled && (int)id == (int)OnOff.On)
            {
                // Returning before the base call drops the On request; Off and any other id still
                // go through.
                return;
            }


            base.SetSelected(side, id);
        }
    }

    public class SelfLearningOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
    {
        private bool _autoAccEnabled;
        /// <summary>
        /// Carries the conflict flag into every mediator it creates.
        /// </summary>
        public SelfLearningOptionAdjustmentViewModelFactory(bool autoAccEnabled) : base()
        {
            _autoAccEnabled = autoAccEnabled;
        }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(Func<Boolean> applyChangesBinaurally,
            GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
        {
            // Only the apply-binaurally function, the mediated pair and the transaction manager
            // are passed to the mediator, along with the flag.
            return new SelfLearningOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, _autoAccEnabled);
        }
    }
}
