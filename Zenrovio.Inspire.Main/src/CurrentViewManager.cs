/*
 * A single shared object, created on first access to Instance, that reports which screen is
 * active. It queries AppController's active view and InspireController's top-most view on each
 * call. Nothing is cached, so every property reflects the views at the moment it is read.
 */
using System;

using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    public class CurrentViewManager
    {
        private static CurrentViewManager _Instance;

        private CurrentViewManager()
        {            
        }

        public static CurrentViewManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new CurrentViewManager();
                }
                return _Instance;
            }
        }


        /// <summary>
        /// Read from a static flag on FittingDirector instead of from the active view.
        /// </summary>
        public Boolean IsInDataLog
        {
            get { return Zenrovio.Inspire.Main.Directors.FittingDirector.IsInDataLogging; }
        }

        public Boolean IsInFitting
        {
            get { return AppController.Instance.ActiveView is IFittingView; }
        }
        public Boolean IsInFittingSummary
        {
            get { return AppController.Instance.ActiveView.IsViewType(FittingViewType.FittingSummary); }
        }

        public Boolean IsInSelection
        {
            get { return AppController.Instance.ActiveView is ISelectionViewBase; }
        }

        /// <summary>
        /// The HLSPrimary view type also counts as the expert assistant.
        /// </summary>
        public Boolean IsInExpertAssistant
        {
            get
            {
                return AppController.Instance.ActiveView.IsViewType(FittingViewType.ExpertAssistant) ||
                    AppController.Instance.ActiveView.IsViewType(FittingViewType.HLSPrimary);
            }
        }

        public Boolean IsInSoundView
        {
            get { return AppController.Instance.ActiveView.IsViewType(FittingViewType.Sound); }
        }

		public Boolean IsInHearingLossSimulator
		{
			get { return AppController.Instance.ActiveView.IsViewType(CounselingToolsViewType.HearingLossSimulator); }
		}

        /// <summary>
        /// Toasts are allowed in the hearing loss simulator and in selection screens. In a fitting
        /// screen they are allowed only when the top-most view has a FittingModel with no live
        /// fitting.
        /// </summary>
        public Boolean CanToastAlert
        {
            get
            {
                return IsInHearingLossSimulator || IsInSelection ||
                    (IsInFitting && BoundFittingState != null && !BoundFittingState.IsThereALiveFitting);
            }
        }

        public Boolean SuppressRecoveryDialog
        {
            get { return AppController.Instance.SuppressRecoveryDialog; }
        }

		/// <summary>
		/// Null when the top-most view's controller is not an InspireFittingController.
		/// </summary>
		public InspireFittingController BoundFittingController
        {
            get { return InspireController.Instance.TopMostView.GetController() as InspireFittingController; }
        }

        public FittingModel BoundFittingState
        {
            // Null when the top-most view's model is not a FittingModel, and CanToastAlert then
            // disallows toasts for the fitting screen.
            get { return InspireController.Instance.TopMostView.GetModel() as FittingModel; }
        }

    }
}
