/*
 * Supplies graph data for a verification report: model output curves and target curves, both
 * computed for a hearing aid test coupler with the input stimulus off, plus translated axis labels
 * and an auto-centered Y-axis range. Both curve properties return null when there is no associated
 * context, and TargetCurves also returns null when the instrument has no target.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Collections.Generic;
using System.Globalization;
using static Zenrovio.Inspire.Framework.FittingLogicCore.AutoCenterStrategyBase;

namespace Zenrovio.Inspire.Main
{
    public class VerificationReportGraphingData : ReportGraphingData
    {
        #region Constructors 

        public VerificationReportGraphingData(InspireFittingController controller, Side side)
            :
            base(controller, side)
        {
        }

        #endregion

        #region Abstract property overrides 

        /// <summary>
        /// A new ModelOutputCurves is built on every read, for the current memory of this report's
        /// instrument.
        /// </summary>
        public override MainstayModelCurves ModelCurves
        {
            get
            {
                MainstayModelCurves result = null;

                if (this.AssociatedContext != null)
                {
                    result = new ModelOutputCurves(this.Instrument,
                                                   this.CurrentMemoryIndex,
                                                   InputStimulus.Off,
                                                   Coupler.HearingAidTest);
                }

                return result;
            }
        }

        public override Dictionary<InputLevel, Curve> TargetCurves
        {
            get
            {
                Dictionary<InputLevel, Curve> result = null;

                if (this.AssociatedContext is null)
                {
                    return result;
                }

                Target target = this.AssociatedContext.FittingInstrument.Target;

                if (target is null)
                {
                    return result;
                }

                // The target belongs to the fitting instrument, so its input stimulus, mode and
                // coupler are saved here and restored once the display curves are read. Without
                // the restore, the target would stay in general gain mode on the test coupler for
                // every other reader.
                InputStimulus originalInputStimulus = target.InputStimulus;
                TargetMode targetMode = target.Mode;
                Coupler coupler = target.Coupler;

                target.InputStimulus = InputStimulus.Off;
                target.Mode = TargetMode.GeneralGain;
                target.Coupler = Coupler.HearingAidTest;
                // Refresh is called after both the switch and the restore, so the target is
                // recalculated for whichever settings are current.
                target.Refresh();

                result = CommonFittingDataFunctions.GetDisplayCurvesFromTarget(target);

                target.InputStimulus = originalInputStimulus;
                target.Mode = targetMode;
                target.Coupler = coupler;
                target.Refresh();

                return result;
            }
        }

        /// <summary>
        /// Auto-centering uses the soft and loud targets and the model curves of both sides from
        /// the mediator's report data. The curve casts throw InvalidCastException if those curves
        /// are not ModelOutputCurves.
        /// </summary>
        public override void CalculateAutoCenter(bool softVisible, bool averageVisible, bool loudVisible, bool maxOutputVisible)
        {
            ReportAutoCenterData autoCenterData = AutoCenterMediator.GetAutoCenterData();
            AutoCenterStrategyBase autoCenterStrategy = null;

            autoCenterStrategy = this.AssociatedContext.FittingDataManager.CalculateAutoCenter<ModelOutputCurves>(autoCenterData.LeftTargetSoft,
                                                                                                                  autoCenterData.LeftTargetLoud,
                                                                                                                  autoCenterData.RightTargetSoft,
                                                                                                                  autoCenterData.RightTargetLoud,
                                                                                                                  (ModelOutputCurves)autoCenterData.LeftCurves,
                                                                                                                  (ModelOutputCurves)autoCenterData.RightCurves);

            AutoCenterResponseVisibilityCriteria criteria = new AutoCenterResponseVisibilityCriteria(softVisible,
                                                                                                 averageVisible,
                                                                                                 loudVisible,
                                                                                                 maxOutputVisible);

            // The visibility flags are applied as criteria before the Y range is read, and the
            // result is stored in the base class's centered Y-axis fields.
            autoCenterStrategy.ApplyCriteriaRules(criteria);

            this._centeredYAxisMin = autoCenterStrategy.YAxisMin;
            this._centeredYAxisMax = autoCenterStrategy.YAxisMax;
        }

        public override string XAxisLabelValue
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture,
                                     UITranslator.GetString(InspireStringEnums.InspireStringKeys.LblReportTargetInputLevel));
            }
        }

        public override string YAxisLabelValue
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture,
                                     UITranslator.GetString(InspireStringEnums.InspireStringKeys.LblReportEarHearingAidOutput));
            }
        }

        public override int CurrentMemoryIndex
        {
            get
            {
                // Reads the memory index straight from the associated context; ModelCurves uses it
                // to choose the memory.
                return this.AssociatedContext.CurrentMemoryIndex;
            }
        }

        #endregion
    }
}
