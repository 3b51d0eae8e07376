using System;
using System.Windows;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    ///     WPF director for Simulate Product Details
    /// </summary>
    internal class SimulateProductDetailsDirector : AbstractSelectionView, IDirector
    {
        /// <summary>
        ///     ViewModel dependancy
        /// </summary>
        private DetailViewModel _viewModel { get; set; }

        /// <summary>
        ///     Host panel
        /// </summary>
        private DetailView _hostPanel { get; set; }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="controller">SelectionController to be used</param>
        /// <param name="productServicesController">ProductServicesController to be used</param>
        public SimulateProductDetailsDirector(SelectionController controller, ProductServicesController productServicesController)
            : base(controller, SelectionViewType.SelectHearingAid)
        {
            // Gives the navigation bar this model's selection manager when the director is
            // created, not when it is shown.
            InspireController.Instance.View.NavBarMediator.SetProductSelectionManager(this.Model.SelectionManager);
        }

        #region AbstractSelectionView Methods

        /// <summary>
        ///     Overrides AbstractSelectionView Show method
        /// </summary>
        /// <param name="oldView">Currently active view</param>
        public override void Show(IView oldView)
        {
            base.Show(oldView);
            // The base Show runs first, then a new view model and panel are built and added to the
            // main view.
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
            // The model is synchronized with the selection manager before the panel is removed, so
            // the choices made in the detail view are kept.
            Model.SynchronizeWithSelectionManager();

            InspireView.RemoveContent(_hostPanel);
            DeactivateViewModel();
        }


        /// <summary>
        ///     Create a view model and child panel
        /// </summary>
        private void ActivateViewModel()
        {
            // Every Show makes a new view model and view; the ones from the last Hide are never
            // reused.
            _viewModel = new DetailViewModel(Model);
            _hostPanel = new DetailView();
            _hostPanel.DataContext = _viewModel;
        }

        /// <summary>
        ///     Destroy the view model and release the child panel
        /// </summary>
        private void DeactivateViewModel()
        {
            // The view model is disposed before the data context is cleared, so bindings can still
            // reach it briefly. A Hide before any Show throws because _viewModel is null.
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
            // Cancelling only raises UserCancelled; the panel stays as it is.
            OnUserCancelled();            
        }

        /// <summary>
        ///     Determines if this director is a view type of the selection service.
        /// </summary>
        /// <param name="type">The view type.</param>
        /// <returns>True if the director is of the specified view type.</returns>
        public override bool IsViewType(object type)
        {
            // Accepts only a boxed SelectionViewType equal to SimulateHearingAid; any other type
            // gives false.
            return type is SelectionViewType && (SelectionViewType)type == SelectionViewType.SimulateHearingAid;
        }

        #endregion

        /// <summary>
        ///     Defines an event that is triggered when the user cancels the selection process.
        /// </summary>
        public event EventHandler UserCancelled;

        private void OnUserCancelled()
        {
            // Copies the handler first, so an unsubscribe on another thread between check and call
            // does not cause a null call.
            EventHandler handler = UserCancelled;
            if (handler != null) handler(this, new EventArgs());
        }
    }
}
