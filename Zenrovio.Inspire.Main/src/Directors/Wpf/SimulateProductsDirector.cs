using System;
using System.Windows;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    ///     WPF director for Simulate Products
    /// </summary>
    internal class SimulateProductsDirector : AbstractSelectionView, IDirector
    {
        /// <summary>
        ///     ViewModel dependancy
        /// </summary>
        private MasterViewModel _viewModel { get; set; }

        /// <summary>
        ///     Host panel
        /// </summary>
        private MasterView _hostPanel { get; set; }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="controller">SelectionController to be used</param>
        /// <param name="productServicesController">ProductServicesController to be used</param>
        public SimulateProductsDirector(SelectionController controller, ProductServicesController productServicesController)
            : base(controller, SelectionViewType.SelectHearingAid)
        {
        }

        #region AbstractSelectionView Methods

        /// <summary>
        ///     Overrides AbstractSelectionView Show method
        /// </summary>
        /// <param name="oldView">Currently active view</param>
        public override void Show(IView oldView)
        {
            base.Show(oldView);
            // The base Show runs first, then a new master view model and view are built and shown.
            Show();
        }

        /// <summary>
        ///     Overrides AbstractSelectionView Hide method
        /// </summary>
        /// <param name="newView">View shown after this is hidden</param>
        public override void Hide(IView newView)
        {
            base.Hide(newView);
            Hide();
        }

        /// <summary>
        ///     Show the Simulate Products panel
        /// </summary>
        public void Show()
        {
            ActivateViewModel();
            InspireView.AddContent(_hostPanel);
        }

        /// <summary>
        ///     Hide the Simulate Products panel
        /// </summary>
        public void Hide()
        {
            // The model is synchronized with the selection manager before the view is removed and
            // disposed, so the list selection is kept.
            Model.SynchronizeWithSelectionManager();

            InspireView.RemoveContent(_hostPanel);
            DeactivateViewModel();
        }


        /// <summary>
        ///     Create a view model and child panel
        /// </summary>
        private void ActivateViewModel()
        {
            // The master view model is built from the selection manager only, not from the whole
            // model as in the detail director.
            _viewModel = new MasterViewModel(Model.SelectionManager);
            _hostPanel = new MasterView();
            _hostPanel.DataContext = _viewModel;
        }

        /// <summary>
        ///     Destroy the view model and release the child panel
        /// </summary>
        private void DeactivateViewModel()
        {
            // Disposes the view model made in the last Show. Calling Hide without a Show first
            // throws on null.
            _viewModel.Dispose();
            _hostPanel.DataContext = null;
        }

        #endregion


        #region IService Methods

        /// <summary>
        ///     Cancel the current user interaction.
        /// </summary>
        public override void CancelCurrentInteraction()
        {
            // Raises UserCancelled only; the view and view model stay as they are.
            OnUserCancelled();            
        }

        /// <summary>
        ///     Determines if this director is a view type of the selection service.
        /// </summary>
        /// <param name="type">The view type.</param>
        /// <returns>True if the director is of the specified view type.</returns>
        public override bool IsViewType(object type)
        {
            // True only for a boxed SelectionViewType of SelectHearingAid, the same type given to
            // the base constructor.
            return type is SelectionViewType && (SelectionViewType)type == SelectionViewType.SelectHearingAid;
        }

        #endregion

        /// <summary>
        ///     Defines an event that is triggered when the user cancels the selection process.
        /// </summary>
        public event EventHandler UserCancelled;

        private void OnUserCancelled()
        {
            // Copies the handler first, so a concurrent unsubscribe cannot null it between the
            // check and the call.
            EventHandler handler = UserCancelled;
            if (handler != null) handler(this, new EventArgs());
        }
    }
}
