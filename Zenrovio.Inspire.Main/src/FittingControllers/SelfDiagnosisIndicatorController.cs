/*
 * Keeps a self-diagnosis indicator and a companion control in step with the fitting model. Update
 * refreshes both sides at once: it writes each side's status text into the indicator. It enables
 * the companion control when any single side in the current side can show a dialog, and it shows
 * both controls only where a status reports itself available. UpdateControllerBySide refreshes one
 * side only, and uses a different enable rule: a baseline exists or the context came from a live
 * end-user instrument. Update uses SelfDiagnosisIndicator and its Parent directly, so both must be
 * assigned before it runs.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.FittingControllers
{
    public class SelfDiagnosisIndicatorController : FittingControllerBase
    {
        /// <summary>
        /// Optional companion control; while it is null, the ControlToHideIfUnavailable getter
        /// falls back to the indicator itself.
        /// </summary>
        private Control _controlToHideIfUnavailable;
        private SelfDiagnosisIndicatorControl _selfDiagnosisIndicator;

        public SelfDiagnosisIndicatorController(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// The fallback is resolved on every read, so with no companion set, a later change to
        /// SelfDiagnosisIndicator is followed automatically.
        /// </summary>
        public Control ControlToHideIfUnavailable
        {
            // ControlToHideIfUnavailable defaults to the SelfDiagnosisIndicator
            get { return _controlToHideIfUnavailable == null ? SelfDiagnosisIndicator : _controlToHideIfUnavailable; }
            set { _controlToHideIfUnavailable = value; }
        }

        public SelfDiagnosisIndicatorControl SelfDiagnosisIndicator
        {
            get
            {
                return _selfDiagnosisIndicator;
            }
            set
            {
                _selfDiagnosisIndicator = value;
            }
        }

        /// <summary>
        /// Refreshes a single side. Side.Both or Side.None throws ArgumentException before anything
        /// is touched. A null side context, or an unassigned indicator, leaves every control
        /// unchanged.
        /// </summary>
        public void UpdateControllerBySide(FittingModel state, Side side)
        {
            SideContext context;
            switch (side)
            {
                case Side.Right:
                    context = state.RightContext;
                    break;
                case Side.Left:
                    context = state.LeftContext;
                    break;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                                              "Bad argument value: {0} in argument 'side'", side));
            }

            if (context != null)
            {
                // The status is fetched before the indicator check, so the instrument's
                // self-diagnosis manager is queried even when there is no indicator to update.
                SelfDiagnosisStatus status = GetSelfDiagnosisStatus(context.FittingInstrument);

                if (SelfDiagnosisIndicator != null)
                {
                    // The indicator's Side becomes the one side passed in, not the model's current
                    // side.
                    SelfDiagnosisIndicator.Side = side;
                    switch(side)
                    {
                        case Side.Right: SelfDiagnosisIndicator.RightText = status.indicatorText;
                            break;
                        case Side.Left: SelfDiagnosisIndicator.LeftText = status.indicatorText;
                            break;
                    }

                    // The companion is enabled when a baseline exists or the context was
                    // initialised from a live end-user instrument. For example, a file-based
                    // instrument with no baseline disables it.
                    if (status.baselineExists ||
                        context.ContextInitializeCondition ==
                        FittingInstrumentSource.EndUserLiveInstrument)
                    {
                        ControlToHideIfUnavailable.Enabled = true;
                    }
                    else
                    {
                        ControlToHideIfUnavailable.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Full refresh of both sides: it sets the texts, the enabled state from canShowDialog and
        /// the visibility from availability. It throws for a current side other than Both, Left or
        /// Right.
        /// </summary>
        public override void Update(FittingModel state, InspireFittingController mainController)
        {
            base.Update(state, mainController);
            SelfDiagnosisManager status = state.FittingDataManager.SelfDiagnosisManager;

            // Both sentries are disposed in reverse order when the block ends, which is before the
            // Parent.Refresh call below.
            using (new LayoutSentry(SelfDiagnosisIndicator.Parent, true))
            using (new LayoutSentry(SelfDiagnosisIndicator, true))
            {
                // Both side contexts and their FittingInstrument must be non-null here, because
                // both texts are always written whatever the current side is.
                SelfDiagnosisStatus leftSideDiagnosis = GetSelfDiagnosisStatus(state.LeftContext.FittingInstrument);
                SelfDiagnosisIndicator.LeftText = leftSideDiagnosis.indicatorText;

                SelfDiagnosisStatus rightSideDiagnosis = GetSelfDiagnosisStatus(state.RightContext.FittingInstrument);
                SelfDiagnosisIndicator.RightText = rightSideDiagnosis.indicatorText;

                // see if anything can show a dialog
                bool atLeastOneSideCanShowDialog = false;
                // Only the sides inside CurrentSide are checked. With CurrentSide = Left, a right
                // side that could show a dialog does not enable the control.
                SideHelper sideHelper = new SideHelper(state.CurrentSide);
                foreach (Side side in sideHelper.SingleSideIterator)
                {
                    SideContext context = state.GetSideContext(side);
                    SelfDiagnosisStatus sds = GetSelfDiagnosisStatus(context.FittingInstrument);
                    // OR-accumulation: a single true from any side makes the result true.
                    atLeastOneSideCanShowDialog |= sds.canShowDialog;
                }
                ControlToHideIfUnavailable.Enabled = atLeastOneSideCanShowDialog;

                SelfDiagnosisIndicator.Side = state.CurrentSide;

                // With Both, either side being available shows the controls. For example, left
                // unavailable and right available gives Visible = true.
                switch (state.CurrentSide)
                {
                    case Side.Both:
                        bool atLeastOneAvailable = leftSideDiagnosis.available || rightSideDiagnosis.available;
                        SelfDiagnosisIndicator.Visible = atLeastOneAvailable;
                        ControlToHideIfUnavailable.Visible = atLeastOneAvailable;
                        break;
                    case Side.Left:
                        SelfDiagnosisIndicator.Visible = leftSideDiagnosis.available;
                        ControlToHideIfUnavailable.Visible = leftSideDiagnosis.available;
                        break;
                    case Side.Right:
                        SelfDiagnosisIndicator.Visible = rightSideDiagnosis.available;
                        ControlToHideIfUnavailable.Visible = rightSideDiagnosis.available;
                        break;
                    default:
                        throw new Exception("Invalid Side");
                }
            }

            // The callout tooltip is attached only when the companion control is a Button.
            if(ControlToHideIfUnavailable is Button)
            {
                ToolTip.SetToolTip(ControlToHideIfUnavailable, UITranslator.GetString(InspireStringKeys.Self_Diagnosis_Indicator_Callout));
            }

            // Ask the parent to refresh after all the layout sentry stuff has been resolved.
            SelfDiagnosisIndicator.Parent.Refresh();
        }

        /// <summary>
        /// Passes whether the data log view is active, together with the translated data log label,
        /// to the instrument's self-diagnosis side manager; fi must not be null.
        /// </summary>
        private SelfDiagnosisStatus GetSelfDiagnosisStatus(FittingInstrument fi)
        {
            return fi.SelfDiagnosisSideManager.GetSelfDiagnosisStatus(CurrentViewManager.Instance.IsInDataLog, UITranslator.GetString(InspireStringKeys.IDS_DATALOG_VIEW));
        }
    }
}
