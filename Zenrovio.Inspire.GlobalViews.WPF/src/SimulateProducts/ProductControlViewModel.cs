using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts
{
  /// <summary>
  /// The view model for ProductControl.
  /// </summary>
  public class ProductControlViewModel : ViewModelBase
  {
    #region fields
    /// <summary>
    /// The data row.
    /// </summary>
    private DataRow _dr;

    /// <summary>
    /// The ProductInitialSelectionManager
    /// </summary>
    ProductInitialSelectionManager _initialSelectionManager = null;

    /// <summary>
    /// The ProductSelectionManager
    /// </summary>
    ProductSelectionManager _productSelectionManager = null;

    /// <summary>
    /// The PFSMASTERPRODUCTLINE ID from the row.
    /// </summary>
    private int _masterProductLineId;

    /// <summary>
    /// The PFSPRODUCTSELECTIONGROUPITEM ID from the row.
    /// </summary>
    private int _productSelectionGroupItem;

  /// <summary>
  /// The STYLEKEY for the style from the row.
  /// </summary>
  private string _styleKey;

    /// <summary>
    /// The parent view model
    /// </summary>
    private MasterViewModel _parentVM;

    /// <summary>
    /// A value indicating whether or not the ProductSelectionManager is able to filter the product family.
    /// </summary>
    private bool _showProductFamilyToolTip;

    /// <summary>
    /// Backing field for IsLoaded property
    /// </summary>
    private bool _isLoaded = false;

    /// <summary>
    /// Backing field for IsFavorite property
    /// </summary>
    private bool _isFavorite = false;
    #endregion
    #region  constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductControlViewModel"/> class.
    /// </summary>
    /// <param name="initialSelectionManager">The ProductInitialSelectionManager.</param>
    /// <param name="manager">The manager.</param>
    /// <param name="dr">The data row.</param>
    /// <param name="parent">The parent view model.</param>
    /// <param name="showProductFamilyToolTip">A value indicating whether or not the ProductSelectionManager is able to filter the product family.</param>
    public ProductControlViewModel(ProductInitialSelectionManager initialSelectionManager, ProductSelectionManager manager, DataRow dr, MasterViewModel parent, bool showProductFamilyToolTip)
      : base(null)
    {
      this._initialSelectionManager = initialSelectionManager;
      this._productSelectionManager = manager;
      // Placeholder shown until RetrieveProductInfo replaces it.
      this.ProductName = "Family/Tier/Battery";
      this._dr = dr; // store the DataRow for later use.
      this._parentVM = parent;
      this._showProductFamilyToolTip = showProductFamilyToolTip;
    }
    #endregion

    #region public Methods

    /// <summary>
    /// Loads the image and name async.
    /// </summary>
    public void LoadAsync()
    {
      // sometimes during stress test the ui crashes; test to see if that's from win8 loading asynchronously
      if (this._dr != null)
      {
        // use threadpool to retrieve the product image and name asynchronously.
        var worker = new Task(() => { this.RetrieveProductInfo(this._dr); });
        // RetrieveProductInfo runs on a thread-pool thread, so its property-changed events fire
        // off the UI thread, and nothing awaits or watches the task for exceptions.
        worker.Start();
      }
    }

    /// <summary>
    /// Retrieves the product information.
    /// </summary>
    /// <param name="dr">The dr.</param>
    private void RetrieveProductInfo(DataRow dr)
    {
      // These column names must exist in the row; a missing column or DBNull value throws inside
      // the background task.
      this._productSelectionGroupItem = Convert.ToInt32(dr["PFSPRODUCTSELECTIONGROUPITEM"], System.Globalization.CultureInfo.InvariantCulture);
      this._masterProductLineId = Convert.ToInt32(dr["MASTERPRODUCTLINEID"], System.Globalization.CultureInfo.InvariantCulture);
      this._styleKey = dr["STYLEKEY"].ToString();
      int styleId = (int)dr["STYLE"];

      // get name of master product line
      string masterProductLineName = Naming.GetMasterProductLineName(this._masterProductLineId, new Version(0, 0, 0, 0), styleId);
      
      // get style name
      string styleKey = this._styleKey.Replace(" ", "");
      // Spaces are stripped from the style key to build the resource name, so "RIC 312" looks up
      // "..._Style_RIC312".
      string styleName = AudiologyTranslator.GetString("Fitting_ProductSelection_ProductSelectionSide_Style_" + styleKey);   

      //set the VMs name
      this.ProductName = masterProductLineName + " " + styleName;

      // get the product image.
      this.Image = Pictures.CovertDataToImage((byte[])dr["IMAGE"]);

      // Writes the field directly rather than through IsFavorite, so loading does not save the
      // favorite back to the manager.
      this._isFavorite = _initialSelectionManager.IsFavorite(this._productSelectionGroupItem, this._styleKey);
      this.IsLoaded = true;
      // raise property changed
      this.RaisePropertyChanged(() => this.IsFavorite);
      this.RaisePropertyChanged(() => this.ProductName);
      this.RaisePropertyChanged(() => this.Image);
      this.RaisePropertyChanged(() => this.IsLoaded);
      // FunImagePath always returns null; raising it just makes bindings read it again.
      this.RaisePropertyChanged(() => this.FunImagePath);  // This is a workaround, it just checks to see if there's a string there or not. Null on the version of bindings used becomes a blank vs being invisble.

      // The tooltip shows the untranslated product line name and is set only when product family
      // filtering is available.
      if (this._showProductFamilyToolTip)
      {
        this.ToolTipText = Naming.GetUntranslatedMasterProductLineName(this._masterProductLineId);
        this.RaisePropertyChanged(() => this.ToolTipText);
      }
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets or sets the funImagePath.
    /// </summary>
    public string FunImagePath { 
      get 
        {
          // Always null.
          return null;
          } 
        }

    /// <summary>
    /// Text to be displayed in the product family tooltip.
    /// </summary>
    public string ToolTipText { get; protected set; }

    /// <summary>
    /// Gets or sets a value indicating whether all the information has been updated and this product control is ready to be shown.
    /// </summary>
    public bool IsLoaded
    {
      get
      {
        return this._isLoaded;
      }
      set 
      {
        // Notifies on every set, even if the value is the same.
        this._isLoaded = value;
        this.RaisePropertyChanged(() => this.IsLoaded);
      }
    }

    /// <summary>
    /// Gets or sets the product name which is bound to the product control widget.
    /// </summary>
    public string ProductName { get; protected set; }

    /// <summary>
    /// Gets or sets the image of the product that will be bound to the product control widget.
    /// </summary>
    public Image Image { get; protected set; }

    /// <summary>
    /// Gets or sets a value indicating whether or not this is a favorite item.
    /// </summary>
    public bool IsFavorite
    {
      get 
      {
        return this._isFavorite;
      }
      set 
      {
        // Every set is saved to the manager, so toggling before loading has finished uses a group
        // item of 0 and a null style key.
        this._isFavorite = value;
        this.RaisePropertyChanged(() => this.IsFavorite);

        if (this._isFavorite)
        {
          _initialSelectionManager.AddFavorite(this._productSelectionGroupItem, this._styleKey);
        }
        else
        {
          _initialSelectionManager.RemoveFavorite(this._productSelectionGroupItem, this._styleKey);
        }
      }
    }

    /// <summary>
    /// Gets the ProductWidth.
    /// </summary>
    public int ProductWidth
    {
      get
      {
        // Shared by all items in the grid.
        return ProductGridControlViewModel.ProductControlWidth;
      }
    }
    /// <summary>
    /// Gets ProductMargin.
    /// </summary>
    public Thickness ProductMargin
    {
      get
      {
        // Spacing goes on the right edge only.
        return new Thickness(0, 0, ProductGridControlViewModel.ProductControlMargin, 0);
      }
    }
    #endregion

    #region Method
    
    /// <summary>
    /// Navigates to detail view.
    /// </summary>
    public void NavigateToDetailView()
    {
      try
      {
        // Looks for whether the "can be seen in ear" visual expectation filter is active; that
        // flag is passed on as the CROS setting.
        var fil = this._parentVM.ProductInitialSelectionManager.FilterSections.FirstOrDefault(s => s.ID == (uint)FilterID.VisualExpectations);
        bool hasCosmeticsFilterSelection = false;
        if (fil != null)
        {
          var fi = fil.VisibleFilterItems.FirstOrDefault(cb => cb.ID == (uint)KnownFilterVisualExpectationOptions.CanBeSeenInEar);
          if (fi != null)
          {
            hasCosmeticsFilterSelection = fi.FilterActive;
          }
        }

        // The finally block restores the cursor even if selection or navigation throws.
        ApplicationCursorManager.SetCursor(CursorType.Waiting);
        int productGroupId = Convert.ToInt32(this._dr["PFSPRODUCTSELECTIONGROUP"], System.Globalization.CultureInfo.InvariantCulture);
        int productGroupItemId = Convert.ToInt32(this._dr["PFSPRODUCTSELECTIONGROUPITEM"], System.Globalization.CultureInfo.InvariantCulture);
        // The product has to be selected before navigating, because the selection view reads the
        // chosen group and style.
        SetSelectedProduct(productGroupId, this._styleKey, productGroupItemId, true, hasCosmeticsFilterSelection);

        // Hard Coded for back button
        AppController.Instance.NavigateToSelection(SelectionViewType.SimulateProductDetailsView);
      }
      finally
      {
        ApplicationCursorManager.RestoreFromCursor(CursorType.Waiting);
      }
    }

    /// <summary>
    /// This function selects the correct product group on the product selection manager (updating the tokens for both sides if needed).
    /// </summary>
    /// <param name="productGroupId">The <see cref="ProductGroup"/> id containing the product to select.</param>
    /// <param name="styleKey">The style key associated with the style to select (i.e. Micro 312)</param>
    /// <param name="productGroupItemId">The group item id containing the product to select.</param>
    /// <param name="isNavigating">The is navigating.</param>
    /// <param name="isCros">Flag to set cros device</param>
    public void SetSelectedProduct(int productGroupId, string styleKey, int productGroupItemId, bool isNavigating, bool isCros)
    {
      // BA-5094 Issues on the Add New Patient flow
      // The way we are doing this does match the intent of the IGroupItem selecting mechanisms. When some of those are refactored
      // we should probably go the same way and set the selected style then call select on the IGroupItem

      // Get the product group and setup to call ProductGroup.SelectProduct
      ProductGroup productGroup = this._productSelectionManager.ProductGroups.First(g => g.Id == productGroupId);
      // First throws if the group or item is missing, so the row's IDs must match the manager's
      // data.
      ProductItem productItem = (ProductItem)productGroup.ProductItemsWithoutHeaders.First(i => i.ID == productGroupItemId);
      productItem.IsCrosDevice = isCros;
      // The same item and group go to both ears.
      productGroup.SelectedProductItemLeft = productItem;
      productGroup.SelectedProductItemRight = productItem;
      this._productSelectionManager.SelectedProductGroupLeft = productGroup;
      this._productSelectionManager.SelectedProductGroupRight = productGroup;
                               
      // After we navigate we will call LoadProductInfo, bind IncludeChargerOption and IncludeWirelessOption and select the appropriate tokens
      this._productSelectionManager.GetSide(Side.Left).ChooseProductItem(productItem.ID);
      // Choosing the item picks a default style, so the style must be set afterwards or it would
      // be overwritten.
      this._productSelectionManager.GetSide(Side.Right).ChooseProductItem(productItem.ID);

      // Cast parameters as ProductSelectionSide so we can get at the extra functions and properties
      ProductSelectionSide rightSide = this._productSelectionManager.GetSide(Side.Right) as ProductSelectionSide;
      ProductSelectionSide leftSide = this._productSelectionManager.GetSide(Side.Left) as ProductSelectionSide;

      // set the correct style for this product
      SetSelectedStyleOnProductSelectionSide(styleKey, rightSide);
      // Each side gets the style separately; a side that is not a ProductSelectionSide gives null
      // here and then throws.
      SetSelectedStyleOnProductSelectionSide(styleKey, leftSide);
    }

    /// <summary>
    /// When SetSelectedProduct is called the _productGroup.ChooseSelectProduct selects the product and the first style for the
    /// product. This function selects the correct style, so our logic is not dependent on things happening in a certain order
    /// and to preserve current product ability to not have a style unless a user did specifically select one.
    /// </summary>
    /// <param name="styleKey">The style key associated with the style to select (i.e. Micro 312)</param>
    /// <param name="productSelectionSide">The SelectionSide where we to find and select the style key given.</param>
    private void SetSelectedStyleOnProductSelectionSide(string styleKey, ProductSelectionSide productSelectionSide)
    {
          // pull over style keys names that don't match up
      SelectionInput selectedStyle = productSelectionSide.Styles.FirstOrDefault(s => s.Key == styleKey);
        
      // if the style wasn't found using the passed in key, then try an alternate
      if (selectedStyle == null)
      {
        // If neither key matches, First throws; keys not listed in the switch fall back to an
        // empty string.
        string alternateStyleKey = GetAlternateStyleKey(styleKey);
        selectedStyle = productSelectionSide.Styles.First(s => s.Key == alternateStyleKey);
      }
      
      // Setting the selected style to the corresponding product
      productSelectionSide.SelectedStyle = selectedStyle;
    }

    /// <summary>
    /// Based on your passed in style key, this will return an alternative.
    /// </summary>
    /// <param name="styleKey">The style key to get an alternative style key for.</param>
    /// <returns>The alternative style key.</returns>
    private string GetAlternateStyleKey(string styleKey)
    {
      // Maps between spellings of the same style key that differ across data sources. Only these
      // two keys have a mapping.
      switch (styleKey)
      {
        case "RIC 312":
          return "micro RIC 312t";        
        case "microRIC 312":
          return "RIC 312";
        default:
          return string.Empty;
      }
    }
    #endregion

  }
}
