/*
 * Drives a per-side graph indicator for the auto-acclimatization feature. While active it listens
 * to the instrument's auto-acclimatization state and to the global undo stack. On either event it
 * re-raises ShowIcon and TooltipText so bindings re-read them. ShowIcon needs feature support,
 * experience manager support and the feature switched on. TooltipText fills a translated template
 * with the feature's translated current state. NavigateCommand opens the advanced adjustments view
 * and records a tracking event, and Side is set by property import after construction, so
 * FittingInstrument is only usable once imports are satisfied.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Input;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AutoAccIndicatorViewModel : BinauralFittingViewModel, IGraphIndicator
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public AutoAccIndicatorViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {
            // The command ignores its parameter and only forwards to PerformNavigation.
            this.NavigateCommand = new DelegateCommand(
                (o) =>
                {
                    this.PerformNavigation();
                });
        }

        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// Looked up through GetInstrument on every access rather than cached, so it always
        /// reflects the current Side.
        /// </summary>
        public FittingInstrument FittingInstrument
        {
            get { return GetInstrument(Side); }
        }

        protected override void SetActive()
        {
            base.SetActive();
            // The state handler is attached only when the definition supports the feature;
            // SetInactive repeats the same check so the detach mirrors the attach.
            if(this.FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                this.FittingInstrument.Instrument.GetFeature<Hia.Audiology.Feature.AutoAcclimatization.Interfaces.IAutoAcclimatizationFeature>().AutoAcclimatizationStateChanged += this.FeatOnAutoAcclimatizationStateChanged;
            }

            // The undo subscription is unconditional and is removed unconditionally in
            // SetInactive.
            GlobalFittingData.Instance.UndoMgr.UndoStackChanged += this.UndoMgrOnUndoStackChanged;
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            GlobalFittingData.Instance.UndoMgr.UndoStackChanged -= this.UndoMgrOnUndoStackChanged;
            // Unlike SetActive, the feature object is null-checked here before the handler is
            // detached.
            if(this.FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                var feat = this.FittingInstrument.Instrument.GetFeature<Hia.Audiology.Feature.AutoAcclimatization.Interfaces.IAutoAcclimatizationFeature>();
                if(feat != null)
                {
                    feat.AutoAcclimatizationStateChanged -= this.FeatOnAutoAcclimatizationStateChanged;
                }
            }
        }

        private void UndoMgrOnUndoStackChanged(object sender, EventArgs eventArgs)
        {
            //This event gets raised early in the stream of changes that occur when importing a snapshot.
            //We want to get the notification early to change some properties back to a default value.
            this.RaisePropertyChanged(() => ShowIcon);
            this.RaisePropertyChanged(() => TooltipText);
        }

        private void FeatOnAutoAcclimatizationStateChanged(object sender, EventArgs eventArgs)
        {
            this.RaisePropertyChanged(() => ShowIcon);
            this.RaisePropertyChanged(() => TooltipText);
        }

        public bool ShowIcon
        {
            get
            {
                if(!this.FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
                {
                    return false;
                }

                // Even on a supporting instrument, the icon stays hidden when the experience
                // manager is not supported.
                if(!BirthDateManager.IsExperienceManagerSupported())
                {
                    return false;
                }

                // No null check here; this line is reached only after the support check above.
                return this.FittingInstrument.Instrument.GetFeature<Hia.Audiology.Feature.AutoAcclimatization.Interfaces.IAutoAcclimatizationFeature>().IsAutoAcclimatizationOn;
            }
        }

        public string TooltipText
        {
            get
            {
                // Skips the support check and relies only on the null test, so an instrument
                // without the feature gives an empty tooltip.
                var rAAfeat = this.FittingInstrument.Instrument.GetFeature<Hia.Audiology.Feature.AutoAcclimatization.Interfaces.IAutoAcclimatizationFeature>();
                if(rAAfeat == null)
                {
                    return string.Empty;
                }

                // The translated state text is passed as the single format argument of the
                // translated template.
                return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.AutoAccIndicator),
                    rAAfeat.TranslatedCurrentAutoAcclimatizationState);
            }
        }

        public ICommand NavigateCommand { get; set; }

        private void PerformNavigation()
        {
            // Navigation happens before the click is tracked.
            AppController.Instance.NavigateToFitting(FittingViewType.AdvancedAdjustments);
            TrackData.TrackAutoAccGraphLinkClicked();
        }
    }
}
