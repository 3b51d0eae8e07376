/*
 * Creates a one-sided fitting condition for a newly connected instrument that takes over the
 * fitting already on screen. The static factory smart-copies the existing model's host instrument
 * for that side onto the new instrument. It raises the app controller's pairing-address flag when
 * the copy set a pairing address. It then passes the copy's dirty result to the constructor. The
 * constructor shares the existing model's audiogram composer and starts its current-view scenario
 * from that model's audiogram and main audiogram mode. Post-initialization then selects memory 0
 * on the existing model.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class FitWithCurrentViewFittingCondition : NewLiveFittingCondition
    {
        FittingModel _existingModel;

        /// <summary>
        /// This method only ever sets the session flag to true, never back to false. The dirty flag
        /// it passes on is whatever the smart copy reported.
        /// </summary>
        public static MonauralFittingCondition CreateNewFitWithCurrentViewFittingCondition(
            IAudiologyInstrument ai, Side side,
            FittingModel existingModel)
        {
            bool instrumentIsDirty;
            bool pairingAddressWasSetDuringSmartCopy;
            CommonFittingDataFunctions.DoSmartCopyFitting(existingModel.GetHostInstrument(side), ai, side,
                                                          out instrumentIsDirty,
                                                          out pairingAddressWasSetDuringSmartCopy);
            if (pairingAddressWasSetDuringSmartCopy)
            {
                AppController.Instance.PairingAddressWasSetDuringSessionConnect = true;
            }
            return new FitWithCurrentViewFittingCondition(ai, side, instrumentIsDirty, existingModel);
        }

        public FitWithCurrentViewFittingCondition(IAudiologyInstrument ai, Side side, bool isDirty, FittingModel existingModel)
            : base(ai, side, isDirty, existingModel.FittingDataManager.AudiogramComposer)
        {
            _existingModel = existingModel;
                //needs to be set earlier because the fitting formula setter uses it.
            InitializeAudiogramComposer(ai);
        }

        /// <summary>
        /// Reads _existingModel, so it must run only after the constructor has assigned that field.
        /// </summary>
        void InitializeAudiogramComposer(IAudiologyInstrument ai)
        {
            AudiogramComposer.StartFitWithCurrentViewAudiogramScenario(Side,
                                                                       ai,
                                                                       _existingModel.FittingDataManager.Audiogram,
                                                                       _existingModel.FittingDataManager.
                                                                           GetMainAudiogramMode(Side));
        }

        /// <summary>
        /// Returns Undefined for either side, whatever side is passed.
        /// </summary>
        public override FittingFormula GetFittingFormula(Side side)
        {
            return FittingFormula.Undefined;
        }

        public override void DoPostInitialization(FittingFormula fittingFormula)
        {
            base.DoPostInitialization(fittingFormula);
            // Runs after the base step and uses the existing model's CurrentSide, which need not
            // be this condition's Side.
            _existingModel.SetCurrentMemoryWithMediation(_existingModel.CurrentSide, 0);
        }

    }
}
