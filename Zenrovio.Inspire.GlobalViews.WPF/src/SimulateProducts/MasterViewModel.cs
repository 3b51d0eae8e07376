using System;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts
{
  /// <summary>
  /// View Model for SimulateProducts
  /// </summary>
  public class MasterViewModel : IDisposable
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="productSelectionManager">The ProductSelectionManager object.</param>
    public MasterViewModel(ProductSelectionManager productSelectionManager)
    {
      // Need to get the catalogId for the TargetAudience
      this.ProductInitialSelectionManager = new ProductInitialSelectionManager(UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(TranslationManager.TargetAudience));
            
      // The catalog ID depends on the target-audience locale preferences read when this model is
      // built.
      this.ProductGridControlViewModel = new ProductGridControlViewModel(this.ProductInitialSelectionManager,
                                                                         productSelectionManager, this);

    }

    /// <summary>
    /// Gets or sets the ProductGridControlViewModel.
    /// </summary>
    /// <value>
    /// The ProductGridControlViewModel.
    /// </value>
    public ProductGridControlViewModel ProductGridControlViewModel { get; private set; }
    
    /// <summary>
    /// Gets or sets the ProductInitialSelectionManager of SimulateProducts
    /// </summary>
    public ProductInitialSelectionManager ProductInitialSelectionManager { get; private set; }

    /// <summary>
    /// Disposes of this ViewModel.
    /// </summary>
    public void Dispose()
    {
      // The grid model is disposed first, then the initial selection manager.
      if (this.ProductGridControlViewModel != null)
        this.ProductGridControlViewModel.Dispose();

      if (this.ProductInitialSelectionManager != null)
        this.ProductInitialSelectionManager.Dispose();
    }

    /// <summary>
    /// Gets a value indicating whether or not product filtering is supported by the UI Configuration.
    /// </summary>
    public bool SupportsProductFiltering
    {
      get
      {
        // Read every time it is accessed, so it follows the current UI configuration.
        return UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ProductFiltering);
      }
    }
  }
}
