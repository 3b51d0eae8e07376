/*
 * Splits the visible products of a ProductInitialSelectionManager into pages sized to the grid and
 * exposes them for a paged view. The control's code-behind sets GridHeight and GridWidth and calls
 * OnGridSizeChanged, and rows times visible columns gives ProductsPerPage. At most
 * MaxNumberOfPagesAllowed pages are built at once, as a window starting at _firstPageIndex that
 * the Previous and Next commands shift. Pages holds one SimulateProductsPage per built page.
 * Checking one runs OnPageChecked, which records SelectedIndex and unchecks the rest. A change on
 * the selection manager rebuilds the products and returns to the first page.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Input;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Fitting.ProductSelection;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Shared.Controls.WPF;

    public class ProductGridControlViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Rows never exceed this, and RowCount never drops below 3 once a height is known.
        /// </summary>
        private static readonly int _maxRowsPerPage = 4;

        public static readonly int MaxNumberOfPagesAllowed = 5;
        public static readonly int ProductControlWidth = 175;
        public static readonly int ProductControlHeight = 160;
        public static readonly int ProductControlMargin = 25;
        public static readonly int ProductGridMarginValue = 30;

        private ProductSelectionManager _productSelectionManager;
        private MasterViewModel _parentVM;

        private bool _showProductFamilyToolTip;

        // Private variables for page indexing
        private int _firstPageIndex;
        /// <summary>
        /// Set as a side effect of reading RowCount or VisibleColumnCount when the value differs
        /// from the last read; OnGridSizeChanged consumes and clears it.
        /// </summary>
        private bool _numberOfVisibleProductsChanged;
        /// <summary>
        /// Last values returned by RowCount and VisibleColumnCount, compared on each read to detect
        /// a change of layout.
        /// </summary>
        private int _previousRowCount;
        private int _previousColCount;

        /// <summary>
        /// Absolute page numbers, not positions within the window.
        /// </summary>
        private int _selectedIndex;
        private int _previousIndex;
        private bool _pageChanged;

        private ObservableCollection<ObservableCollection<ProductControlViewModel>> _products;

        public ProductInitialSelectionManager InitialSelectionManager { get; private set; }

        public ProductGridControlViewModel(ProductInitialSelectionManager initialSelectionManager, ProductSelectionManager manager, MasterViewModel parent)
        {
            this.InitialSelectionManager = initialSelectionManager;
            this.InitialSelectionManager.PropertyChanged += this.InitialSelectionManager_PropertyChanged;
            this._productSelectionManager = manager;
            this._parentVM = parent;

            // A missing setting counts as false.
            this._showProductFamilyToolTip = SDKAppSettings.GetAppSettingBool("ShowProductFamilyToolTipForSimulate") ?? false;

            this.PreviousCommand = new DelegateCommand(this.ExecutePrevious);
            this.NextCommand = new DelegateCommand(this.ExecuteNext);

            // Before any size is reported, GridHeight and GridWidth are 0, so RowCount is 1,
            // VisibleColumnCount is 0 and ProductsPerPage is 1: one product per page.
            this.UpdateProducts();
        }

        private void InitialSelectionManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateProducts();

            // Reset to page 1
            if (this.Pages != null && this.Pages.Count > 1)
            {
                for (int i = 1; i < this.Pages.Count; i++)
                {
                    this.Pages[i].IsChecked = false;
                }

                // Checking the first page fires its callback into OnPageChecked, which unchecks
                // every other page.
                this.Pages.First().IsChecked = true;
            }
        }

        public void UpdateProducts(int pageNumber = 0)
        {
            // Store the new first page
            this._firstPageIndex = pageNumber;
            var itemsSource = new ObservableCollection<ObservableCollection<ProductControlViewModel>>();
            // With 50 products, 12 per page and a window starting at 0, this is min(5, 5 - 0) = 5
            // pages; a start past the last page gives zero or less, and no page is built.
            var avaliablePages = Math.Min(MaxNumberOfPagesAllowed, (int)Math.Ceiling((double)this.InitialSelectionManager.VisibleProducts.Count() / this.ProductsPerPage) - this._firstPageIndex);
            for (var pageIndex = 0; pageIndex < avaliablePages; ++pageIndex)
            {
                var page = new ObservableCollection<ProductControlViewModel>();
                foreach (var row in this.InitialSelectionManager.VisibleProducts
                                                      .Skip((this._firstPageIndex + pageIndex) * this.ProductsPerPage)
                                                      .Take(this.ProductsPerPage))
                {
                    var productPreview = new ProductControlViewModel(this.InitialSelectionManager,
                                                                     this._productSelectionManager,
                                                                     row,
                                                                     this._parentVM,
                                                                     this._showProductFamilyToolTip);
                    page.Add(productPreview);
                }

                itemsSource.Add(page);
            }

            // A new collection runs UpdateView through the setter, so the layout and page list are
            // refreshed before loading starts.
            this.Products = itemsSource;
            this.RaisePropertyChanged(() => this.Products);
            this.UpdatePages();

            foreach (var page in this.Products)
            {
                foreach (var product in page)
                {
                    // Not awaited here, so every product starts loading and this method returns
                    // without waiting.
                    product.LoadAsync();
                }
            }
        }

        private void UpdatePagesAsync()
        {
            var task = new System.Threading.Tasks.Task(() => { this.UpdatePages(); });
            task.Start();
        }

        public bool IsFavoritesChecked => this.InitialSelectionManager.IsFavoritesChecked();

        public int AllProductCount => this.InitialSelectionManager.VisibleProductCount;

        private void UpdatePages()
        {
            if (this.Products == null)
            {
                return;
            }

            // RowCount is below 2 only when no height is known, and that forces a single page.
            var numPages = this.RowCount < 2 ?
                1 :
                Math.Min(MaxNumberOfPagesAllowed, (int)Math.Ceiling((double)this.AllProductCount / this.ProductsPerPage) - this._firstPageIndex);

            // The checked page number carries over if it is still inside the new window; otherwise
            // the window's first page is checked.
            SimulateProductsPage currentPage = this.Pages == null ? null : this.Pages.FirstOrDefault(p => p.IsChecked);
            var selectedPageNumber = currentPage == null ? 0 : currentPage.PageNumber;

            this.Pages = new List<SimulateProductsPage>();
            // Enumerable.Range throws when numPages is negative, for instance when the window
            // start lies past the last page after the grid grew; UpdateView catches this.
            foreach (var i in Enumerable.Range(this._firstPageIndex, numPages))
            {
                // Page numbers are zero-based and absolute, while labels are one-based, so page 5
                // shows as "6".
                this.Pages.Add(new SimulateProductsPage(i, (i + 1).ToString(CultureInfo.InvariantCulture), this.OnPageChecked));
            }

            var selectedPage = this.Pages.FirstOrDefault(p => p.PageNumber == selectedPageNumber);
            if (selectedPage != null)
            {
                selectedPage.IsChecked = true;
            }
            else if (this.Pages.Count > 0)
            {
                this.Pages.First().IsChecked = true;
            }

            this.RaisePropertyChanged(() => this.Pages);
            this.RaisePropertyChanged(() => this.ShowPrevious);
            this.RaisePropertyChanged(() => this.ShowNext);
            this.RaisePropertyChanged(() => this.ShowResultsText);
            this.RaisePropertyChanged(() => this.IsFavoritesChecked);
        }

        private void OnPageChecked(int pageIndex)
        {
            this.SelectedIndex = pageIndex;
            // Pages act like radio buttons: SetUnchecked clears the others without calling back
            // here.
            foreach (var page in this.Pages.Where(a => a.PageNumber != pageIndex))
            {
                page.SetUnchecked();
            }

            this.RaisePropertyChanged(() => this.ShowResultsText);
        }

        public void IncrementPage(bool decrement = false)
        {
            // First throws when no page is checked, so a page list with a checked page must
            // already exist.
            int newPage, currentPage = this.Pages.First(p => p.IsChecked).PageNumber;
            newPage = currentPage;

            // The modulo gives the position within the window: page 7 in a window starting at 5 is
            // position 2, so it can step back to 6.
            if (decrement && (currentPage % MaxNumberOfPagesAllowed) > 0)
            {
                newPage--;
            }

            if (!decrement && (currentPage % MaxNumberOfPagesAllowed) < this.Pages.Count - 1)
            {
                newPage++;
            }

            if (newPage != currentPage)
            {
                this.Pages.First(p => p.PageNumber == newPage).IsChecked = true;
            }
        }

        public bool ShowPrevious
        {
            get
            {
                SimulateProductsPage firstPage = this.Pages == null ? null : this.Pages.FirstOrDefault();
                return firstPage != null && firstPage.PageNumber != 0;
            }
        }

        public bool ShowNext
        {
            get
            {
                SimulateProductsPage lastPage = this.Pages == null ? null : this.Pages.LastOrDefault();
                if (lastPage == null || this.Products == null)
                {
                    return false;
                }

                // With 100 products at 12 per page there are 9 pages, so a window of pages 0 to 4
                // still shows Next.
                var numPages = this.RowCount < 2 ?
                    1 :
                    (int)Math.Ceiling((double)this.AllProductCount / this.ProductsPerPage);
                return lastPage.PageNumber < numPages - 1;
            }
        }

        private void ExecutePrevious(object parameter)
        {
            // A window starting at 5 moves back to 0, and one starting at 7 moves to 2.
            this._firstPageIndex = Math.Max(0, this._firstPageIndex - MaxNumberOfPagesAllowed);
            this.UpdateProducts(this._firstPageIndex);
        }

        private void ExecuteNext(object parameter)
        {
            var maxPageIndex = (int)Math.Ceiling((double)this.AllProductCount / this.ProductsPerPage);
            // With 9 pages in total, a start of 0 moves to 5, while a start of 5 moves to min(8,
            // 10) = 8.
            this._firstPageIndex = Math.Min(maxPageIndex - 1, this._firstPageIndex + MaxNumberOfPagesAllowed);
            this.UpdateProducts(this._firstPageIndex);
        }

        public string ShowResultsText
        {
            get
            {
                if (this.Products == null || this.Products.Count == 0 || this.Pages == null || this.Pages.Count == 0)
                {
                    return string.Empty;
                }

                var currentPageIndex = this.Pages.First(p => p.IsChecked).PageNumber;
                // Products is indexed by position within the window, hence the modulo; a page
                // holding more than one product uses the range text.
                var fadedView = this.Products[currentPageIndex % ProductGridControlViewModel.MaxNumberOfPagesAllowed].Count > 1;
                var firstItemIndex = currentPageIndex * this.ProductsPerPage;
                // On the third page (index 2) with 12 per page and 30 products: firstItemIndex 24
                // and numItems min(12, 6) = 6 give "25", "30" and "30".
                var numItems = Math.Min(this.ProductsPerPage, this.AllProductCount - firstItemIndex);

                if (fadedView)
                {
                    return string.Format(
                        CultureInfo.CurrentCulture,
                        UITranslator.GetString((InspireStringKeys)1643116),
                        (firstItemIndex + 1).ToString(CultureInfo.CurrentCulture),
                        (firstItemIndex + numItems).ToString(CultureInfo.CurrentCulture),
                        this.AllProductCount.ToString(CultureInfo.CurrentCulture));
                }

                return string.Format(
                    CultureInfo.CurrentCulture,
                    UITranslator.GetString((InspireStringKeys)1643117),
                    (firstItemIndex + 1).ToString(CultureInfo.CurrentCulture),
                    this.AllProductCount.ToString(CultureInfo.CurrentCulture));
            }
        }

        public int GridHeight { get; set; }

        public int GridWidth { get; set; }

        /// <summary>
        /// Width left for one page after the grid margin, never below 1.
        /// </summary>
        public int PageWidth => Math.Max(1, this.GridWidth - ProductGridControlViewModel.ProductGridMarginValue);

        public void OnGridSizeChanged()
        {
            // This must run first, because reading RowCount and VisibleColumnCount is what sets
            // _numberOfVisibleProductsChanged.
            this.UpdateView();

            if (this._numberOfVisibleProductsChanged)
            {
                this.UpdateProducts(0);
                this._numberOfVisibleProductsChanged = false;
            }
        }

        private void UpdateView()
        {
            this.RaisePropertyChanged(() => this.RowCount);
            this.RaisePropertyChanged(() => this.ColumnCount);
            this.RaisePropertyChanged(() => this.CollectionWidth);
            this.RaisePropertyChanged(() => this.VisibleColumnCount);
            this.RaisePropertyChanged(() => this.PageWidth);
            try
            {
                this.UpdatePages();
            }
            catch
            {
                // Any failure while rebuilding the page list falls back to rebuilding the products
                // from page 0.
                this.UpdateProducts(0);
            }
        }

        public int RowCount
        {
            get
            {
                // Each row takes 185 pixels: a height of 800 gives 4 rows, while 600 gives 3 and
                // 300 is raised to 3.
                var rows = this.GridHeight <= 0 ?
                    1 :
                    Math.Max(Math.Min(this.GridHeight / (ProductControlHeight + ProductControlMargin)
                            , ProductGridControlViewModel._maxRowsPerPage)
                        , 3);

                if (this._previousRowCount != rows)
                {
                    this._numberOfVisibleProductsChanged = true;
                    this._previousRowCount = rows;
                }

                return rows;
            }
        }

        public int ColumnCount => this.Products == null ? 1 : (int)Math.Ceiling((double)this.Products.Count / this.RowCount);

        public int VisibleColumnCount
        {
            get
            {
                // Each column takes 200 pixels, so a width of 900 gives 4 columns and anything
                // under 200 gives 0.
                var cols = this.GridWidth / (ProductControlWidth + ProductControlMargin);
                if (this._previousColCount != cols)
                {
                    this._numberOfVisibleProductsChanged = true;
                    this._previousColCount = cols;
                }

                return cols;
            }
        }

        public double CollectionWidth => double.MaxValue;

        public Action UpdateGrid { get; set; }

        /// <summary>
        /// Floored at 1 so the page arithmetic never divides by zero when no column fits.
        /// </summary>
        public int ProductsPerPage => Math.Max(1, this.RowCount * this.VisibleColumnCount);

        public List<SimulateProductsPage> Pages { get; set; }

        public Thickness GridMargin => new Thickness(ProductGridControlViewModel.ProductGridMarginValue, 0, 0, 0);

        public int GridMarginValue => (int)this.GridMargin.Left;

        public int SelectedIndex
        {
            set
            {
                this._previousIndex = this._selectedIndex;
                this._selectedIndex = value;
                this.RaisePropertyChanged(() => this.PreviousIndex);
                this.RaisePropertyChanged(() => this.SelectedIndex);

                // Set and immediately cleared so bindings see one true-then-false pulse for each
                // page change.
                this.PageChanged = true;
                this.PageChanged = false;
            }
            get => this._selectedIndex;
        }

        public int PreviousIndex
        {
            set
            {
                this._previousIndex = value;
                this.RaisePropertyChanged(() => this.PreviousIndex);
            }
            get => this._previousIndex;
        }

        public bool PageChanged
        {
            set
            {
                this._pageChanged = value;
                this.RaisePropertyChanged(() => this.PageChanged);
            }
            get => this._pageChanged;
        }

        public ObservableCollection<ObservableCollection<ProductControlViewModel>> Products
        {
            get => this._products;

            set
            {
                // Reference comparison: only a new collection triggers the notification and
                // UpdateView.
                if (this._products != value)
                {
                    this._products = value;
                    this.RaisePropertyChanged(() => this.Products);

                    this.UpdateView();
                }
            }
        }

        public ICommand PreviousCommand { get; private set; }

        public ICommand NextCommand { get; private set; }

        public void Dispose()
        {
            // Detaches from the selection manager so its later changes no longer rebuild this view
            // model.
            this.InitialSelectionManager.PropertyChanged -= this.InitialSelectionManager_PropertyChanged;
        }
    }
}
