/*
 * Keeps an anti-feedback button's enabled state, visibility and tooltip in step with the fitting
 * model. Update detaches this component's handlers from the previous main controller and attaches
 * them to the new one's AFI-enabled-state event and to both instruments' same-instrument-connected
 * events. It then sets the tooltip and runs a refresh. Both events lead back to
 * RefreshButtonEnabledStatus, which reads the model of the stored Controller. Dispose detaches the
 * same three handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

using Side = Zenrovio.Hia.Audiology.Side;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.FittingControllers
{
    public class AFIButtonController : FittingControllerBase
    {
        /// <summary>
        /// Main controller from the latest Update. Event handlers refresh from its model, and
        /// Update and Dispose detach handlers from it.
        /// </summary>
        private InspireFittingController Controller;
        private Button _performAFIButton;

        public AFIButtonController(IContainer container)
            : base(container)
        { }

        [DefaultValue((string)null)]
        public Button PerformAFIButton
        {
            get { return _performAFIButton; }
            set { _performAFIButton = value; }
        }

        /// <summary>
        /// Handlers are detached before Controller is replaced. Without this, a second Update with
        /// the same controller would subscribe twice, and each event would refresh the button
        /// twice.
        /// </summary>
        public override void Update(FittingModel state, InspireFittingController mainController)
        {
            // first, unsubscribe from the model events for the previous controller
            if (Controller != null)
            {
                Controller.Model.FittingDataManager.GetInstrument(Side.Left).
                    SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
                Controller.Model.FittingDataManager.GetInstrument(Side.Right).
                    SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
                Controller.AFIEnabledStateUpdate -= controller_AFIEnabledStateUpdate;
            }
            base.Update(state, mainController);
            Controller = mainController;
            Controller.AFIEnabledStateUpdate += controller_AFIEnabledStateUpdate;
            Controller.Model.FittingDataManager.GetInstrument(Side.Left).
                SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
            Controller.Model.FittingDataManager.GetInstrument(Side.Right).
                SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
            // PerformAFIButton has to be assigned before Update, because the tooltip and the
            // refresh both use it.
            ToolTip.SetToolTip(PerformAFIButton,
                UITranslator.GetString(InspireStringKeys.PerformAntiFeedback)); 
            RefreshButtonEnabledStatus(state);
        }

        /// <summary>
        /// Detaches the handlers that Update attached, so the instruments and the controller stop
        /// calling into the disposed component.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Controller != null)
            {
                Controller.Model.FittingDataManager.GetInstrument(Side.Left).
                    SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
                Controller.Model.FittingDataManager.GetInstrument(Side.Right).
                    SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
                Controller.AFIEnabledStateUpdate -= controller_AFIEnabledStateUpdate;
            }
            base.Dispose(disposing);
        }

        // This subscription prevents the AFI button from being enabled when both sides are selected when they shouldn't be
        // The AFI button is otherwise enabled when both sides are in issue
        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            if(Controller != null)
            {
                RefreshButtonEnabledStatus(Controller.Model);
            }
        }

        /// <summary>
        /// Unlike the instrument handler, this one has no null check on Controller. That is fine
        /// because it is subscribed only in Update, after Controller has been set.
        /// </summary>
        private void controller_AFIEnabledStateUpdate(object sender, EventArgs e)
        {
            RefreshButtonEnabledStatus(Controller.Model);
        }

        /// <summary>
        /// A null state leaves the button untouched. If not all sides are AFI-ready, the button is
        /// disabled and its visibility is left as it was. Otherwise, enabled and visible are worked
        /// out separately: enabled needs either a valid AFI side or available MSG curves, and
        /// visible depends only on feature support.
        /// </summary>
        private void RefreshButtonEnabledStatus(FittingModel state)
        {
            if (state == null)
            {
                return;
            }
            if (!state.GetAreAllSidesAFIReady())
            {
                PerformAFIButton.Enabled = false;
                return;
            }
            // A result of Side.None means no side qualifies for the feature on the current side.
            bool isAFIInitialized = state.FittingDataManager.
                ActiveFeedbackInterceptManager.DetermineValidSideForFeature(state.CurrentSide) != Side.None;
            bool isMSGInitialized;
            // Example: the current side is Binaural and only the left instrument has MSG curves.
            // Then isMSGInitialized is true and the button is enabled even when the AFI check
            // returned None. Any side other than Right, Left or Binaural counts as not
            // initialized.
            switch (state.CurrentSide)
            {
                case Side.Right:
                    isMSGInitialized = state.FittingDataManager.GetInstrument(Side.Right).MaxStableGainDataProvider.AreMSGCurvesAvailable;
                    break;
                case Side.Left:
                    isMSGInitialized = state.FittingDataManager.GetInstrument(Side.Left).MaxStableGainDataProvider.AreMSGCurvesAvailable;
                    break;
                case Side.Binaural:
                    isMSGInitialized = state.FittingDataManager.GetInstrument(Side.Right).MaxStableGainDataProvider.AreMSGCurvesAvailable ||
                        state.FittingDataManager.GetInstrument(Side.Left).MaxStableGainDataProvider.AreMSGCurvesAvailable;
                    break;
                default:
                    isMSGInitialized = false;
                    break;
            }
            _performAFIButton.Enabled = isAFIInitialized || isMSGInitialized;
            // In binaural mode both instruments must support the feature. If only the left one
            // does, the button is hidden even though it may still be enabled.
            if (state.CurrentSide == Side.Binaural)
            {
                _performAFIButton.Visible = IsAFISupported(state.FittingDataManager.GetInstrument(Side.Left)) &&
                    IsAFISupported(state.FittingDataManager.GetInstrument(Side.Right));
            }
            else
            {
                _performAFIButton.Visible = IsAFISupported(state.FittingDataManager.GetInstrument(state.CurrentSide));
            }
        }

        /// <summary>
        /// Both the global FBC-initialization flag and the instrument definition's auto-trigger
        /// feature must hold.
        /// </summary>
        private bool IsAFISupported(FittingInstrument fi)
        {
            return BirthDateManager.IsFBCInitializationSupported &&
                fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CanAutoTriggerFBCInitialization);
        }

        /// <summary>
        /// Returns true only when the context holds an instrument, was initialized from a valid
        /// live connection, and the model's instrument for that side can talk to the live device. A
        /// null context or a null instrument gives false.
        /// </summary>
        private bool IsLiveAndConnected(Side side, SideContext context)
        {
            if (context != null && context.Instrument != null)
            {
                if (context.ContextInitializeCondition == FittingInstrumentSource.ValidLiveConnection &&
                    Controller.Model.FittingDataManager.GetInstrument(side).CanCommunicateWithLiveInstrument)
                {
                    return true;
                }
            }
            return false;
        }
    }

}
