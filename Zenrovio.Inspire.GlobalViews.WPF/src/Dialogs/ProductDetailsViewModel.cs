/*
 * Shows recommended products one per page in the browsable dialog. After each page move the base
 * class calls Refresh, which rebinds the current product and its notes. Every layout pass of the
 * inner view refreshes its scroller.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Fitting.ProductSelection.Recommend;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using Zenrovio.Shared.Controls.WPF;

    public class ProductDetailsViewModel : BrowsableDialogViewModel
    {
        private IEnumerable<RecommendProduct> _allProducts;
        private ProductDetailsView _productDetailsView;
        private bool _showUseThisProductCheckbox;

        /// <summary>
        /// Walks the product sequence to the shared page index, so at least one product must be
        /// present whenever the view reads this.
        /// </summary>
        public RecommendProduct CurrentProduct
        {
            get
            {
                return this._allProducts.ElementAt(this._currentPageIndex);
            }
        }
        
        public string Notes
        {
            get
            {
                // A new preferences facade is created on each read, so the notes are looked up by
                // the current product's ID each time Refresh signals a change.
                var upf = new CounselingAccessUserPreferencesFacade();
                return upf.GetNotesFromProductID(this.CurrentProduct.ID); 
            }
        }

        public bool ShowUseThisProductCheckbox
        {
            get
            {
                return this._showUseThisProductCheckbox;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductDetailsViewModel"/> class.
        /// </summary>
        /// <param name="products">The recommend products.</param>
        public ProductDetailsViewModel(IEnumerable<RecommendProduct> products, object view, object innerView, IIsActive isActive, bool showUseThisProductCheckbox)
            : base(view, innerView, isActive)
        {
            this._allProducts = products;

            // The inner view must be a ProductDetailsView; any other object leaves this null, and
            // the subscription below throws.
            this._productDetailsView = innerView as ProductDetailsView;
            this._productDetailsView.LayoutUpdated += this._productDetailsView_LayoutUpdated;

            // Replaces the base defaults of 500 by 700 with a larger dialog.
            this._height = 575;
            this._width = 750; 

            this._numberOfPages = products.Count();

            this._showUseThisProductCheckbox = showUseThisProductCheckbox;

            this.CloseCommand = new DelegateCommand(this.ExecuteCloseCommand);
            this.BrowseToNextCommand = new DelegateCommand(this.ExecuteBrowseToNextCommand);
            this.BrowseToPreviousCommand = new DelegateCommand(this.ExecuteBrowseToPreviousCommand);
        }

        private void _productDetailsView_LayoutUpdated(object sender, EventArgs e)
        {
            // Makes the scroller re-read its extent and viewport, so scroll ranges follow content
            // that changes size when another product is shown.
            this._productDetailsView.Scroller.InvalidateScrollInfo();
        }

        protected override void Refresh()
        {
            this.RaisePropertyChanged(() => this.CurrentProduct);
            this.RaisePropertyChanged(() => this.Notes);
        }
    }
}
