/*
 * Hosts the product services WPF screen inside the main view and reports whether it was reached
 * from a fitting session. Show builds a new WPF view and view model each time and adds it to
 * InspireView. Hide disposes that view model and removes the content. The _isShowing flag makes a
 * repeated Show or Hide do nothing. FittingParticipation is derived from SourceView, which callers
 * set.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.ProductServices;

namespace Zenrovio.Inspire.Main
{
    public class ProductServicesView :
        AbstractView<ProductServicesModel, ProductServicesController, ProductServicesViewType>,
        IProductServicesView, IDirector
    {
        private readonly SelectionController _selectionController;
        private bool _isShowing = false;
        private ProductServices.ProductServicesView _productServicesView;
        /// <summary>
        /// Caches the last answer so it can be reused when counseling tools were themselves opened
        /// from this screen.
        /// </summary>
        private bool _mostRecentFittingParticipation;

        public ProductServicesView(ProductServicesController controller, ProductServicesViewType viewType)
            : base(controller, viewType)
        {
            _selectionController = controller.SelectionController;
        }

        public override bool IsViewType(object type)
        {
            if (type is ProductServicesViewType)
            {
                var viewType = (ProductServicesViewType)type;
                return viewType == ProductServicesViewType.ProductServices;
            }
            return false;
        }

        public void Show(IView oldView)
        {
            if (_isShowing)
                return;

            _productServicesView = new ProductServices.ProductServicesView();
            _productServicesView.DataContext = new ProductServicesViewModel(_selectionController);

            InspireView.AddContent(_productServicesView);
            _isShowing = true;
        }

        public void Hide(IView newView)
        {
            if (!_isShowing)
                return;

            if (_productServicesView != null)
            {
                var vm = _productServicesView.DataContext as ProductServicesViewModel;
                vm?.Dispose();
            }

            InspireView.RemoveContent(_productServicesView);
            _productServicesView = null;
            _isShowing = false;
        }

        /// <summary>
        /// If SourceView is a fitting view, the answer is true. If it is counseling tools opened
        /// from elsewhere, that view's own value is used and cached. If it is counseling tools
        /// opened from a product services view, the cached value is returned, which is false if
        /// nothing was cached yet.
        /// </summary>
        public bool FittingParticipation
        {
            get
            {
                if (SourceView == null)
                    return false;

                if (SourceView != null && SourceView is ICounselingToolsView)
                {
                    ICounselingToolsView counselingToolsView = (ICounselingToolsView)SourceView;
                    if (!(counselingToolsView.SourceView is IProductServicesView))
                    {
                        _mostRecentFittingParticipation = counselingToolsView.FittingParticipation;
                    }
                    return _mostRecentFittingParticipation;
                }
                //Capture whether or not a fitting session is being participated in
                _mostRecentFittingParticipation = (SourceView is IFittingView);
                return _mostRecentFittingParticipation;
            }
        }

        public IView SourceView { get; set; }

        /// <summary>
        /// While the screen is hidden, this returns a new view model that is not attached to any
        /// view.
        /// </summary>
        public ProductServicesViewModel GetViewModel()
        {
            if (_productServicesView != null)
            {
                return (ProductServicesViewModel)_productServicesView.DataContext;
            }
            return new ProductServicesViewModel(_selectionController);
        }
    }
}
