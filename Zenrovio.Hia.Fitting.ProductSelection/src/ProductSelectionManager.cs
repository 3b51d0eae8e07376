/*
 * Builds the product selection choices for one catalog: it reads product groups and items from the
 * shared audiology data object and turns them into buttons, each with translated balloon feature
 * text from an embedded XML map. A large set of catalog, item and target-audience rules drops rows
 * and feature lines. An optional ALL group holds every item under negated IDs. The manager owns
 * one right and one left side object, serializes them to XML strings and restores them, and
 * refreshes them when the target manager raises target changes. Static members keep a lock-guarded
 * cache of instrument group IDs read on this machine, persisted in XML files, and decide which
 * instrument catalogs may be used with which catalogs.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Framework.Xml;
using Zenrovio.Hia.Audiology.Instrument;
using System.ComponentModel;
using Zenrovio.Translation;
using System.Linq.Expressions;

#endregion

namespace Zenrovio.Hia.Fitting.ProductSelection
{
  public class ProductSelectionManager : IDisposable, INotifyPropertyChanged
  {
    /// <summary>
    /// Set by the constructor and replaced by DeserializeInto when a state carries another catalog;
    /// every catalog-specific filter below reads it.
    /// </summary>
    internal Int32 m_catalogID;
    internal TargetManager m_targetManager;
    /// <summary>
    /// Fetched once per construction from the data object and cleared and disposed in Dispose.
    /// </summary>
    internal DataTable m_circuitFeatureToCircuitFeaturePackageMap;
    /// <summary>
    /// Always the shared static data object; Dispose only drops this instance's reference and
    /// leaves the shared one in place.
    /// </summary>
    internal IProductSelectionData m_dataObject;
    private ProductSelectionSideBase[] m_productSelectionSides; // Index 0 is right, 1 is left.
    /// <summary>
    /// When true, the standard load skips every row whose style group filter key is exactly
    /// "Custom".
    /// </summary>
    internal bool m_onlyShowStockItems;

    /// <summary>
    /// Standard groups appear in the order they are first seen in the reader, and the ALL group,
    /// when shown, is appended last.
    /// </summary>
    private ProductGroups m_productGroups;
    /// <summary>
    /// When not null, replaces the machine's read-products list in both the standard load and
    /// ShowCustomWirelessDevices, for every instance, until it is reset to null.
    /// </summary>
    private static int[] productsReadForUnitTests = null;
    /// <summary>
    /// Null means the app setting decides; true or false overrides the setting completely.
    /// </summary>
    private static bool? m_overrideShowingALLButton = null;

    // ----------------------------------------------------------------------
    // STATIC STUFF
    // ----------------------------------------------------------------------
    private static readonly object m_staticDataObject_Lock = new object();// for reading the file once
    /// <summary>
    /// One instance is shared by every manager; it is created by the static constructor and
    /// recreated under the lock if it is ever found null.
    /// </summary>
    internal static IProductSelectionData m_staticDataObject; // for caching the loaded DLLs, to make it faster


    /// <summary>
    /// Cutoff values used by IsTulumBTERAllowedInSimulate; several audiences in that switch share
    /// one field, so changing a field affects all audiences mapped to it.
    /// </summary>
    static readonly DateTime UKBTERDate = new DateTime(2020, 10, 1);
    static readonly DateTime NewZealandBTERDate = new DateTime(2020, 11, 2);
    static readonly DateTime ThailandBTERDate = new DateTime(2020, 11, 9);
    static readonly DateTime JapanBTERDate = new DateTime(2020, 12, 14);
    static readonly DateTime ChinaBTERDate = new DateTime(2020, 10, 1);
    static readonly DateTime PolandBTERDate = new DateTime(2021, 1, 21);
    static readonly DateTime ColombiaBTERDate = new DateTime(2020, 9, 1);
    static readonly DateTime HungaryBTERDate = new DateTime(2021, 3, 1);
    static readonly DateTime KoreaBTERDate = new DateTime(2021, 3, 1);
    static readonly DateTime MexicoBTERDate = new DateTime(2020, 9, 1);
    static readonly DateTime BrazilBTERDate = new DateTime(2021, 5, 21);
    static readonly DateTime IndiaBTERDate = new DateTime(2020, 11, 9);
    static readonly DateTime IndonesiaBTERDate = new DateTime(2020, 11, 22);

    /// <summary>
    /// Item IDs that IsItemTulumBTER treats as the forward-facing rechargeable items; an item must
    /// also have the matching style before it counts.
    /// </summary>
    static readonly int[] TulumProductItems = new int[] { 355, 421, 422, 423, 424, 425, 426, 427, 428, 429, 430 };


    /// <summary>
    /// Asks the factory for an object registered under the interface's simple name; the cast throws
    /// InvalidCastException if the factory returns another type, and the static field is only
    /// assigned while the lock is held.
    /// </summary>
    private static void LoadDataFactory()
    {
      var factory = new AudiologyDataFactory();
      lock (m_staticDataObject_Lock)
      {
        m_staticDataObject = (IProductSelectionData)factory.Create(typeof(IProductSelectionData).Name);
      }
    }

    /// <summary>
    /// Runs once before the first use of the type, so the shared data object normally exists before
    /// any constructor checks it.
    /// </summary>
    static ProductSelectionManager()
    {
      LoadDataFactory();
    }
    // ---------------------------------
    // END STATIC STUFF
    // ---------------------------------

    #region Constructors

    // BEGIN constructors

    public ProductSelectionManager(int catalogID, TargetManager targetManager,
      bool onlyShowStockItems)
    {
      CreateProductList(catalogID, targetManager, onlyShowStockItems);
    }

    public ProductSelectionManager(int catalogID, TargetManager targetManager,
 bool onlyShowStockItems, bool showWirelessFeatures)
    {
      // Must be set before CreateProductList, because the feature filtering that runs while the
      // items are loaded reads this flag; setting it afterwards leaves the loaded balloon text
      // unchanged.
      ShowWirelessAccessories = showWirelessFeatures;
      CreateProductList(catalogID, targetManager, onlyShowStockItems);
    }

    /// <summary>
    /// Marked obsolete with the error flag, so any call site fails to build; the showActualMatrices
    /// argument is ignored.
    /// </summary>
    [Obsolete("Parameter showActualMatrices no longer used. Use ProductSelectionManager(int catalogID, TargetManager targetManager,bool onlyShowStockItems) instead.", true)]
    public ProductSelectionManager(int catalogID, Boolean showActualMatrices, TargetManager targetManager,
      bool onlyShowStockItems)
    {
      CreateProductList(catalogID, targetManager, onlyShowStockItems);
    }

    [Obsolete("Parameter showActualMatrices no longer used. Use ProductSelectionManager(int catalogID, TargetManager targetManager,bool onlyShowStockItems, bool showWirelessFeatures) instead", true)]
    public ProductSelectionManager(int catalogID, Boolean showActualMatrices, TargetManager targetManager,
      bool onlyShowStockItems, bool showWirelessFeatures)
    {
      ShowWirelessAccessories = showWirelessFeatures;
      CreateProductList(catalogID, targetManager, onlyShowStockItems);
    }

    /// <summary>
    /// The construction sequence used by every constructor: store the arguments, attach the shared
    /// data object, build both sides, load the groups, then subscribe to target changes. The later
    /// steps depend on the earlier ones, because loading reads the catalog ID and the data object.
    /// </summary>
    private void CreateProductList(int catalogID, TargetManager targetManager, bool onlyShowStockItems)
    {
      this.m_catalogID = catalogID;
      this.m_targetManager = targetManager;
      this.m_onlyShowStockItems = onlyShowStockItems;

      // Allocate the collection of groups.
      this.m_productGroups = new ProductGroups();

      // The null check and the assignment share one lock, so two managers built on different
      // threads cannot both see null and build separate data objects.
      lock (m_staticDataObject_Lock)
      {
        if (m_staticDataObject == null)
        {
          LoadDataFactory();
        }
        this.m_dataObject = m_staticDataObject;
      }


      this.m_circuitFeatureToCircuitFeaturePackageMap = m_dataObject.GetCircuitFeatureToCircuitFeaturePackageMap();

      // A value of "true" in any letter case picks the legacy side type; any other value, or a
      // missing setting, picks the current type. Unlike the ALL button setting, no whitespace is
      // trimmed.
      string setting = SDKAppSettings.GetAppSettingFromAnywhere("UseOldProductSelection");

      if (setting != null && setting.ToLowerInvariant() == "true")
      {
        m_productSelectionSides = new LegacyProductSelectionSide[2];
        this.m_productSelectionSides[0] = new LegacyProductSelectionSide(this, Side.Right);
        this.m_productSelectionSides[1] = new LegacyProductSelectionSide(this, Side.Left);

      }
      else
      {
        m_productSelectionSides = new ProductSelectionSide[2];
        this.m_productSelectionSides[0] = new ProductSelectionSide(this, Side.Right);
        this.m_productSelectionSides[1] = new ProductSelectionSide(this, Side.Left);
      }
      // Runs after the sides exist, so the group selection events raised during loading find a
      // complete manager.
      LoadProductGroupsAndItems();

      // Both handlers are removed again in Dispose; if Dispose is never called, the target manager
      // keeps this instance reachable through these delegates.
      this.m_targetManager.LeftTargetChanged += new LeftTargetChangedHandler(m_targetManager_LeftTargetChanged);
      this.m_targetManager.RightTargetChanged += new RightTargetChangedHandler(m_targetManager_RightTargetChanged);


    }

    #endregion Constructors

    /// <summary>
    /// Writes only the requested side's property and leaves the other side's property untouched,
    /// while the catalog ID is always overwritten. A side with no selected instrument is stored as
    /// an empty string, which DeserializeOneSide reads back as "just clear".
    /// </summary>
    public void Serialize(Side side, ProductSelectionManagerState state)
    {
      state.CatalogID = m_catalogID;
      var selectionSide = GetSide(side);
      if (side == Side.Left)
      {
        state.LeftSideXMLSerialization = selectionSide.HasSelectedInstrument ? GetSerializationOfSideAsString(selectionSide) : "";
      }
      else
      {
        state.RightSideXMLSerialization = selectionSide.HasSelectedInstrument ? GetSerializationOfSideAsString(selectionSide) : "";
      }
    }

    /// <summary>
    /// Wraps the side's own XML in an element named after its runtime type's full name and returns
    /// the text; culture-invariant writing keeps the output the same on every machine locale.
    /// </summary>
    private static string GetSerializationOfSideAsString(IXmlTextSerializable side)
    {
      var sw = new StringWriter(CultureInfo.InvariantCulture);
      var xtw = new XmlTextWriter(sw);

      xtw.WriteStartElement(side.GetType().FullName);
      side.WriteXml(xtw);
      xtw.WriteEndElement();
      sw.Flush();

      return sw.ToString();
    }


    public int CatalogID { get { return m_catalogID; } }

    /// <summary>
    /// Deserializes the specified state into this ProductSelectionManager.
    /// </summary>
    /// <param name="state">The state to deserialize.</param>
    public void DeserializeInto(ProductSelectionManagerState state)
    {
      // Restores both sides from a state produced by Serialize. The right side is restored first,
      // then the left, each from its own string.
      if (state == null)
        throw new NullReferenceException("The state parameter cannot be null.");
      // The groups and items are rebuilt only when the stored catalog differs; the same catalog
      // keeps the current groups and only the side selections are replaced.
      if (m_catalogID != state.CatalogID)
      {
        this.m_catalogID = state.CatalogID;

        LoadProductGroupsAndItems();
      }

      DeserializeOneSide(GetSide(Side.Right), state.RightSideXMLSerialization);
      DeserializeOneSide(GetSide(Side.Left), state.LeftSideXMLSerialization);

    }

    /// <summary>
    /// The side is always cleared first, so an empty string leaves it with no selection rather than
    /// with its previous contents.
    /// </summary>
    private static void DeserializeOneSide(ProductSelectionSideBase side, string xmlSerialization)
    {
      side.ClearSelection(false);
      if (xmlSerialization != "")
      {
        var sr = new StringReader(xmlSerialization);
        var xtr = new XmlTextReader(sr);
        // With no resolver, external resources that the XML refers to are not fetched while
        // reading.
        xtr.XmlResolver = null;

        // Moves the reader onto the wrapping element written by GetSerializationOfSideAsString
        // before the side reads its own content.
        xtr.Read(); // read start element.
        ((IXmlTextSerializable)side).ReadXml(xtr);
      }

    }

    private void LoadProductGroupsAndItems()
    {
      // Clearing first means that reloading for a new catalog never mixes old groups with new
      // ones.
      m_productGroups.Clear();
      LoadProductButtons_Standard();

      if (DetermineIfWeShouldShowALLButton())
      {
        LoadProductButtons_All();
      }
    }

    /// <summary>
    /// The override wins whenever it has a value; otherwise the setting must read "true" after
    /// trimming, in any letter case.
    /// </summary>
    private bool DetermineIfWeShouldShowALLButton()
    {
      if (m_overrideShowingALLButton == null)
      {
        string setting = SDKAppSettings.GetAppSettingFromAnywhere("ShowAllButtonInProductSelection");
        return setting != null && setting.ToLowerInvariant().Trim() == "true";
      }
      else
      {
        return (bool)m_overrideShowingALLButton;
      }
    }

    private void LoadProductButtons_Standard()
    {
      // load data from database
      //
      int[] listOfProductsRead = GetListOfAudInstGroupIDsReadByThisMachine(false);

      if (productsReadForUnitTests != null)
        listOfProductsRead = productsReadForUnitTests;

      // The reader is closed in the finally block even if a conversion or translation throws
      // partway through.
      IDataReader reader = this.m_dataObject.GetProductGroupsAndItems(this.m_catalogID, listOfProductsRead);
      try
      {
        while (reader.Read())
        {
          string styleGroupFilterKey = reader["STYLEGROUPFILTERKEY"].ToString();
          // A custom row is skipped only when stock items are requested; otherwise every row
          // passes this check.
          if (!m_onlyShowStockItems || styleGroupFilterKey != "Custom")
          {
            // Create groups for needed group styles.
            int groupID = Convert.ToInt32(reader["PFSPRODUCTSELECTIONGROUPID"], CultureInfo.InvariantCulture);
            int itemID = Convert.ToInt32(reader["PFSPRODUCTSELECTIONGROUPITEMID"], CultureInfo.InvariantCulture);

            // Only the group and item IDs are passed, so style defaults to 0 and the style key to
            // null; the style-based rules in SkipThisRowIfSpecialCase cannot match here, and only
            // the group and item rules and the audience rule for group 33 apply.
            if (SkipThisRowIfSpecialCase(groupID, itemID))
              continue;

            // Rows for one group can arrive in any order; the first row seen for a group ID
            // supplies its font, icon and filter key, and later rows only add items.
            ProductGroup group = this.m_productGroups.FirstOrDefault(g => g.Id == groupID);
            if (group == null)
            {
              group = this.CreateProductGroupFromReader(reader, groupID, styleGroupFilterKey);
              this.m_productGroups.Add(group);
            }
            // Standard items keep their positive IDs and may be placed under a header taken from
            // the row.
            AddItemToGroupButton(group.ProductItems, itemID, reader, false);

          }
        }

        // With no groups the method returns before selecting, so the selected-group properties
        // keep whatever they held before the reload. Otherwise both sides start on the first
        // group, and each setter raises its events only if that group differs from the current
        // one; the ALL group is added after this point, so it is never the default.
        if (this.m_productGroups.Count == 0)
          return;

        // default select the first product group
        this.SelectedProductGroupLeft = this.m_productGroups[0];
        this.SelectedProductGroupRight = this.m_productGroups[0];
      }
      finally
      {
        reader.Close();
      }

    }

    /// <summary>
    /// Returns true for rows that must not become buttons. Group 82 and item 264 are dropped for
    /// every caller. For the ALL button nothing else is dropped. For standard rows, items 138 to
    /// 142 are dropped for the "pt" locale with either of two audiences when the style key is "RIC
    /// 312", or when style 35 comes with package 341. Items 65 to 69 of group 33 are dropped for
    /// two audiences, and Tulum items are dropped until the audience's cutoff is reached.
    /// </summary>
    public static bool SkipThisRowIfSpecialCase(int groupID, int itemID, int styleID = 0, bool isForAllButton = false, string styleKey = null, int circuitFeaturePackageID = 0)
    {
      if (groupID == 82)
        return true;

      if (itemID == 264)
        return true;

      // Returning here means the locale, audience and cutoff rules below never hide items from the
      // ALL group.
      if (isForAllButton)
        return false;

      if (itemID == 138 || itemID == 139 || itemID == 140
        || itemID == 141 || itemID == 142)
      {
        // Because && binds tighter than ||, either the style key test or the style and package
        // pair is enough; for example, styleKey null with styleID 35 and package 341 still
        // matches.
        if (styleKey != null && styleKey == "RIC 312"
          || ((styleID == 35 && circuitFeaturePackageID == 341)))
        {
          if (TranslationManager.Locale == "pt")
          {
            if (TranslationManager.TargetAudience == "TaldaVan"
              || TranslationManager.TargetAudience == "SyleDor")
            {
              return true;
            }
          }
        }
      }
      if (groupID == 33)
      {
        if (itemID == 65 || itemID == 66 || itemID == 67 || itemID == 68 || itemID == 69)
        {
          if (TranslationManager.TargetAudience == "Zenrovio Mexico" || TranslationManager.TargetAudience == "Zenrovio UK")
          {
            return true;
          }
        }
      }
      // The cutoff test runs only for items that IsItemTulumBTER accepts, so ordinary items never
      // depend on the current date.
      if (IsItemTulumBTER(itemID, styleID, styleKey) && !IsTulumBTERAllowedInSimulate())
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Audiences named in the switch are allowed only once the current date is on or after their
    /// cutoff; any audience not listed falls to the default case and is always allowed. Because the
    /// comparison uses the full current time against a midnight value, an audience becomes allowed
    /// from the first moment of its cutoff day.
    /// </summary>
    private static bool IsTulumBTERAllowedInSimulate()
    {
      var date = GetCurrentDate();

      switch (TranslationManager.TargetAudience)
      {
        case "Zenrovio UK":
        case "Brarilio UK":
        case "TaldaVan UK":
          if (date >= UKBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio New Zealand":
          if (date >= NewZealandBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio Thailand":
        case "TaldaVan Taiwan":
          if (date >= ThailandBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio Japan":
          if (date >= JapanBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio China":
        case "SyleDor China":
        case "Brarilio China":
          if (date >= ChinaBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio Poland":
        case "Brarilio Poland":
        case "TaldaVan Poland":
          if (date >= PolandBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio Colombia":
          if (date >= ColombiaBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio Hungary":
          if (date >= HungaryBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio Korea":
        case "Zenrovio Korea BraviRio":
        case "Zenrovio Korea Quavilor":
        case "SyleDor Korea":
          if (date >= KoreaBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio Mexico":
          if (date >= MexicoBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio Brazil":
        case "Zenrovio International Portuguese":
        case "Brarilio International Portuguese":
        case "TaldaVan International Portuguese":
        case "SyleDor International Portuguese":
        case "LanraVel Brazil":
          if (date >= BrazilBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio India":
        case "Brarilio India":
        case "TaldaVan India":
          if (date >= IndiaBTERDate)
          {
            return true;
          }
          break;

        case "Zenrovio Indonesia":
        case "TaldaVan Indonesia":
          if (date >= IndonesiaBTERDate)
          {
            return true;
          }
          break;

        // An unknown or empty audience is treated as allowed, so it never hides items on date
        // grounds.
        default:
          return true;
      }

      // Reached only by a listed audience whose cutoff has not yet been reached.
      return false;
    }

    /// <summary>
    /// A non-null CurrentDateForUnitTest replaces the clock, which lets tests move before or after
    /// each cutoff.
    /// </summary>
    private static DateTime GetCurrentDate()
    {
      if (CurrentDateForUnitTest.HasValue)
      {
        return CurrentDateForUnitTest.Value;
      }
      else
      {
        return DateTime.Now;
      }
    }

    private static bool IsItemTulumBTER(int itemID, int styleID, string styleKey)
    {
      // With no style key the style ID decides (14); with a key, only an exact, case-sensitive
      // "BTE R" counts. Example: item 355 with styleKey null and styleID 14 is a match, while item
      // 355 with styleKey "BTE R " is not.
      bool isBTE_R = styleKey == null ? styleID == 14 : styleKey.Equals("BTE R");
      bool isForwardFacingRechargeable = TulumProductItems.Contains(itemID);

      return isForwardFacingRechargeable && isBTE_R;
    }

    /// <summary>
    /// Builds one group from the first row seen for its ID; the caption comes from the translator
    /// under a key built from the group ID, so group 5 uses "PC_PFSPRODUCTSELECTIONGROUP_5".
    /// </summary>
    private ProductGroup CreateProductGroupFromReader(IDataReader reader, int groupID, string styleGroupFilterKey)
    {
      ProductGroup group = new ProductGroup();
      group.Id = groupID;
      group.Text = PCTranslator.GetString("PC_PFSPRODUCTSELECTIONGROUP_" + groupID);
      group.FontName = reader["FONTNAME"].ToString();
      // The size is parsed with invariant culture as a double, then narrowed to float.
      group.FontSize = (float)Convert.ToDouble(reader["FONTSIZE"], CultureInfo.InvariantCulture);
      // A selection made on the group itself raises the same left or right events as the
      // selected-group setters do.
      group.SelectionChanged = OnProductGroupChanged;
      // These audiences, and groups 1, 2, 10 and 11 for the listed LanraVel audiences, get groups
      // with no icon.
      if ((TranslationManager.TargetAudience == "Dorridor")
        || (TranslationManager.TargetAudience == "LanraVel General" && (groupID == 1 || groupID == 2 || groupID == 10 || groupID == 11))
        || (TranslationManager.TargetAudience == "LanraVel General UK" && (groupID == 1 || groupID == 2 || groupID == 10 || groupID == 11))
        || (TranslationManager.TargetAudience == "Zenrovio UK NHS"))
      {
        group.IconKey = null;
      }
      else
      {
        group.IconKey = reader["ICONKEY"].ToString();
      }
      group.StyleGroupFilterKey = styleGroupFilterKey;
      return group;
    }

    #region All Buttons

    /// <summary>
    /// Adds the synthetic ALL group, which is always stored with the "Custom" filter key and then
    /// filled from a query that takes no read-products list. Every item is added flat, with its ID
    /// negated.
    /// </summary>
    private void LoadProductButtons_All()
    {
      ProductGroup group = new ProductGroup();
      // The ID -1 keeps this group apart from the groups read from the data object, which are
      // looked up by their own IDs.
      group.Id = -1;
      // The caption is the literal text, with no translation lookup.
      group.Text = "ALL";
      group.FontName = "";
      group.FontSize = 24;
      group.IconKey = null;
      group.StyleGroupFilterKey = "Custom";
      group.SelectionChanged = OnProductGroupChanged;

      m_productGroups.Add(group);

      IDataReader reader = this.m_dataObject.GetProductGroupsAndItems_ShowAll(this.m_catalogID);
      try
      {
        while (reader.Read())
        {
          Int32 groupID = Convert.ToInt32(reader["PFSPRODUCTSELECTIONGROUPID"], CultureInfo.InvariantCulture);
          Int32 itemID = Convert.ToInt32(reader["PFSPRODUCTSELECTIONGROUPITEMID"], CultureInfo.InvariantCulture);

          // Only the group 82 and item 264 rules can drop a row here, because isForAllButton
          // returns early in SkipThisRowIfSpecialCase.
          if (SkipThisRowIfSpecialCase(groupID, itemID, 0, true))
            continue;

          AddItemToGroupButton(group.ProductItems, itemID, reader, true);
        }
      }
      finally
      {
        reader.Close();
      }
    }

    #endregion // All Buttons

    /// <summary>
    /// Turns one row into either a plain item in the group or an item under a header, with its
    /// caption and balloon features translated. For the ALL button the ID is negated and any header
    /// column is ignored; for example, item 42 becomes ID -42, while its caption key stays
    /// "PC_PFSPRODUCTSELECTIONGROUPITEM_42".
    /// </summary>
    private void AddItemToGroupButton(ProductItems productItems, int itemID,
      IDataReader reader, bool useNegativeItemID)
    {
      string headerKey = null;
      int itemFactor = 1;
      if (useNegativeItemID)
        itemFactor = -1;
      else
      {
        // the header key only applies to non-ALL buttons.
        var headerKeyValue = reader["HeaderStringKey"];
        // A database null means no header; an empty string also ends up with no header, because of
        // the IsNullOrEmpty check below.
        if (!(headerKeyValue is DBNull))
        {
          headerKey = headerKeyValue.ToString();
        }
      }

      string productKey = "PC_PFSPRODUCTSELECTIONGROUPITEM_" + itemID.ToString(CultureInfo.InvariantCulture);
      String itemString = PCTranslator.GetString(productKey);

      // Features are looked up with the positive item ID, so an item shows the same balloon lines
      // in its standard group and in the ALL group.
      List<string> features = LookupFeatureStringsForGroupItem(itemID, productKey);

      if (String.IsNullOrEmpty(headerKey))
      {
        var instrument = new ProductItem((Int32)(itemID * itemFactor), itemString, features.ToArray(), productItems.OnProductSelected);
        productItems.Add(instrument);
      }
      else
      {
        // Items that share a header key are gathered under a single header instead of being listed
        // separately.
        AddHeadersAndSubItems(productItems, (int)(itemID * itemFactor), headerKey, itemString, features.ToArray());
      }
    }

    /// <summary>
    /// The balloon text map is loaded on first use and then kept for the lifetime of this instance.
    /// </summary>
    private XDocument _doc;

    /// <summary>
    /// Finds every map element whose Id attribute equals the item ID and walks all of their
    /// descendants in document order. Each descendant's ResourceKey is filtered, remapped, then
    /// translated, and only non-empty translations are kept.
    /// </summary>
    private List<string> LookupFeatureStringsForGroupItem(int itemID, string productKey)
    {
      if (_doc == null)
      {
        Assembly assembly = GetType().Assembly;
        // The map is an embedded resource of this assembly, so it is found by its manifest name
        // rather than by a file path.
        using (var stream = assembly.GetManifestResourceStream("Zenrovio.Hia.Fitting.ProductSelection.ProductBalloonTextMap.xml"))
          _doc = XDocument.Load(stream);

      }
      var query = from e in _doc.Root.Elements()
                  where e.Attribute("Id").Value == itemID.ToString(CultureInfo.InvariantCulture)
                  select e;

      var results = new List<string>();

      int index = 0;
      // The index counts every descendant, including filtered ones, so a feature keeps the same
      // 1-based position whether or not earlier lines are hidden.
      foreach (var result in query.Descendants())
      {
        index++;
        string resourceKey = (string)result.Attribute("ResourceKey");

        // Filtering uses the original key, so rules written against a key still apply to features
        // that are remapped afterwards.
        if (ShouldFilterProductFeature(resourceKey, itemID, index))
        {
          continue;
        }

        resourceKey = RemapFeatureStringIfNeeded(resourceKey, itemID);
        string featureText = PCTranslator.GetString(resourceKey);
        // The first empty translation ends the whole list, so any later features of the item are
        // dropped as well, not only that one.
        if (string.IsNullOrEmpty(featureText))
        {
          break;
        }
        results.Add(featureText);
      }
      return results;
    }

    /// <summary>
    /// Returns the key unchanged except in catalog 712, where items 239, 240 and 241 swap one CIC
    /// key for its CIC-and-IIC variant.
    /// </summary>
    private string RemapFeatureStringIfNeeded(string key, int itemID)
    {
      if (m_catalogID == 712)
      {
        if (itemID == 239 || itemID == 240 || itemID == 241)
        {
          if (key == "BalloonText_AcuityImmersionOptionCIC")
          {
            return "BalloonText_AcuityImmersionOptionCICAndIIC";
          }
        }
      }

      return key;
    }

    /// <summary>
    /// Returns true when a balloon line must be hidden for this catalog and item. Each rule can
    /// only return true, so they can be reordered without changing the result; a key passes only
    /// when no rule matches. All key comparisons are ordinal and case-sensitive.
    /// </summary>
    private bool ShouldFilterProductFeature(string featureText, int itemID, int featureNumber)
    {
      // With wireless accessories turned off, every accessory description is hidden for every
      // catalog and item.
      if (!this.m_showWirelessAccessories)
      {
        if (FeatureIsAWirelessAccessoriesDescription(featureText))
        {
          return true;
        }
      }

      if (m_catalogID == 102)
      {
        if (featureText.Equals("BalloonText_WF_Indented_HeartRateReceiver", StringComparison.Ordinal))
          return true;
      }

      if (featureText.Equals("BalloonText_SpectraliQ", StringComparison.Ordinal))
      {
        // The target audience must match one of the two audience strings exactly, in the same
        // letter case.
        if (TranslationManager.TargetAudience.Equals("Zenrovio Canada General", StringComparison.Ordinal) ||
            TranslationManager.TargetAudience.Equals("Zenrovio Canada French", StringComparison.Ordinal))
        {
          if (IsCanadaSpectralIqFilteredDevice(itemID)) // do not show Spectral iQ in products that do not support it.
          {
            return true;
          }
        }
      }

      if (m_catalogID == 10)
      {
        if (itemID == 142)
        {
          if (featureText.Equals("BalloonText_WF_Indented_WirelessConnectivityAllMedia", StringComparison.Ordinal) ||
              featureText.Equals("BalloonText_WF_Indented_WirelessConnectivityAllMedia2", StringComparison.Ordinal) ||
              featureText.Equals("BalloonText_WF_Indented_IntelligentMediaMobility", StringComparison.Ordinal) ||
              featureText.Equals("BalloonText_WF_Indented_StreamBoost", StringComparison.Ordinal) ||
              featureText.Equals("BalloonText_WF_Indented_WirelessConnectivitySurfLinkMobileOnly", StringComparison.Ordinal) ||
              featureText.Equals("BalloonText_WF_Indented_WirelessConnectivitySurfLinkRemoteMicOnly", StringComparison.Ordinal))
          {
            return true;
          }
        }
      }

      // For these four catalogs, accessory descriptions and the StreamBoost line are hidden on
      // every item except those that ItemIsNonTatra2_4Product lists.
      bool isTatra2_4 = (m_catalogID == 703 ||
                            m_catalogID == 3 || m_catalogID == 701 || m_catalogID == 707);

      if (isTatra2_4)
      {
        if (FeatureIsAWirelessAccessoriesDescription(featureText)
           || featureText.Equals("BalloonText_WF_Indented_StreamBoost", StringComparison.Ordinal))
        {
          if (!ItemIsNonTatra2_4Product(itemID))
            return true;
        }
      }

      // In catalog 712, items 171, 140 and 243 lose their wireless lines, and item 140 also loses
      // two tinnitus lines.
      if (m_catalogID == 712)
      {
        if (itemID == 171 || itemID == 140 || itemID == 243)
        {
          if (FeatureIsAWirelessAccessoriesDescription(featureText)
                       || featureText.Equals("BalloonText_WirelessFeatures", StringComparison.Ordinal)
                       || featureText.Equals("BalloonText_WF_Indented_SynchronizedUserAdjustments", StringComparison.Ordinal)
                       || featureText.Equals("BalloonText_WF_Indented_StreamBoost", StringComparison.Ordinal))
          {
            return true;
          }
        }

        if (itemID == 140)
        {
          if (featureText.Equals("BalloonText_MultiflexTinnitusTechnology", StringComparison.Ordinal) ||
              featureText.Equals("BalloonText_T2OnDemand", System.StringComparison.Ordinal))
            return true;
        }
      }

      if (m_catalogID == 689)
      {
        if (itemID == 171)
        {
          if (featureText.Equals("BalloonText_WF_Indented_Wind", StringComparison.Ordinal)
            || featureText.Equals("BalloonText_WF_Indented_Machine", StringComparison.Ordinal)
            || featureText.Equals("BalloonText_WF_Indented_StreamBoost", StringComparison.Ordinal))
          {
            return true;
          }
        }

        if (itemID == 210)
        {
          if (featureText.Equals("BalloonText_AutoExperienceManager", StringComparison.Ordinal))
            return true;
        }
      }

      // Every catalog other than 712 hides the virtual assistant line for items 321 to 324.
      if (m_catalogID != 712)
      {
        if (itemID == 321 || itemID == 322 || itemID == 323 || itemID == 324)
        {
          if (featureText.Equals("BalloonText_WF_Indented_ThriveVirtualAssistant", StringComparison.Ordinal))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Lists the item IDs for which Spectral iQ is hidden under the two audiences checked in
    /// ShouldFilterProductFeature.
    /// </summary>
    private bool IsCanadaSpectralIqFilteredDevice(int itemID)
    {
      switch (itemID)
      {
        case 88:
        case 89:
        case 93:
        case 94:
        case 102:
        case 103:
        case 132:
        case 133:
        case 136:
        case 137:
          {
            return true;
          }
        default:
          {
            return false;
          }
      }
    }

    /// <summary>
    /// True only for the listed wireless accessory resource keys, matched exactly; a null or
    /// unknown key falls through to false.
    /// </summary>
    public static bool FeatureIsAWirelessAccessoriesDescription(string featureName)
    {
      switch (featureName)
      {
        case "BalloonText_WF_Indented_WirelessConnectivityAllMedia":
        case "BalloonText_WF_Indented_WirelessConnectivityAllMedia2":
        case "BalloonText_WF_Indented_WirelessConnectivityAllMedia2_Torlavia":
        case "BalloonText_WF_Indented_WirelessConnectivityAllMedia3":
        case "BalloonText_WF_Indented_IntelligentMediaMobility":
        case "BalloonText_WF_Indented_WirelessConnectivitySurfLinkMobileOnly":
        case "BalloonText_WF_Indented_WirelessConnectivitySurfLinkRemoteMicOnly":
          {
            return true;
          }
      }
      return false;
    }

    /// <summary>
    /// Decides by position instead of by key, with 1-based feature numbers, for example item 53
    /// with feature 10 returns true. Bounds are inclusive: items 53 and 54 match positions 9 to 11,
    /// items 55 and 73 match 8 to 10, and items 138 and 139 match 11, 12, 14 and 15 but not 13. Any
    /// other item returns false.
    /// </summary>
    public static bool FeatureIsAWirelessAccessoriesDescription(int itemID, int featureNumber)
    {
      switch (itemID)
      {
        case 53:
        case 54:
        case 71:
        case 72:
        case 96:
        case 97:
        case 148:
        case 149:
          if (featureNumber >= 9 && featureNumber <= 11)
            return true;
          break;

        case 55:
        case 73:
        case 74:
        case 75:
        case 88:
        case 89:
        case 98:
        case 132:
        case 133:
        case 150:
          if (featureNumber >= 8 && featureNumber <= 10)
            return true;
          break;

        case 138:
        case 139:
          if (featureNumber == 11 || featureNumber == 12 || featureNumber == 14 || featureNumber == 15)
            return true;
          break;

        case 140:
        case 141:
          if (featureNumber == 10 || featureNumber == 11 || featureNumber == 13 || featureNumber == 14)
            return true;
          break;

        case 142:
          if (featureNumber == 9 || featureNumber == 10 || featureNumber == 12 || featureNumber == 13)
            return true;
          break;

        default:
          break;
      }
      return false;
    }

    /// <summary>
    /// Items in this list keep their accessory and StreamBoost lines in the four catalogs grouped
    /// by isTatra2_4.
    /// </summary>
    private bool ItemIsNonTatra2_4Product(int itemID)
    {
      switch (itemID)
      {
        case 186:
        case 187:
        case 188:
        case 189:
        case 190:
        case 229:
        case 230:
        case 231:
        case 232:
        case 233:
          return true;

        default:
          break;
      }
      return false;
    }

    /// <summary>
    /// Places an item under the header that has the given key, creating that header on first use. A
    /// new header takes the ID of the item that created it, so items 10 and 11 that share a key
    /// give one header with ID 10 holding both items.
    /// </summary>
    private void AddHeadersAndSubItems(ProductItems items, int id, string headerKey, string text, string[] features)
    {
      ProductHeader header = null;
      bool isNewHeader = true;
      // An empty list needs no search, and a header is always created.
      bool isFirstItem = items.Count == 0;
      if (!isFirstItem)
      {
        var headers = items.OfType<ProductHeader>();
        // Only ProductHeader entries are compared, with case-sensitive string equality, so plain
        // items never satisfy a header match.
        var header1 = headers.Where(h => h.HeaderStringKey.Equals(headerKey));
        isNewHeader = header1.Count() == 0;
        if (!isNewHeader)
        {
          header = header1.First(); // presumably only 1 because we check
        }
      }

      if (isFirstItem || isNewHeader)
      {
        var header11 = PCTranslator.GetString(headerKey);
        header = new ProductHeader(id, header11, headerKey);
        items.Add(header);
      }

      // The item's callback is the header's handler, not the collection's, so its selection goes
      // through the header.
      var productInstrument = new ProductItem(id, text, features, header.OnProductSelected);
      header.SubItems.Add(productInstrument);

    }

    #region Public Properties

    // BEGIN Properties.
    /// <summary>
    /// Gets the instance of IProductSelectionData used by this manager.
    /// </summary>
    public IProductSelectionData ProductSelectionData
    {
      get { return m_dataObject; }
    }

    public ProductGroups ProductGroups
    {
      get { return m_productGroups; }
    }

    private ProductGroup _selectedProductGroupRight;
    /// <summary>
    /// Assigning the current group again raises nothing; a different group raises PropertyChanged
    /// first and then SelectedProductRightChanged.
    /// </summary>
    public ProductGroup SelectedProductGroupRight
    {
      get { return _selectedProductGroupRight; }
      set
      {
        if (_selectedProductGroupRight != value)
        {
          _selectedProductGroupRight = value;
          RaisePropertyChanged(() => SelectedProductGroupRight);
          OnProductGroupChanged(Side.Right);
        }
      }
    }

    private ProductGroup _selectedProductGroupLeft;
    /// <summary>
    /// Follows the same rules as the right-side property, raising PropertyChanged and then
    /// SelectedProductLeftChanged on a real change.
    /// </summary>
    public ProductGroup SelectedProductGroupLeft
    {
      get { return _selectedProductGroupLeft; }
      set
      {
        if (_selectedProductGroupLeft != value)
        {
          _selectedProductGroupLeft = value;
          RaisePropertyChanged(() => SelectedProductGroupLeft);
          OnProductGroupChanged(Side.Left);
        }
      }
    }

    public event EventHandler SelectedProductLeftChanged;
    public event EventHandler SelectedProductRightChanged;

    /// <summary>
    /// Raised both by the selected-group setters and by a group's own SelectionChanged callback;
    /// the EventArgs passed to handlers is always null, so handlers must not read it.
    /// </summary>
    private void OnProductGroupChanged(Side side)
    {
      if (side == Side.Left)
      {
        if (SelectedProductLeftChanged != null)
          SelectedProductLeftChanged(this, null);
      }

      if (side == Side.Right)
      {
        if (SelectedProductRightChanged != null)
          SelectedProductRightChanged(this, null);
      }
    }

    // END Properties
    #endregion Public Properties

    public ProductSelectionSideBase GetSide(Side side)
    {
      // The right side is stored at index 0 and the left at index 1; any other Side value throws
      // an AudiologyException naming that value.
      if (side == Side.Right)
        return m_productSelectionSides[0];
      else if (side == Side.Left)
        return m_productSelectionSides[1];
      throw new AudiologyException("The GetSide function does not support a Side parameter of " + side);
    }

    /// <summary>
    /// True when group ID 7 appears among the union of read instruments and data-unit products, or
    /// among the unit-test list when that list is set; an empty list gives false.
    /// </summary>
    public static bool ShowCustomWirelessDevices()
    {
      int[] listOfProductsRead = GetListOfAudInstGroupIDsReadByThisMachine();

      // unit test - for overiding the products read
      if (productsReadForUnitTests != null)
        listOfProductsRead = productsReadForUnitTests;

      foreach (int productReadID in listOfProductsRead)
      {
        if (productReadID == 7)
          return true;
      }

      return false;
    }


    /// <summary>
    /// Read only while the balloon features are loaded, so a change takes effect only when the
    /// groups are rebuilt, for example when DeserializeInto switches catalogs.
    /// </summary>
    public bool ShowWirelessAccessories
    {
      get { return m_showWirelessAccessories; }
      set { m_showWirelessAccessories = value; }
    }

    /// <summary>
    /// Overrides products which have been read.  Used for unit testing.
    /// </summary>
    public static int[] ProductsReadOnlyForUnitTests
    {
      get { return productsReadForUnitTests; }
      set { productsReadForUnitTests = value; }
    }
    /// <summary>
    /// Defaults to true, so the constructors that take no wireless argument keep the accessory
    /// descriptions.
    /// </summary>
    private bool m_showWirelessAccessories = true;
    /// <summary>
    /// When set, GetCurrentDate returns this value instead of the clock for every cutoff check.
    /// </summary>
    public static DateTime? CurrentDateForUnitTest { get; set; }

    /// <summary>
    /// A static value shared by every instance; setting it back to null returns the decision to the
    /// app setting.
    /// </summary>
    public static bool? OverrideShowingALLButton
    {
      get
      {
        return m_overrideShowingALLButton;
      }
      set
      {
        m_overrideShowingALLButton = value;
      }
    }
    // ---------------------------------
    // BEGIN static stuff
    // ---------------------------------

    // For workflows that do not use the TargetDisplayer UI, it is necessary for the
    // product selection DLL to internally load and manage the products read from file,
    // in case they need to be updated without changing the UI class instance.
    // So, that's what this section of code does.


    static readonly object m_audInstGroupIDs_Lock = new object(); // for reading the file once
    /// <summary>
    /// The group IDs from the per-user ProductsRead file; RegisterInstrumentBeingReadOrOpened
    /// replaces this array in place, and Dispose sets it to null.
    /// </summary>
    static int[] m_audInstGroupIDsRead = null;
    /// <summary>
    /// The group IDs from the data-units ProductsRead file, read only when the cache is filled.
    /// </summary>
    static int[] m_audInstGroupIDsFromDataUnits = null;
    static readonly object m_fileWasReadOnce_Lock = new object(); // for reading the file once


    [Obfuscation(Exclude = true)]
    static bool m_fileWasReadOnce = false;

    /// <summary>
    /// Each brand list holds catalog IDs. The same list object can be a key of
    /// InspireCatalogMappings and also a member of other brands' group sets, so editing one list
    /// changes every mapping that refers to it.
    /// </summary>
    static List<int> ZenrovioSupportedCatalogs = new List<int>()
        {
          1, 10, 361, 244, 681, 11, 26, 243, 680, 18,
          13, 19, 408, 703, 682, 20, 3, 4, 411, 412,
          56, 121, 15, 27, 16, 33, 701, 241, 7, 31,
          715, 662, 723, 727, 404, 395, 739, 748, 754, 760,
        };

    static List<int> ZenrovioVASupportedCatalogs = new List<int>()
        {
          102,
        };

    static List<int> BrarilioSupportedCatalogs = new List<int>()
        {
          28, 660, 709, 728, 730, 735, 738, 747, 755, 761, 776,
        };

    static List<int> BrarilioPolandSupportedCatalogs = new List<int>()
        {
          679,
        };

    static List<int> TaldavanSupportedCatalogs = new List<int>()
        {
          5, 717, 707, 699, 720, 719, 724, 721, 700, 702,
          731, 732, 744, 746, 757, 766, 768,
        };

    static List<int> SyleDorSupportedCatalogs = new List<int>()
        {
          35, 664, 662, 694, 665, 710, 674, 675, 740, 743,
          745, 756, 762,
        };

    static List<int> SyleDorVASupportedCatalogs = new List<int>()
        {
          656,
        };

    static List<int> DorridorSupportedCatalogs = new List<int>()
        {
          413,
        };

    static List<int> SolleNiaSupportedCatalogs = new List<int>()
        {
          689,
        };

    static List<int> LanraVelBrazilSupportedCatalogs = new List<int>()
        {
          713,
        };

    static List<int> PrinovanGroupSupportedCatalogs = new List<int>()
        {
          666,
          736,
        };    
    
    static List<int> VelradexSupportedCatalogs = new List<int>()
        {
          711,
        };    
    
    static List<int> KindSupportedCatalogs = new List<int>()
        {
          712,
        };

    static List<int> MelbetoSupportedCatalogs = new List<int>()
        {
          734,
        };

    static List<int> PelvitixSupportedCatalogs = new List<int>()
        {
          749,
        };

    static List<int> TorlaviaSupportedCatalogs = new List<int>()
        {
          763,
        };

    static List<int> TelririaSupportedCatalogs = new List<int>()
        {
          770,
        };

    static List<int> SyleVoSupportedCatalogs = new List<int>()
        {
          772,
        };
    static List<int> FenneNiaSupportedCatalogs = new List<int>()
        {
          773,
        };
    static List<int> MilaNorSupportedCatalogs = new List<int>()
        {
          774,
        };
    static List<int> TorrefenSupportedCatalogs = new List<int>()
        {
          775,
        };
    static List<int> DraveniaSupportedCatalogs = new List<int>()
        {
          778,
        };
    static List<int> QuarinoSupportedCatalogs = new List<int>()
        {
          686,
        };

    static List<int> OmniObmetoSupportedCatalogs = new List<int>()
        {
          2,
          9,
          302,
        };

    static List<int> BlankSupportedCatalogs = new List<int>()
        {
          0, // Catalog is blank            
        };

    static List<int> NotAllowedToBeFittedCatalogs = new List<int>()
        {
          676,
        };

    static List<int> LanraVelGeneralSupportedCatalogs = new List<int>()
        {
          667,
          677,
          678,
        };

    static List<int> ValteZaSupportedCatalogs = new List<int>()
        {
          661,
        };

    /// <summary>
    /// One group set for each brand: an instrument catalog is accepted for that brand's catalogs
    /// when any list in its set contains it. Because the lists are shared by reference, adding an
    /// ID to one list adds it to every set that contains that list.
    /// </summary>
    static List<List<int>> ZenrovioInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        ZenrovioSupportedCatalogs,
        ZenrovioVASupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        ValteZaSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs,
        PrinovanGroupSupportedCatalogs
      };

    static List<List<int>> ZenrovioVAInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        ZenrovioSupportedCatalogs,
        ZenrovioVASupportedCatalogs,
        SyleDorSupportedCatalogs,
        SyleDorVASupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };

    static List<List<int>> BrarilioInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        ZenrovioSupportedCatalogs,
        ZenrovioVASupportedCatalogs,
        BrarilioSupportedCatalogs,
        BrarilioPolandSupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        ValteZaSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs,
      };

    static List<List<int>> BrarilioPolandInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        BrarilioSupportedCatalogs,
        BrarilioPolandSupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        ValteZaSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs,
      };

    static List<List<int>> SyleDorInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        ZenrovioSupportedCatalogs,
        ZenrovioVASupportedCatalogs,
        SyleDorSupportedCatalogs,
        SyleDorVASupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        QuarinoSupportedCatalogs,
        ValteZaSupportedCatalogs,
        BlankSupportedCatalogs
      };

    static List<List<int>> TaldavanInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        ZenrovioSupportedCatalogs,
        ZenrovioVASupportedCatalogs,
        TaldavanSupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        ValteZaSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };

    static List<List<int>> DorridorInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        TaldavanSupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        BlankSupportedCatalogs
      };

    static List<List<int>> SolleNiaInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,        
        SolleNiaSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };

    static List<List<int>> LanraVelBrazilInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        OmniObmetoSupportedCatalogs,
        LanraVelBrazilSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };

    static List<List<int>> LanraVelGeneralInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        ZenrovioSupportedCatalogs,
        ZenrovioVASupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        QuarinoSupportedCatalogs,       
        BlankSupportedCatalogs
      };

    static List<List<int>> PrinovanGroupInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        ZenrovioSupportedCatalogs,
        ZenrovioVASupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        PrinovanGroupSupportedCatalogs,        
        QuarinoSupportedCatalogs,   
        BlankSupportedCatalogs
      };

    static List<List<int>> QuarinoInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        ZenrovioSupportedCatalogs,
        ZenrovioVASupportedCatalogs,
        SyleDorSupportedCatalogs,
        SyleDorVASupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };

    static List<List<int>> VelradexInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        OmniObmetoSupportedCatalogs,
        VelradexSupportedCatalogs, 
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };
    static List<List<int>> KindInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        OmniObmetoSupportedCatalogs,
        KindSupportedCatalogs,  
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };

    static List<List<int>> ValteZaInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        ZenrovioSupportedCatalogs,
        ZenrovioVASupportedCatalogs,
        SyleDorSupportedCatalogs,
        SyleDorVASupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        QuarinoSupportedCatalogs,
        ValteZaSupportedCatalogs, 
        QuarinoSupportedCatalogs,  
        BlankSupportedCatalogs
      };

    static List<List<int>> MelbetoInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        ZenrovioSupportedCatalogs,
        ZenrovioVASupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };
    static List<List<int>> PelvitixInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        PelvitixSupportedCatalogs
      };
    static List<List<int>> TorlaviaInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        TorlaviaSupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        ValteZaSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };

    static List<List<int>> TelririaInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        TelririaSupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        ValteZaSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };

    static List<List<int>> SyleVoInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        SyleVoSupportedCatalogs,
        TelririaSupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        ValteZaSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };
    static List<List<int>> FenneNiaInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        FenneNiaSupportedCatalogs
      };
    static List<List<int>> MilaNorInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        MilaNorSupportedCatalogs
      };
    static List<List<int>> TorrefenInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        TorrefenSupportedCatalogs,
        ZenrovioSupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        ValteZaSupportedCatalogs,
        QuarinoSupportedCatalogs,
        BlankSupportedCatalogs
      };
    static List<List<int>> DraveniaInspireEditionColumnValidCatalogGroups = new List<List<int>>()
      {
        DraveniaSupportedCatalogs,
        ZenrovioSupportedCatalogs,
        OmniObmetoSupportedCatalogs,
        DorridorSupportedCatalogs,
        LanraVelGeneralSupportedCatalogs,
        ValteZaSupportedCatalogs,
        QuarinoSupportedCatalogs,
           BlankSupportedCatalogs
      };

    /// <summary>
    /// The keys are the catalog lists themselves, so lookups work by reference. Each value lists
    /// the instrument catalog groups accepted in that brand's catalogs, and the SyleDor VA and Omni
    /// lists reuse other brands' group sets.
    /// </summary>
    public static Dictionary<List<int>, List<List<int>>> InspireCatalogMappings = new Dictionary<List<int>, List<List<int>>>()
         {
            { ZenrovioSupportedCatalogs, ZenrovioInspireEditionColumnValidCatalogGroups},
            { ZenrovioVASupportedCatalogs, ZenrovioVAInspireEditionColumnValidCatalogGroups},
            { BrarilioSupportedCatalogs, BrarilioInspireEditionColumnValidCatalogGroups},
            { BrarilioPolandSupportedCatalogs, BrarilioPolandInspireEditionColumnValidCatalogGroups},
            { TaldavanSupportedCatalogs, TaldavanInspireEditionColumnValidCatalogGroups},
            { SyleDorSupportedCatalogs, SyleDorInspireEditionColumnValidCatalogGroups},
            { SyleDorVASupportedCatalogs, SyleDorInspireEditionColumnValidCatalogGroups},
            { DorridorSupportedCatalogs, DorridorInspireEditionColumnValidCatalogGroups},
            { SolleNiaSupportedCatalogs, SolleNiaInspireEditionColumnValidCatalogGroups},            
            { LanraVelBrazilSupportedCatalogs, LanraVelBrazilInspireEditionColumnValidCatalogGroups},
            { LanraVelGeneralSupportedCatalogs, LanraVelGeneralInspireEditionColumnValidCatalogGroups},
            { PrinovanGroupSupportedCatalogs, PrinovanGroupInspireEditionColumnValidCatalogGroups },
            { QuarinoSupportedCatalogs, QuarinoInspireEditionColumnValidCatalogGroups},
            { VelradexSupportedCatalogs, VelradexInspireEditionColumnValidCatalogGroups},
            { KindSupportedCatalogs, KindInspireEditionColumnValidCatalogGroups},
            { ValteZaSupportedCatalogs, ValteZaInspireEditionColumnValidCatalogGroups},
            { OmniObmetoSupportedCatalogs, ZenrovioInspireEditionColumnValidCatalogGroups},
            { MelbetoSupportedCatalogs, MelbetoInspireEditionColumnValidCatalogGroups},
            { PelvitixSupportedCatalogs, PelvitixInspireEditionColumnValidCatalogGroups},
            { TorlaviaSupportedCatalogs, TorlaviaInspireEditionColumnValidCatalogGroups},
            { TelririaSupportedCatalogs, TelririaInspireEditionColumnValidCatalogGroups},
            { SyleVoSupportedCatalogs, SyleVoInspireEditionColumnValidCatalogGroups},
            { FenneNiaSupportedCatalogs, FenneNiaInspireEditionColumnValidCatalogGroups},
            { MilaNorSupportedCatalogs, MilaNorInspireEditionColumnValidCatalogGroups},
            { TorrefenSupportedCatalogs, TorrefenInspireEditionColumnValidCatalogGroups},
            { DraveniaSupportedCatalogs, DraveniaInspireEditionColumnValidCatalogGroups},
         };

    /// <summary>
    /// A catalog here never accepts a blank instrument catalog, and it rejects instrument catalogs
    /// that no mapping lists.
    /// </summary>
    public static List<int> CatalogsThatCanOnlyReadThemselves = new List<int>()
        {
          749,
          773,
          774,
        };

    /// <summary>
    /// For ProductSelectionDLL implementors who don't use the PairingUI DLL. 
    /// </summary>
    public static void RegisterInstrumentBeingReadOrOpened(AudiologyInstrumentConfig config, int catalogID, Version firmwareVersion = null)
    {
      // Ensures the shared data object exists before it is used, even if no manager has been
      // constructed.
      lock (m_staticDataObject_Lock)
      {
        if (m_staticDataObject == null)
        {
          LoadDataFactory();
        }
      }

      // Fills the cache from disk on first use and returns only the read-instrument IDs; the
      // data-unit IDs are kept out, so they are not written into the per-user file.
      int[] productsReadInFile = GetListOfAudInstGroupIDsReadByThisMachine(true);

      List<int> listOfNewProductsToAdd;
      lock (m_staticDataObject_Lock)
      {
        listOfNewProductsToAdd = m_staticDataObject.GetAudiologyInstrumentGroupIDFromConfig(config, catalogID);
      }


      // Keeps the existing IDs first, in their order, then adds new IDs that are not 0 or 1 and
      // not yet present. Example: file {5, 9} and config {1, 9, 12} give {5, 9, 12}.
      List<int> arrayOfUniqueProductGroupIDs = new List<int>();
      if (productsReadInFile != null)
      {
        foreach (int id in productsReadInFile)
          arrayOfUniqueProductGroupIDs.Add(id);
      }
      foreach (int id in listOfNewProductsToAdd)
      {
        if ((id != 0) // do not include id 0.
          && (id != 1) // do not include id 1.
          && !arrayOfUniqueProductGroupIDs.Contains(id))
          arrayOfUniqueProductGroupIDs.Add(id);
      }

      // Replacing the cached array means later union calls include the new IDs without reading the
      // file again.
      lock (m_audInstGroupIDs_Lock)
      {
        m_audInstGroupIDsRead = arrayOfUniqueProductGroupIDs.ToArray();
      }

      string path = GetPathAndFileForProductsReadXML();

      // The file is deleted and written again from scratch, so its content always matches the list
      // just built.
      if (File.Exists(path))
        File.Delete(path);

      CreateAllFoldersInPath(Path.GetDirectoryName(path));

      // Writes one GroupID element for each ID under a ProductsRead root, the same shape that
      // GetIDsFromFile reads back.
      XmlWriter xw = XmlWriter.Create(path);
      xw.WriteWhitespace("\r\n");
      xw.WriteStartElement("ProductsRead");
      foreach (int id in arrayOfUniqueProductGroupIDs)
      {
        xw.WriteWhitespace("\r\n    ");
        xw.WriteElementString("GroupID", id.ToString(CultureInfo.InvariantCulture));
      }
      xw.WriteWhitespace("\r\n");
      xw.WriteEndElement();
      xw.Close();

      if (firmwareVersion != null)
      {
        // The first argument is 6 for the Roger product family and 12 otherwise; when that
        // firmware is compatible, an empty marker file is created at the CPED path if it does not
        // already exist.
        bool isSupported = AudienceLocaleSupportedFeature.IsCompatibleCPEDVersion((config.ProductFamilyGroup == ProductFamilyGroup.Roger ? 6 : 12), firmwareVersion);
        if (isSupported)
        {
          var CPEDFilePath = AudienceLocaleSupportedFeature.DisplayCPEDPath();
          if (!File.Exists(CPEDFilePath))
          {
            using (File.Create(CPEDFilePath) ) { };
          }
        }
      }
    }

    /// <summary>
    /// Creates the parent folders first, recursing upward until a folder exists or GetDirectoryName
    /// returns null or empty at the root.
    /// </summary>
    private static void CreateAllFoldersInPath(string path)
    {
      if (String.IsNullOrEmpty(path))
        return;

      if (!Directory.Exists(path))
      {
        CreateAllFoldersInPath(Path.GetDirectoryName(path));
        Directory.CreateDirectory(path);
      }
    }

    /// <summary>
    /// when called for the first time it gets the groups from 
    /// dataunits folder and appdata folder.
    /// Then it just returns the already cached results.
    /// Dont forget to dispose the product selection manager, so it 
    /// can recache the results next time it is needed.
    /// </summary>
    internal static int[] GetListOfAudInstGroupIDsReadByThisMachine(bool includeReadInstrumentsOnly = false)
    {
      // The outer lock guards the read-once flag and the inner lock guards the arrays, in the same
      // order that Dispose takes them one after the other. Monitor locks are re-entrant, so
      // locking the array lock again on the same thread does not block.
      lock (m_fileWasReadOnce_Lock)
      {
        lock (m_audInstGroupIDs_Lock)
        {
          // Both files are read together only once per cache lifetime; Dispose resets the flag so
          // the next call reads them again.
          if (!m_fileWasReadOnce)
          {
            lock (m_audInstGroupIDs_Lock)
            {
              m_audInstGroupIDsRead = GetListOfAudInstGroupIDsFromFile();
              m_audInstGroupIDsFromDataUnits = GetListOfAudInstGroupIDsFromDataUnitsFile();
            }
            m_fileWasReadOnce = true;
          }

          // Returns the cached array itself, not a copy, so callers must not change its elements.
          if (includeReadInstrumentsOnly)
            return m_audInstGroupIDsRead;

          // Union drops duplicates; read {3, 7} and data units {7, 9} give {3, 7, 9}.
          return m_audInstGroupIDsRead.Union(m_audInstGroupIDsFromDataUnits).ToArray();
        }
      }
    }

    /// <summary>
    /// Reads the per-user file, creating its folder first. If the file is missing but the older
    /// shared-location file exists, that file is copied across and then read; if neither exists,
    /// the result is empty.
    /// </summary>
    private static int[] GetListOfAudInstGroupIDsFromFile()
    {
      string pathAndFile = GetPathAndFileForProductsReadXML();

      CreateAllFoldersInPath(Path.GetDirectoryName(pathAndFile));

      List<int> groupIDsInFile = new List<int>();

      bool foundNoFile = false;
      if (!File.Exists(pathAndFile))
      {
        // copy from old folder to new folder
        string oldPath = GetOldPathAndFileForProductsReadXML();
        if (File.Exists(oldPath))
        {
          File.Copy(oldPath, pathAndFile);
        }
        else
        { // return nothing
          foundNoFile = true;
        }
      }

      if (foundNoFile == false)
      {
        GetIDsFromFile(pathAndFile, groupIDsInFile);
      }

      return groupIDsInFile.ToArray();
    }

    /// <summary>
    /// Reads the data-units file if it exists and returns an empty array otherwise; unlike the
    /// per-user file, no older location is checked.
    /// </summary>
    private static int[] GetListOfAudInstGroupIDsFromDataUnitsFile()
    {
      string pathAndFileDataUnits = GetPathAndFileForProductsReadDataUnitsXML();
      CreateAllFoldersInPath(Path.GetDirectoryName(pathAndFileDataUnits));

      List<int> groupIDsInDataUnitsFile = new List<int>();

      bool foundNoFile = !File.Exists(pathAndFileDataUnits);

      if (foundNoFile == false)
      {
        GetIDsFromFile(pathAndFileDataUnits, groupIDsInDataUnitsFile);
      }

      return groupIDsInDataUnitsFile.ToArray();
    }

    /// <summary>
    /// Appends each distinct integer found in a GroupID element to the given list. Text that does
    /// not parse as a number is skipped. Any exception while opening or reading deletes the file,
    /// and the IDs collected before the failure stay in the list.
    /// </summary>
    private static void GetIDsFromFile(string fileName, List<int> groupIDsInFile)
    {
      try
      {

        using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        using (XmlReader xr = XmlReader.Create(fs))
        {

          while (xr.Read())
          {
            if (xr.NodeType == XmlNodeType.Element && xr.Name == "GroupID")
            {
              string readString = xr.ReadString();

              int readInt = 0;
              // NumberStyles.Any with invariant culture accepts surrounding whitespace and signs,
              // so " 12 " is read as 12.
              if (int.TryParse(readString, NumberStyles.Any, CultureInfo.InvariantCulture, out readInt) &&
                  !groupIDsInFile.Contains(readInt))
              {
                groupIDsInFile.Add(readInt);
              }
            }
          }

          xr.Close();
        }

      }
      catch
      {

        File.Delete(fileName);

      }

    }

    /// <summary>
    /// A per-user location under local application data.
    /// </summary>
    [Obfuscation(Exclude = true)]
    private static string GetPathAndFileForProductsReadXML()
    {
      string SettingsSavePath = Environment.GetFolderPath(
        Environment.SpecialFolder.LocalApplicationData);

      SettingsSavePath = Path.Combine(SettingsSavePath, "Zenrovio Laboratories");
      SettingsSavePath = Path.Combine(SettingsSavePath, "InspireOS");
      SettingsSavePath = Path.Combine(SettingsSavePath, "ProductsRead.xml");
      return SettingsSavePath;
    }

    /// <summary>
    /// The older location under common application data, used only as a source to copy from when
    /// the per-user file is missing.
    /// </summary>
    [Obfuscation(Exclude = true)]
    private static string GetOldPathAndFileForProductsReadXML()
    {
      string SettingsSavePath = Environment.GetFolderPath(
          Environment.SpecialFolder.CommonApplicationData);
      SettingsSavePath = Path.Combine(SettingsSavePath, "Zenrovio");
      SettingsSavePath = Path.Combine(SettingsSavePath, "Inspire");
      SettingsSavePath = Path.Combine(SettingsSavePath, "ProductsRead.xml");
      return SettingsSavePath;
    }

    [Obfuscation(Exclude = true)]
    private static string GetPathAndFileForProductsReadDataUnitsXML()
    {
      // Lives under the program data folder for data units; the relative part uses backslashes, so
      // it names the same location only with Windows path rules.
      string SettingsSavePath = SDKAppSettings.GetProgramDataDataUnitsPath();

      SettingsSavePath = Path.Combine(SettingsSavePath, @"ProductsRead\Current\ProductsRead.xml");

      return SettingsSavePath;
    }

    /// <summary>
    /// Determines whether an instrument of one catalog may be used with another catalog.
    /// </summary>
    public static bool AreInstrumentAndCatalogCompatible(int instrumentCatalogID, int catalogID, string country = null)
    {
      // Boolean.TryParse accepts "true" or "false" in any case; a missing or unparsable value
      // counts as false.
      string setting = SDKAppSettings.GetAppSettingFromAnywhere("ReadAllBrands");
      bool value;
      if (!Boolean.TryParse(setting, out value))
        value = false;

      if (value) // unit test setting              
        return true; // Unit test mode, show all Catalogs             

      // Blank instrument catalog 0 is accepted by every catalog except those that can only read
      // themselves. Example: instrument 0 on catalog 749 skips this rule, fails 749's own set, and
      // then returns false because other sets list 0.
      if (BlankSupportedCatalogs.Contains(instrumentCatalogID)
                  && !CatalogsThatCanOnlyReadThemselves.Contains(catalogID))
      {
        return true;
      }

      // Such instruments are decided by the setting alone, and a missing setting means false; no
      // mapping is consulted for them.
      if (NotAllowedToBeFittedCatalogs.Contains(instrumentCatalogID))
      {
        var setting1 = SDKAppSettings.GetAppSettingBool("IncludeSoundGearInProductSelection");
        bool includeSoundGear = setting1.HasValue ? (bool)setting1 : false;
        return includeSoundGear;
      }

      // For the USA only, an instrument from a Taldavan catalog is widened to Zenrovio, Brarilio,
      // SyleDor, Prinovan and Zenrovio VA catalogs; if that does not match, the regular mappings
      // below still apply.
      if (TaldavanSupportedCatalogs.Contains(instrumentCatalogID))
      {
        if (country == "USA")
        {
          if (TaldavanSupportedCatalogs.Contains(catalogID) || ZenrovioSupportedCatalogs.Contains(catalogID) || BrarilioSupportedCatalogs.Contains(catalogID) || SyleDorSupportedCatalogs.Contains(catalogID) || PrinovanGroupSupportedCatalogs.Contains(catalogID) || ZenrovioVASupportedCatalogs.Contains(catalogID))
          {
            return true;
          }
        }
      }

      // Only the first mapping whose key list contains catalogID is consulted; the break stops the
      // search there, so a catalog listed under two keys (662 is in both Zenrovio and SyleDor
      // lists) is judged only by whichever key comes first in dictionary enumeration order.
      foreach (KeyValuePair<List<int>, List<List<int>>> mapping in InspireCatalogMappings)
      {
        if (mapping.Key.Contains(catalogID))
        {

          foreach (List<int> set in mapping.Value)
          {
            if (set.Contains(instrumentCatalogID))
            {
              return true;
            }
          }
          break;
        }
      }

      // An instrument catalog that appears in any group set, for any brand, is known; reaching
      // here means the target catalog did not accept it, so the answer is false.
      foreach (KeyValuePair<List<int>, List<List<int>>> mapping in InspireCatalogMappings)
      {
        foreach (List<int> set in mapping.Value)
        {
          if (set.Contains(instrumentCatalogID))
          {
            return false;
          }
        }
      }

      // Only instrument catalogs listed in no set reach this point, and they are accepted unless
      // the target catalog can only read itself.
      if (CatalogsThatCanOnlyReadThemselves.Contains(catalogID))
      {
        return false;
      }
      else
      {
        return true;
      }

    }

    // ---------------------------------
    // END static stuff
    // ---------------------------------

    /// <summary>
    /// This occurs after the target has changed.  It is necessary to refresh the 
    /// listing of Digital Software Packages after a change is made.
    /// </summary>
    void m_targetManager_LeftTargetChanged(object sender, EventArgs e)
    {
      // Handlers for target changes: each refreshes only the side whose target changed.
      GetSide(Side.Left).RefreshMatrixListDueToTargetChange();
    }

    /// <summary>
    /// This occurs after the target has changed.  It is necessary to refresh the 
    /// listing of Digital Software Packages after a change is made.
    /// </summary>
    void m_targetManager_RightTargetChanged(object sender, EventArgs e)
    {
      GetSide(Side.Right).RefreshMatrixListDueToTargetChange();
    }


    #region IDisposable Members

    /// <summary>
    /// Releases this instance and also resets the machine-wide read-products cache for every
    /// instance. The target manager passed to the constructor is disposed here, so the caller must
    /// not use it afterwards. A second call finds every field null and only resets the static cache
    /// again.
    /// </summary>
    public void Dispose()
    {
      // Remove Event Handlers
      if (this.m_targetManager != null)
      {
        this.m_targetManager.LeftTargetChanged -= new LeftTargetChangedHandler(m_targetManager_LeftTargetChanged);
        this.m_targetManager.RightTargetChanged -= new RightTargetChangedHandler(m_targetManager_RightTargetChanged);
        // Handlers are removed before disposal, so disposing the target manager cannot call back
        // into this manager.
        this.m_targetManager.Dispose();
        this.m_targetManager = null;
      }

      if (m_circuitFeatureToCircuitFeaturePackageMap != null)
      {
        m_circuitFeatureToCircuitFeaturePackageMap.Clear();
        m_circuitFeatureToCircuitFeaturePackageMap.Dispose();
        m_circuitFeatureToCircuitFeaturePackageMap = null;
      }

      if (m_productGroups != null)
      {
        m_productGroups.Clear();
        m_productGroups = null;
      }

      if (m_productSelectionSides != null)
      {
        foreach (var side in m_productSelectionSides)
        {
          side.Dispose();
        }
        m_productSelectionSides = null;
      }

      if (m_dataObject != null)
      {
        m_dataObject = null;
      }

      // Clearing the flag makes the next lookup read both files again, which picks up changes made
      // outside this process.
      lock (m_fileWasReadOnce_Lock)
      {
        m_fileWasReadOnce = false;
      }

      lock (m_audInstGroupIDs_Lock)
      {
        m_audInstGroupIDsRead = null;
      }
    }

    #endregion

    #region INotifyPropertyChanged Members
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion // INotifyPropertyChanged Members

    #region Handy Notification Methods

    /// <summary>
    /// Extracts the property name from an expression such as () =&gt; SelectedProductGroupLeft and
    /// then behaves like the string overload.
    /// </summary>
    protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> propertyExpression)
    {
      return SetProperty(ref storage, value, ExtractPropertyName(propertyExpression));
    }


    /// <summary>
    /// Compares with object.Equals, so value types are boxed and two null values count as equal.
    /// The field is stored and the notification raised only on a change, and the return value
    /// reports whether a change happened.
    /// </summary>
    protected bool SetProperty<T>(ref T storage, T value, string propertyName)
    {
      var changed = false;

      if (!Equals(storage, value))
      {
        storage = value;
        OnPropertyChanged(propertyName);
        changed = true;
      }

      return changed;
    }

    /// <summary>
    /// Handles the report notification event for a observable property change.
    /// </summary>
    /// <param name="propertyName">The name of the changed property.</param>
    protected virtual void OnPropertyChanged(string propertyName)
    {
      // Copying the delegate to a local first means a handler removed on another thread between
      // the check and the call cannot cause a null call.
      var propertyChanged = PropertyChanged;
      if (propertyChanged != null)
      {
        propertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Notifies listeners that a property value has changed.
    /// </summary>
    /// <param name="propertyName">Name of the property used to notify listeners.</param>
    protected virtual void RaisePropertyChanged(string propertyName)
    {
      // Raises the same notification as OnPropertyChanged, but this is the path that the
      // selected-group setters use.
      var propertyChanged = PropertyChanged;
      if (propertyChanged != null)
      {
        propertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Notifies listeners that multiple properties have changed.
    /// </summary>
    protected void RaisePropertyChanged(params string[] propertyNames)
    {
      // Raises one notification for each name, in the order given; an empty array raises nothing.
      foreach (var propertyName in propertyNames)
        RaisePropertyChanged(propertyName);
    }

    /// <summary>
    /// Notifies listeners that a property value has changed.
    /// </summary>
    protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpresssion)
    {
      // Used by the selected-group setters, so renaming those properties also renames the notified
      // name.
      var propertyName = ExtractPropertyName(propertyExpresssion);
      RaisePropertyChanged(propertyName);
    }

    /// <summary>
    ///     Extracts the name of the property from the property express.
    /// </summary>
    protected string ExtractPropertyName<T>(Expression<Func<T>> propertyExpresssion)
    {
      if (propertyExpresssion == null)
      {
        throw new ArgumentNullException("propertyExpression");
      }

      // The lambda body must be a plain member access; a property whose value is converted to a
      // different T, for example an int property read as object, yields a conversion node and
      // throws here.
      var memberExpression = propertyExpresssion.Body as MemberExpression;
      if (memberExpression == null)
      {
        throw new ArgumentException(
            "The expression is not a member access expression.", "propertyExpression");
      }

      // Fields are rejected as well, because only PropertyInfo members pass this check.
      var property = memberExpression.Member as PropertyInfo;
      if (property == null)
      {
        throw new ArgumentException(
            "The member access expression does not access a property.", "propertyExpression");
      }

      var getMethod = property.GetGetMethod(true);
      if (getMethod == null)
      {
        throw new ArgumentException(
            "The referenced property does not have a get method.", "propertyExpression");
      }

      // Static properties are rejected; the name must belong to an instance property so that
      // listeners bound to this object receive it.
      if (getMethod.IsStatic)
      {
        throw new ArgumentException(
            "The referenced property is a static property.", "propertyExpression");
      }

      // Returns only the simple member name, for example "SelectedProductGroupRight", without the
      // type or any path.
      return memberExpression.Member.Name;
    }
    #endregion // Handy Notification Methods

  }
}
