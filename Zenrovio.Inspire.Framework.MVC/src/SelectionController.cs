/*
 * Manages hearing-aid selection for a select-products session and owns the fitting controller,
 * which it creates when first asked for it. Before selection state changes, it checks that no live
 * fitting or dialog is in the way. When state does change, it returns from a fitting view to the
 * HA details view and disposes the fitting controller, writing fittings back to the model first.
 * It also builds fitting conditions and falls back to a new simulated fitting, if the user agrees,
 * when a stored fitting fails to deserialize.
 */
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.ProductSelection.Options;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class SelectionController : SelectionControllerBase<SelectionModel, ISelectionView, SelectionViewType, IOfficeSystemHearingAid>
    {
        private FittingController _FittingController = null;

        #region Ctor and Init

        public SelectionController(SelectProductsSessionController parent)
            : base(parent)
        {
        }

        protected override ISelectionView CreateView(SelectionViewType viewType)
        {
            // The view receives the parent's product services controller, so creating a view also
            // creates that controller.
            return AppController.Instance.ViewFactory.CreateSelectionView(this, Parent.ProductServices, viewType);
        }

        #endregion

        #region State Change

        protected override bool StateChangeAllowed(Side changedSide)
        {
            // Reading FittingController creates one if it does not exist yet.
            if (FittingController.Model.IsThereALiveFitting)
                return false;

            // A dialog on top of the app blocks selection changes for either side.
            if (AppController.Instance.TopMostView is IDialogView)
            {
                return false;
            }

            return base.StateChangeAllowed(changedSide);
        }

        protected override void ClearAssociatedData(Side changedSide)
        {
            if (AppController.Instance.ActiveView is IFittingView)
            {
                // Leaves any fitting view before the fitting controller behind it is disposed.
                AppController.Instance.NavigateToSelection(SelectionViewType.HADetails);
            }

            DisposeFittingController();
        }

        #endregion

        #region FittingController Management

        internal FittingController FittingController
        {
            get
            {
                if (_FittingController == null)
                {
                    _FittingController = AppController.Instance.CreateFittingController(Parent);
                }
                return _FittingController;
            }
        }

        internal void DisposeFittingController()
        {
            if (_FittingController != null)
            {
                // Syncs fittings into the model before disposing, so fitting edits made in the
                // session are kept.
                SynchronizeFittings();
                _FittingController.Dispose();

                _FittingController = null;
            }
        }

        #endregion

        #region Synchonization

        internal void SynchronizeFittings()
        {
            IOfficeSystemFitting fittingRight = Model.GetAssociatedFitting(Side.Right);
            IOfficeSystemFitting fittingLeft = Model.GetAssociatedFitting(Side.Left);
            // The fitting controller may replace either fitting through the ref arguments, and the
            // results are written back per side.
            FittingController.SynchronizeOfficeSystemFittings(ref fittingRight, ref fittingLeft);
            Model.SetAssociatedFitting(Side.Right, fittingRight);
            Model.SetAssociatedFitting(Side.Left, fittingLeft);
        }

        #endregion

        #region Create Fitting Condition

        internal BinauralFittingCondition CreateFittingCondition()
        {
            try
            {
                // The false argument is the normal load; true is used only after the user agrees
                // to simulate a new fitting.
                return Model.CreateFittingCondition(false);
            }
            catch (UnableToDeserializeFittingException udfe)
            {
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Unable to load fitting from office system", udfe);

                if (CurrentView.PromptToSimulateNewFittingAfterFailedDeserialization() == true)
                    return Model.CreateFittingCondition(true);
                else
                    throw new CancelException();
            }
        }

        #endregion

        #region Either Fitting Fetchers

        /// <summary>
        /// Used for gathering generic info (e.g., date) for both sides, can't be trusted to retrieve unique side info.
        /// </summary>
        internal IOfficeSystemFitting EitherAssociatedFitting
        {
            get
            {
                // Right is preferred and left is the fallback; the result is null when neither
                // side has a fitting.
                return Model.GetAssociatedFitting(Side.Right) ?? Model.GetAssociatedFitting(Side.Left);
            }
        }

        #endregion
    }
}
