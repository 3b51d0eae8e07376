/*
 * Shows the self-learning panel in the main fitting view, using a view model taken from a child
 * composition container made for this director. Show wraps the view model in a SideReverter that
 * activates it, and Hide asks that same reverter to restore the side and deactivate it, so Show
 * must run before Hide. ShowCompletely first checks the data logs of the sides in view and, while
 * AppController's ValidDatesWarningShown flag is still false, shows a data-log-reset message
 * before showing the panel. Some fitting features are reported unavailable while this director is
 * in use.
 */
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.SelfLearning;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public class SelfLearningDirector : FittingDirector
    {
        private SelfLearningPanel _MainPanel;
        private SelfLearningViewModel _selfLearningViewModel;
        private CompositionContainer _Container;
        private SideReverter _SideReverter;

        #region Constructors and Finalizer

        public SelfLearningDirector(InspireFittingController controller) : base(controller)
        {
            // The child container owns the exported view model and is disposed together with the
            // director in Dispose.
            _Container = _Controller.CreateFittingChildContainer();

            _MainPanel = new SelfLearningPanel();

            _selfLearningViewModel = _Container.GetExportedValue<SelfLearningViewModel>();

            this._MainPanel.DataContext = _selfLearningViewModel;

        }

        #endregion

        public override void Show()
        {
            // A new reverter is built on each Show and kept in a field, because Hide must call the
            // same instance to undo its side change.
            _SideReverter = new SideReverter(_selfLearningViewModel);
            _SideReverter.ActivateViewModel();

            this.InspireView.AddContent(this._MainPanel);

            base.Show();

        }

        public override void ShowCompletely()
        {
            // Starts true, so a side with no data log, or a side outside the current view, never
            // triggers the warning; any checked log whose end date stays invalid turns it false.
            bool datesAreValid = true;

            // display pop up
            if (Controller.Model.CurrentSide == Side.Left ||
                Controller.Model.CurrentSide == Side.Binaural)
            {
                if (State.LeftContext.FittingInstrument.DataLogSideManager.DataLog != null)
                {
                    IDataLogV1 leftDataLog = (IDataLogV1)State.LeftContext.FittingInstrument.DataLogSideManager.DataLog;
                    // The && short-circuits, so once the left log fails, the right log is neither
                    // checked nor recalculated.
                    datesAreValid = datesAreValid && DataLogDatesAreValid(leftDataLog);
                }

            }

            if (Controller.Model.CurrentSide == Side.Right || Controller.Model.CurrentSide == Side.Binaural)
            {
                if (State.RightContext.FittingInstrument.DataLogSideManager.DataLog != null)
                {
                    IDataLogV1 rightDataLog = (IDataLogV1)State.RightContext.FittingInstrument.DataLogSideManager.DataLog;
                    datesAreValid = datesAreValid && DataLogDatesAreValid(rightDataLog);
                }
            }

            // Example: with the side Binaural, a valid left log and a right log still invalid
            // after recalculation, datesAreValid ends false and the message shows; the flag set
            // next suppresses it on later calls.
            if (!datesAreValid && !AppController.Instance.ValidDatesWarningShown)
            {
            	SimpleCustomWpfMessageBox.Show(
    	UITranslator.GetString(InspireStringKeys.BatteryLifeStatsStrings_DataLogResetMessage),
    	UITranslator.GetString(InspireStringKeys.BatteryLifeStatsStrings_DataLogResetMsgCaption),
    	MessageBoxButtons.OK,
    	CustomMessageBoxIcon.Information);
                AppController.Instance.ValidDatesWarningShown = true;
            }

            Show();
        }
        public override void Hide()
        {
            _SideReverter.RevertSideAndDeactivateViewModel();

            this.InspireView.RemoveContent(this._MainPanel);

            base.Hide();
        }

        public override void Dispose()
        {
            _Container?.Dispose();

            base.Dispose();
        }

        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            // Algorithm selection, basic tinnitus and volume offset are reported unavailable here;
            // every other feature defers to the base class.
            switch (feature)
            {
                case FittingFeatures.AlgorithmSelection:
                    return false;
                case FittingFeatures.BasicTinnitusPlus:
                case FittingFeatures.VolumeOffset:
                    return false;
                default:
                    return base.IsFeatureAvailable(feature);
            }
        }

        /// <summary>
        /// Recalculates the statistics only when the end date is invalid, then returns the
        /// rechecked value; a null log counts as invalid.
        /// </summary>
        private static bool DataLogDatesAreValid(IDataLogV1 dataLog)
        {
            if (dataLog != null)
            {
                if (!dataLog.EndDateIsValid)
                {
                    dataLog.RecalculateStatistics();
                }
                return dataLog.EndDateIsValid;
            }
            return false;
        }
    }
}
