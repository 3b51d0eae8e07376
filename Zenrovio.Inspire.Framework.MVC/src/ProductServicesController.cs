/*
 * Holds the SelectionController given at construction and exposes it. View creation goes through
 * the application's view factory, which receives this controller and the requested view type.
 */
using Zenrovio.Hia.Fitting.ProductSelection;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class ProductServicesController : Controller<ProductServicesModel, IProductServicesView, ProductServicesViewType>, IProductServicesController
    {
        private SelectionController _selectionController;

        public ProductServicesController(SelectionController selectionController)
        {
            // Stored as given with no null check, so SelectionController returns exactly what was
            // passed.
            _selectionController = selectionController;
        }

        protected override IProductServicesView CreateView(ProductServicesViewType viewType)
        {
            //only one view for this controller, the LHS is navigation and the RHS content
            return AppController.Instance.ViewFactory.CreateProductServicesView(this, viewType);
        }


        public SelectionController SelectionController
        {
            get { return _selectionController; }
        }
    }
}
