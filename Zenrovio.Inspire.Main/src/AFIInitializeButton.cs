/*
 * A themed graphic button whose Enabled and Visible state follow the fitting model reached through
 * its controller. Assigning Controller moves the event subscriptions from the old controller and
 * its two instruments to the new one, then computes the state at once. After that, an
 * AFI-enabled-state update from the controller, or a same-instrument-connected change on either
 * instrument, reruns RefreshEnabledAndVisibility. Disposing clears the controller, which detaches
 * those handlers.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main
{
    public class AFIInitializeButton : GraphicButton
    {
        private InspireFittingController _Controller;

        /// <summary>
        /// Leaves Controller unassigned, so the button has no theme, no subscriptions and no state
        /// until Controller is set.
        /// </summary>
        public AFIInitializeButton()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }

        /// <summary>
        /// The theme is applied before Controller is assigned, because the Controller setter
        /// immediately subscribes to events and computes the initial Enabled and Visible state.
        /// </summary>
        public AFIInitializeButton(InspireFittingController controller) :
            this()
        {
            ThemeManager.Instance.ApplyTheme(this, ButtonTheme.AFIInitializeTrigger);

            Controller = controller;
        }

        /// <summary>
        /// Enabled requires all sides to be AFI-ready, and then either a valid side for the feature
        /// or MSG curves for the current side. Visible depends only on AFI support and is set
        /// separately from Enabled.
        /// </summary>
        public void RefreshEnabledAndVisibility()
        {
            if (this.State == null)
                return;
        // When not every side is AFI-ready the method returns before Visible is recomputed, so
        // Visible keeps whatever value it had.
        if (!this.State.GetAreAllSidesAFIReady())
        {
            this.Enabled = false;
             return;
        }
        // The feedback intercept manager returning any side other than Side.None counts as a valid
        // side.
        bool validSideExists = this.State.FittingDataManager.ActiveFeedbackInterceptManager.DetermineValidSideForFeature(this.State.CurrentSide) != Side.None;
        bool msgCurvesAvailable;
            // For Both, curves on either ear are enough: left available and right not gives true.
            // Any other side value counts as no curves.
            switch (this.State.CurrentSide)
            {
                case Side.Left:
                    msgCurvesAvailable = this.State.FittingDataManager.GetInstrument(Side.Left).MaxStableGainDataProvider.AreMSGCurvesAvailable;
                    break;
                case Side.Right:
                    msgCurvesAvailable = this.State.FittingDataManager.GetInstrument(Side.Right).MaxStableGainDataProvider.AreMSGCurvesAvailable;
                    break;
                case Side.Both:
                    msgCurvesAvailable = (this.State.FittingDataManager.GetInstrument(Side.Left).MaxStableGainDataProvider.AreMSGCurvesAvailable || this.State.FittingDataManager.GetInstrument(Side.Right).MaxStableGainDataProvider.AreMSGCurvesAvailable);
                    break;
                default:
                    msgCurvesAvailable = false;
                    break;
            }

        this.Enabled = (validSideExists || msgCurvesAvailable);
            // In the binaural view both instruments must support AFI for the button to show, so
            // one unsupported ear hides it.
            if (this.State.CurrentSide == Side.Both)
            {

                this.Visible = IsAFISupported(
                  this.State.FittingDataManager.GetInstrument(Side.Right)) &&
                    IsAFISupported(
                    this.State.FittingDataManager.GetInstrument(Side.Left));
            }
            else
            {

                this.Visible = IsAFISupported(
                this.State.FittingDataManager.GetInstrument(this.State.CurrentSide));
            }
        }

        /// <summary>
        /// True only when FBC initialization is supported globally and the instrument's definition
        /// lists the AFI feature.
        /// </summary>
        private bool IsAFISupported(FittingInstrument fi)
        {
            return BirthDateManager.IsFBCInitializationSupported && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AFI);
        }

        public InspireFittingController Controller
        {
            get { return _Controller; }
            set
            {
                // Unsubscribing goes through State, which reads the model of the controller still
                // assigned, so this must run before _Controller is replaced.
                if (this._Controller != null)
                {
                    this.Controller.AFIEnabledStateUpdate -= new EventHandler(Controller_AFIEnabledStateUpdate);
                    this.State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
                    this.State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
                }

                this._Controller = value;

                if (this._Controller != null)
                {
                    // Refreshing before subscribing makes the button reflect the new model
                    // immediately rather than only after the first event.
                    this.RefreshEnabledAndVisibility();
                    this.Controller.AFIEnabledStateUpdate += new EventHandler(Controller_AFIEnabledStateUpdate);
                    this.State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
                    this.State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
                }
            }
        }

        /// <summary>
        /// Reads Model through Controller on every access, so it always follows whichever
        /// controller is currently assigned.
        /// </summary>
        public Zenrovio.Inspire.Framework.MVC.FittingModel State
        {
            get { return this.Controller.Model; }
        }

        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            RefreshEnabledAndVisibility();
        }

        private void Controller_AFIEnabledStateUpdate(object sender, EventArgs e)
        {
            RefreshEnabledAndVisibility();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Assigning null runs the setter's unsubscribe branch, which detaches this button
                // from the controller and from both instruments.
                Controller = null;
            }

            base.Dispose(disposing);
        }
    }
}
