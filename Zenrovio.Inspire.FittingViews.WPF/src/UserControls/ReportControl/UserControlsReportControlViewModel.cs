/*
 * Builds the report's gesture model from the shared configuration panel view model, and rebuilds
 * it when the view becomes active and when the side changes. The panel's IsActive flag follows
 * this view model's own activation. A single selected side is widened to both sides when the
 * fitted instruments include an NFMI receiver.
 */
using System.ComponentModel.Composition;
using Zenrovio.Shared.Controls.WPF;

using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.ReportControl
{
    [Export]
    public class UserControlsReportControlViewModel : BinauralFittingViewModel
    {
        /// <summary>
        /// Shared configuration panel that is the source of the gesture list. Its IsActive flag is
        /// switched on and off together with this view model.
        /// </summary>
        private readonly ConfigurationPanelViewModel configurationPanelViewModel;
        private bool isReport;

        private UserControlsReportControlModel model;

        [ImportingConstructor]
        public UserControlsReportControlViewModel(
            IFittingViewModelContext context,
            ConfigurationPanelViewModel configurationPanelViewModel)
            : base(context)
        {
            this.configurationPanelViewModel = configurationPanelViewModel;
        }

        protected override void SetActive()
        {
            // The base activation runs first, and the panel is marked active before Refresh reads
            // from it. This way the gesture list is built while the panel is active.
            base.SetActive();
            this.configurationPanelViewModel.IsActive = true;
            Refresh();
        }

        protected override void SetInactive()
        {
            // The panel is deactivated before the base deactivation, which is the reverse of the
            // order used in SetActive.
            this.configurationPanelViewModel.IsActive = false;
            base.SetInactive();
        }

        protected override void OnSideChanged(System.EventArgs e)
        {
            base.OnSideChanged(e);
            // Refresh runs after the base handler, so CurrentSide already holds the newly selected
            // side.
            Refresh();
        }

        public UserControlsReportControlModel Model
        {
            get { return this.model; }
            set { SetProperty(ref this.model, value, ()=>Model); }
        }

        public bool IsReport
        {
            get { return this.isReport; }
            set { SetProperty(ref this.isReport, value, () => IsReport); }
        }

        private void Refresh()
        {
            Zenrovio.Hia.Audiology.Side currentSide = CurrentSide;
            // The report is widened to both sides whenever the fitted instruments include an NFMI
            // receiver. For example, with Left selected and an instrument passing the NFMI check
            // in the Both or Either test, currentSide becomes Both. If Both is already selected,
            // no check is made.
            if (currentSide != Zenrovio.Hia.Audiology.Side.Both)
            {
                if (Instruments.Both((fi, side) => fi != null && fi.Instrument != null && fi.Instrument != null && fi.Instrument.IsNFMIReceiver()))
                {
                    currentSide = Zenrovio.Hia.Audiology.Side.Both;
                }
                else if (Instruments.Either((fi, side) => fi != null && fi.Instrument != null && fi.Instrument != null && fi.Instrument.IsNFMIReceiver()))
                {
                    currentSide = Zenrovio.Hia.Audiology.Side.Both;
                }
            }
            // A new model instance is assigned instead of changing the old one, so the Model
            // setter runs SetProperty with a new reference. The model stores the possibly widened
            // side, not CurrentSide.
            this.Model = new UserControlsReportControlModel
                         {
                             Gestures = UserControlsUtilities.GetUserControlsByGesture(this.configurationPanelViewModel, currentSide).AsConcreteList(),
                             CurrentSide = currentSide
                         };
        }
    }
}
