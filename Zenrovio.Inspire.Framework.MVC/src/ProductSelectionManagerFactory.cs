/*
 * Builds the product and repair selection managers used by the MVC layer. It can also rebuild
 * selection state for every hearing aid in an office-system order. The product manager's catalog
 * comes from the target-audience locale preferences, and its accessory flag comes from the RF
 * profile configuration.
 */
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.Framework.MVC
{
    internal static class ProductSelectionManagerFactory
    {
        private static readonly GeneralTabUserPreferencesFacade _GeneralUserPreferences = new GeneralTabUserPreferencesFacade();

		public static ProductSelectionManager CreateProductSelectionManager(SelectionTargetProvider selectionTargetProvider)
        {
            var catalogID = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(TranslationManager.TargetAudience);
	        var rfProfileEnabled = RFProfileConfig.Default.AccessoriesEnabled;
            // The catalog ID matches the current translation target audience, so a different
            // audience can yield a different catalog.
            return new ProductSelectionManager(catalogID, selectionTargetProvider.TargetManager,false, rfProfileEnabled);
        }

	    public static RepairSelectionManager CreateRepairSelectionManager()
	    {
		    return new RepairSelectionManager();
	    }

	    public static void DeserializeAllOrderItemProductSelectionManagers(IOfficeSystemOrder order)
	    {
		    // The target provider is disposed when deserialization ends, so the manager created
		    // from it is used only inside this block.
		    using (var targetProvider = new SelectionTargetProvider())
		    {
			    var selectionState = CreateProductSelectionManager(targetProvider);
			    foreach (var orderItem in order.OrderItems)
			    {
				    var hearingAid = orderItem as IOfficeSystemHearingAid;
				    // Only hearing aids whose stored selection is a ProductSelectionManagerState
				    // are restored. All of them are deserialized into the same single manager.
				    if (hearingAid != null && hearingAid.Selection is ProductSelectionManagerState)
				    {
					    selectionState.DeserializeInto((ProductSelectionManagerState)hearingAid.Selection);
				    }
			    }
		    }
	    }
	}
}
