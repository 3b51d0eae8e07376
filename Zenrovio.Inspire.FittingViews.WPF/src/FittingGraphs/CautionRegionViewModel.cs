/*
 * Decides whether one side's graph shows a caution region. While active it listens for fitting
 * data changes and, only when the model changed, recomputes IsShowing and raises its change. The
 * region shows when an instrument exists, the view mode is not OFF and the matrix output is at or
 * above the FDA warning level constant.
 */
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CautionRegionViewModel : BinauralFittingViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public CautionRegionViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {
        }

        [Import]
        public Side Side { get; set; }

        private FittingInstrument FittingInstrument
        {
            get { return GetInstrument(Side); }
        }

        protected override void SetActive()
        {
            base.SetActive();

            FittingInstrument.FittingDataChanged +=
                new System.EventHandler<Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrument.FittingDataChangedEventArgs>(FittingInstrument_FittingDataChanged);

            // Computes the initial state on activation instead of waiting for a change event.
            RefreshIsShowing();
        }

        protected override void SetInactive()
        {
            // A new delegate for the same method still detaches the one added in SetActive,
            // because delegates compare by target and method.
            FittingInstrument.FittingDataChanged -=
                new System.EventHandler<Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrument.FittingDataChangedEventArgs>(FittingInstrument_FittingDataChanged);

            base.SetInactive();
        }

        void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // All other fitting data changes are ignored.
            if(e.modelChanged)
            {
                RefreshIsShowing();
            }
        }

        private void RefreshIsShowing()
        {
            if(FittingInstrument.Instrument == null ||
                FittingInstrument.ModelAndTargetParameters.ViewMode == ViewMode.OFF)
            {
                IsShowing = false;
            }
            else
            {
                // The comparison is inclusive, so an output exactly at the warning level shows the
                // region.
                IsShowing = FittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.Matrix.Output >=
                    CommonFittingDataFunctions.FDA_WARNING_LEVEL;
            }

            RaisePropertyChanged(() => IsShowing);
        }

        /// <summary>
        /// The setter raises nothing; RefreshIsShowing raises the change after assigning.
        /// </summary>
        public bool IsShowing { get; set; }
    }
}
