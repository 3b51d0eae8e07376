/*
 * Decides whether an experience-level wizard step applies to a fitting, and runs it as a step that
 * needs two calls to finish. A side qualifies when its audiology instrument has an enabled
 * "ExperienceManagerLevel" adjustment. It also needs either a RIC product type or a valid
 * audiogram for its fitting formula, and finally a true result from
 * BirthDateManager.IsExperienceManagerSupported. The first Run shows the experience-level panel
 * and waits for input. The second Run returns to the main panel and completes. Finish then writes,
 * for each supported side, the name that matches that side's adjustment position.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.ExperienceManager;
using System;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Zenrovio.Inspire.Main.Autofit.WPF;
using ZenrovioStrings = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.Main.Autofit
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ExperienceManagerWizardStep : WizardStepBase, IDisposable
    {
        public ExperienceManagerWizardStep(InspireFittingController controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Only the Adult pediatric group can qualify, and the isPreFitting flag is not read. For
        /// adults, the result comes from the per-side checks.
        /// </summary>
        public static bool IsSupported(FittingModel fitting, PediatricGroup pediatricGroup, bool isPreFitting)
        {
            if (pediatricGroup != PediatricGroup.Adult)          
                return false;
            
            else
                return IsExperienceManagerSupported(fitting);
        }

        internal static bool IsExperienceManagerSupported(FittingModel fitting)
        {
            // The lambda ignores the instrument it is given and re-reads the instrument from the
            // fitting by side, through the overload below.
            return fitting.GetGenericInstrumentPair().Either((ai, side) => IsExperienceManagerSupported(fitting, side));
        }

        internal static bool IsExperienceManagerSupported(FittingModel fitting, Side side)
        {
            // The cast gives null for an instrument that is not an IAudiologyInstrument, and
            // IsAdjustmentEnabled returns false for null, so such a side is unsupported.
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument ai = fitting.GetFittingInstrument(side).Instrument as Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument;
            if (IsAdjustmentEnabled(ai, "ExperienceManagerLevel"))
            {
                // A RIC product type short-circuits the audiogram check. Any other type needs that
                // side's audiogram to be valid for the fitting formula stored on its instrument.
                if (((ai).Definition as Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentDefinition).AudiologyInstrumentConfig.ProductType == ProductType.RIC ||
                    fitting.FittingDataManager.Audiogram.Valid(side, (FittingFormula)fitting.FittingDataManager.GetInstrument(side).ModelAndTargetParameters.FittingFormula))
                {
                    return BirthDateManager.IsExperienceManagerSupported();
                }
            }

            return false;
        }

        private static bool IsAdjustmentEnabled(IAudiologyInstrument ai, string name)
        {
            // A missing adjustment collection or key gives false rather than an exception from the
            // indexer.
            return ai != null && ai.Adjustments != null
                   && ai.Adjustments.ContainsKey(name) && ai.Adjustments[name].Enabled;
        }

        /// <summary>
        /// Does no null checks, so it is only safe for sides that passed
        /// IsExperienceManagerSupported, which is how Finish uses it.
        /// </summary>
        private string GetResultText(Side side, FittingModel fittingModel)
        {
            IAudiologyInstrument ai = fittingModel.GetFittingInstrument(side).Instrument as IAudiologyInstrument;
            // The adjustment's position is an index, and the mediator maps that index to the
            // display name shown as the step's result.
            int pos = (ai.Adjustments["ExperienceManagerLevel"] as IPositionAdjustment).Position;
            return ExperienceManagerOptionAdjustmentMediator.GetExpMgrNameFromIndex(pos);
        }

        /// <summary>
        /// The stepRun flag toggles on each call. The first call shows the panel and raises
        /// WaitingForInput. When the wizard runs the step again after input, the second call
        /// restores the main panel and raises Completed. The side argument is not used.
        /// </summary>
        public override void Run(Side side)
        {
            if (!stepRun)
            {
                stepRun = true;
                StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.ExpLvl);
                OnWaitingForInput(EventArgs.Empty);
            }
            else
            {
                stepRun = false;
                StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.Main);
                OnCompleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The main panel is restored before the results are written, and only sides in the
        /// completion side are updated.
        /// </summary>
        public override void Finish()
        {
            StepViewModel.ParentViewModel.ShowPanelType(AutoPathWizardViewModel.PanelType.Main);

            var sideToUpdate = GetCompletionSide();

            foreach (Side side in Side.Binaural.GetSingleSideIterator())
            {
                if (sideToUpdate.IsSideIncluded(side))
                {
                    UpdateResults(side, GetResultText(side, FittingState));
                }
            }
        }

        public override void Cancel()
        {
        }

        private void SetWizardCompletionIndicator(TableLayoutPanel resultsPanel, int currentRow)
        {
            resultsPanel.Controls.Add(CreateWizardStepCompletionIndicator(GetCompletionSide()),
                                      0, currentRow);
        }

        /// <summary>
        /// Intersects the fitting's current side with the supported sides. For example, a current
        /// side of Binaural where only Right is supported gives Right.
        /// </summary>
        private Side GetCompletionSide()
        {
            var sideToUpdate = new SideHelper();
            if (FittingState.CurrentSide.IsSideIncluded(Side.Right) &&
                IsExperienceManagerSupported(this.FittingState, Side.Right))
                sideToUpdate.Add(Side.Right);
            if (FittingState.CurrentSide.IsSideIncluded(Side.Left) &&
                IsExperienceManagerSupported(this.FittingState, Side.Left))
                sideToUpdate.Add(Side.Left);
            return sideToUpdate.Side;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the composition container only when one has been assigned.
        /// </summary>
        public void Dispose()
        {
            if (_container != null)
            {
                _container.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// False means the next Run shows the input panel, and true means the next Run completes
        /// the step.
        /// </summary>
        private bool stepRun = false;

        private CompositionContainer _container;
    }


}
