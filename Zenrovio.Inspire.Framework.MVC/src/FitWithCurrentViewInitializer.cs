/*
 * Connects an instrument for one side by copying the fitting currently in view onto it. It first
 * leaves the counseling tools screen for the fitting screen when that side has a valid model. Next
 * it builds the condition through the smart-copy factory and checks for an audiogram conflict. It
 * then binds the fitting controller to that condition. If the instrument's firmware is valid, it
 * also writes the current patient name to the instrument. The method returns true whenever it
 * finishes, so failures reach the caller only as exceptions.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;


namespace Zenrovio.Inspire.Framework.MVC
{
    public class FitWithCurrentViewInitializer
    {
        public bool InitializeFitting
            (Side side, IAudiologyInstrument instrument, bool initialDirtyState, FittingModel currentFitting)
        {
            NavigateToFittingFromNonFittingScreen(side);
            // The smart copy inside this factory changes the instrument before any binding, and
            // the conflict check below acts on the condition it returns.
            MonauralFittingCondition startFC = FitWithCurrentViewFittingCondition.CreateNewFitWithCurrentViewFittingCondition(instrument, side, currentFitting); ;

           
            // Always do this regardless of the mediation
            startFC.CheckForAudiogramConflict(null);

            // Binding comes after the conflict check, so the controller receives a condition whose
            // audiogram conflict has already been handled.
            AppController.Instance.SessionController.FittingController.BindToConnectedInstrument(startFC);

            // We need to track the config sensitive hearing aid at this point if it was pasted over
            if (FittingDataManager.IsFirmwareValid(instrument))
            {
                WirelessPairingConflictMediator.SetPatientName(instrument, WirelessPairingConflictMediator.GetPatientName());
            }


            return true;
        }

        /// <summary>
        /// Navigates only when the counseling tools screen is active and the fitting model exists
        /// with a valid side. In every other case it does nothing.
        /// </summary>
        private void NavigateToFittingFromNonFittingScreen(Side side)
        {
            if (AppController.Instance.ActiveController is CounselingToolsController)
            {
                FittingModel fittingModel = AppController.Instance.SessionController.FittingController.Model;
                if (fittingModel != null && fittingModel.IsSideValid(side, false))
                {
                    AppController.Instance.NavigateToFitting(FittingViewType.Default);
                }
            }
        }
    }
}
