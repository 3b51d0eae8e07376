/*
 * Supplies auto-center results for the fitting curve views from one side's fitting instrument,
 * with the fitting model, side and memory index provider filled in by MEF imports.
 * CalculateAutoCenterStrategy first picks the instrument for the imported Side. It then chooses
 * gain or output model curves by that instrument's view mode and passes target curves plus two
 * model curve objects to the fitting data manager's CalculateAutoCenter. The resulting strategy is
 * narrowed by the caller's visibility flags before it is returned. All three imports must be set
 * before a calculation, since every helper reads them.
 */
namespace Zenrovio.Inspire.Main
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Inspire.FittingViews.WPF;
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// This is a Dummy implementation of the IBinauralFittingDataProvider.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public class DummyBinauralFittingDataProvider : IBinauralFittingDataProvider, IBinauralTransactionManager
    {
        #region Imports

        /// <summary>
        /// Filled by MEF composition; the helpers reach both the left or right FittingInstrument
        /// and the FittingDataManager through this model, so it must be set before
        /// CalculateAutoCenterStrategy runs.
        /// </summary>
        [Import]
        public FittingModel FittingModel { get; set; }
        /// <summary>
        /// Decides which instrument FittingInstrument returns: Right selects the right instrument,
        /// and any other value selects the left one.
        /// </summary>
        [Import]
        public Side Side { get; set; }
        /// <summary>
        /// Supplies the memory index that both model curve builders read at call time, so the
        /// curves follow whichever memory is current when the calculation runs.
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        #endregion Imports

        public IAutoCenterResult CalculateAutoCenterStrategy<T>() where T : IModelCurves
        {
            throw new NotImplementedException();
        }

        public IAutoCenterResult CalculateAutoCenterStrategy<T>(bool softVisible, bool averageVisible, bool loudVisible, bool maxOutputVisible) where T : IModelCurves
        {
            // Stays null when the instrument is missing, so in that case the caller gets null
            // rather than a result.
            AutoCenterStrategyBase autoCenterStrategy = null;

            // FittingInstrument is re-evaluated from Side on every access, so this instrument and
            // the target the helpers read come from the same side only while Side is unchanged.
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument = this.FittingInstrument.Instrument;

            if (instrument != null)
            {
                // GainFullOnLinear is the only view mode that uses gain curves; every other mode
                // uses output curves.
                if (this.FittingInstrument.ModelAndTargetParameters.ViewMode == ViewMode.GainFullOnLinear)
                {
                    autoCenterStrategy = GetModelGainCurvesStrategy(instrument);
                }
                else
                {
                    autoCenterStrategy = GetModelOutputCurvesStrategy(instrument);
                }
                // The flags are passed on in the order the caller gave them: soft, average, loud,
                // max output.
                AutoCenterResponseVisibilityCriteria visibilityCriteria = new AutoCenterResponseVisibilityCriteria(softVisible,
                                                                                                                   averageVisible,
                                                                                                                   loudVisible,
                                                                                                                   maxOutputVisible);

                // The criteria are applied to the strategy object in place, and that same object
                // is returned as the IAutoCenterResult.
                autoCenterStrategy.ApplyCriteriaRules(visibilityCriteria);
            }

            return autoCenterStrategy;
        }

        public event EventHandler<FittingDataManager.BinauralFittingDataChangedEventArgs> BinauralFittingDataChanged;
        public IDisposable CreateBinauralFittingDataTransaction(Func<string> undoText)
        {
            throw new NotImplementedException();
        }

        public IDisposable CreateBinauralFittingDataTransaction(string undoText)
        {
            throw new NotImplementedException();
        }

        #region Helpers
        private FittingInstrument FittingInstrument
        { 
            get
            {
                // For example, Side.Left or any value other than Side.Right gives
                // LeftFittingInstrument, and only Side.Right gives RightFittingInstrument.
                return Side != Side.Right ? this.FittingModel.LeftFittingInstrument : this.FittingModel.RightFittingInstrument;
            }
        }

        private ModelOutputCurves GetOutputCurves(IAudiologyInstrument instrument)
        {
            // A new curves object is built on each call from the instrument, the memory index
            // current at that moment, and the instrument model's input stimulus and coupler.
            return new ModelOutputCurves(instrument,
                                         CurrentMemoryIndexProvider.CurrentMemoryIndex,
                                         instrument.Model.InputStimulus,
                                         instrument.Model.Coupler);
        }

        private ModelGainCurves GetModelGainCurves(IAudiologyInstrument instrument)
        {
            return new ModelGainCurves(instrument,
                                       CurrentMemoryIndexProvider.CurrentMemoryIndex,
                                       instrument.Model.InputStimulus,
                                       instrument.Model.Coupler);
        }

        private Curve GetSoftTargetCurves()
        {
            // Yields null when the target gives no display curves; otherwise the soft target is
            // the curve stored under the MPO50 input level.
            var curves = CommonFittingDataFunctions.GetDisplayCurvesFromTarget(FittingInstrument.Target);
            return curves == null ? null : curves[InputLevel.MPO50];
        }

        private Curve GetLoudTargetCurves()
        {
            // Same lookup as the soft target, but it takes the MPO90 entry as the loud target.
            var curves = CommonFittingDataFunctions.GetDisplayCurvesFromTarget(FittingInstrument.Target);
            return curves == null ? null : curves[InputLevel.MPO90];
        }

        private AutoCenterStrategyBase GetModelGainCurvesStrategy(IAudiologyInstrument instrument)
        {
            // Target display curves are recomputed for each argument, and two separate
            // ModelGainCurves instances are built, one for each of the last two parameters.
            return this.FittingModel.FittingDataManager.CalculateAutoCenter<ModelGainCurves>(GetSoftTargetCurves(),
                                                                                             GetLoudTargetCurves(),
                                                                                             GetSoftTargetCurves(),
                                                                                             GetLoudTargetCurves(),
                                                                                             GetModelGainCurves(instrument),
                                                                                             GetModelGainCurves(instrument));
        }

        private AutoCenterStrategyBase GetModelOutputCurvesStrategy(IAudiologyInstrument instrument)
        {
            // Mirrors the gain variant with ModelOutputCurves, so the two paths differ only in
            // curve type and generic argument.
            return this.FittingModel.FittingDataManager.CalculateAutoCenter<ModelOutputCurves>(GetSoftTargetCurves(),
                                                                                               GetLoudTargetCurves(),
                                                                                               GetSoftTargetCurves(),
                                                                                               GetLoudTargetCurves(),
                                                                                               GetOutputCurves(instrument),
                                                                                               GetOutputCurves(instrument));
        }
        #endregion Helpers
    }
}
