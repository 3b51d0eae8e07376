/*
 * Loads the catalog's products into a DataTable, builds filter sections from the data layer, and
 * turns the active filter items into a DataTable.Select expression that yields the rows to show.
 * The constructor order matters: sections first, then the product table, then extra UNKNOWN
 * options (which need both), then favorites from a per-user file. Filter changes arrive through
 * OnFilterChanged callbacks set on each FilterItem, which raise PropertyChanged for
 * VisibleProducts. Reading VisibleProducts recomputes, on cloned sections, whether each unchecked
 * option would still leave products. Favorites are (group item, style key) pairs kept in memory
 * and rewritten to the file on every add or remove.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using InspireStringEnums;
using System.Xml.Linq;
using System.Xml.XPath;


namespace Zenrovio.Hia.Fitting.ProductSelection
{
    public class ProductInitialSelectionManager : NotifyPropertyChanged, IDisposable
    {
        #region Constants and Fields
        private readonly IProductSelectionData _dataObject;
        private readonly int _catalogID;

        /// <summary>
        /// STYLE_SECTION_FILTER_ID and CUSTOM_STYLE_FILTER_ID together locate the custom style item
        /// that BuildSelectClause checks; BATTERY_SECTION_FILTER_ID names the section it then
        /// leaves out.
        /// </summary>
        private const int STYLE_SECTION_FILTER_ID = 1;
        private const int CUSTOM_STYLE_FILTER_ID = 4;
        private const int BATTERY_SECTION_FILTER_ID = 6;
        /// <summary>
        /// When the catalog ID equals this value, CreateFilterSections omits two sections by their
        /// string keys.
        /// </summary>
        private const int MASTER_CATALOG_ID = 689;
        /// <summary>
        /// Item ID whose where clause CreateFilterSections narrows for US or Canada target
        /// audiences.
        /// </summary>
        private const int US_MARKETING_CATEGORY_FILTER_ID = 23;

        private static readonly string _usersPath =
           Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        private static readonly string _inspireOSPath = Path.Combine(_usersPath, @"Zenrovio Laboratories\InspireOS");

        /// <summary>
        /// The favorites file sits under the per-user local application data folder and holds
        /// alternating lines of an integer and a style key.
        /// </summary>
        private static readonly string _filename = Path.Combine(_inspireOSPath, "FavoriteDevices.inspire");
        /// <summary>
        /// Set by Dispose so cleanup runs only once.
        /// </summary>
        private bool _isDisposed;
        private ObservableCollection<FilterSection> _filterSections = new ObservableCollection<FilterSection>();
        // Each item is line number plus style name
        private List<Tuple<int, string>> Favorites = new List<Tuple<int, string>>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Calls the data layer twice, for filters and for products, and reads the file system
        /// once; data layer errors propagate out of the constructor, while file errors are
        /// swallowed in ReadFavoritesFromFile.
        /// </summary>
        public ProductInitialSelectionManager(int catalogID)
        {
            _catalogID = catalogID;
            var dataFactory = new AudiologyDataFactory();
            _dataObject = (IProductSelectionData)dataFactory.Create("IProductSelectionData");

            // Create the filter sections before retrieving the master list so
            // that IDs are not null (whoops).
            CreateFilterSections();
            GetMasterListOfProducts();
            AddUnknownSectionItems();
            ReadFavoritesFromFile();
        }

        /// <summary>
        /// Runs the shared cleanup when Dispose was never called.
        /// </summary>
        ~ProductInitialSelectionManager()
        {
            Dispose(false);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Updated as a side effect each time VisibleProducts is read, so it reflects the last read
        /// rather than the current filters.
        /// </summary>
        public int VisibleProductCount { get; private set; }

        public DataTable MainTable { get; private set; }

        public IEnumerable<DataRow> VisibleProducts
        {
            get
            {
                // With favorites checked the per-option availability pass is skipped, because the
                // other sections are disabled and the rows come from the favorites list instead.
                if (!IsFavoritesChecked())
                {
                    // We need to go through all the buttons so the UI can show or hide them.
                    ObservableCollection<FilterSection> tempCollection = CloneSections();
                    // Works on clones, which are given no OnFilterChanged, so toggling
                    // FilterActive during the probe fires nothing and leaves the live sections
                    // untouched; results reach the live items through CloneSourceItem.
                    foreach (FilterSection section in tempCollection)
                    {
                        if (section.IsFavorites)
                        {
                            continue;
                        }
                        foreach (FilterItem item in section.FilterItems)
                        {
                            // An option that is already active is marked available without running
                            // a query.
                            if (item.FilterActive)
                            {
                                item.ProductsWouldRemainAfterFiltering = true;
                            }
                            else
                            {
                                // Turn off all options in the section because the user may have
                                // chosen an option that is not compatible with this item.
                                foreach(FilterItem uncheckMeFilterItem in section.FilterItems)
                                {
                                    uncheckMeFilterItem.FilterActive = false;
                                }
                                // Check them all
                                item.FilterActive = true;
                                // Example: a section has option a1 active and a2 inactive; probing
                                // a2 clears a1, activates only a2, and queries with a2's filter
                                // ANDed with every other section's current filter, so a non-empty
                                // result means choosing a2 alone would still show products.
                                string whereClause = BuildSelectClause(tempCollection);
                                item.ProductsWouldRemainAfterFiltering = MainTable.Select(whereClause).Length != 0;
                                item.FilterActive = false;

                                // Restore the filter states
                                foreach (FilterItem restoreMeFilterItem in section.FilterItems)
                                {
                                    // Restores from the live items, since the clones' own earlier
                                    // states were just overwritten.
                                    restoreMeFilterItem.FilterActive = restoreMeFilterItem.CloneSourceItem.FilterActive;
                                }
                            }

                            // Copies the probe result onto the live item that the UI reads.
                            item.CloneSourceItem.ProductsWouldRemainAfterFiltering = item.ProductsWouldRemainAfterFiltering;
                        }
                    }
                }

                // The favorites section is left out because its item has no SqlFilter; an empty
                // clause makes Select return every row.
                string selectClause = BuildSelectClause(FilterSections.Where(s => !s.IsFavorites));

                DataRow[] rows = MainTable.Select(selectClause, "SORT1, SORT2, SORT3, SORT4");

                // With favorites checked, the filtered rows are replaced by every table row whose
                // group item and style key match a saved favorite, in table order rather than in
                // SORT order.
                if (IsFavoritesChecked())
                {
                    // The (int) cast unboxes the column value, so PFSPRODUCTSELECTIONGROUPITEM
                    // must hold Int32 values or this throws.
                    rows = MainTable.Rows.Cast<DataRow>().Where
                        (
                            r => Favorites.Any
                                (f => f.Item1 == (int)r["PFSPRODUCTSELECTIONGROUPITEM"] && f.Item2 == r["STYLEKEY"].ToString())
                        ).ToArray();
                }

                VisibleProductCount = rows.Count();

                return rows;
            }
        }

        public ObservableCollection<FilterSection> FilterSections
        {
            get { return _filterSections; }
            // ResetFilters keeps the same collection and raises the change itself, so this setter
            // is not used there.
            private set
            {
                _filterSections = value;
                RaisePropertyChanged(() => FilterSections);
            }
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// Detaches callbacks from the old items before clearing, so they no longer call back into
        /// this manager, then rebuilds the sections from the data layer with their ISDEFAULTED
        /// states and favorites unchecked.
        /// </summary>
        public void ResetFilters()
        {
            foreach(var item in FilterSections.SelectMany(f => f.FilterItems))
            {
                item.OnFilterChanged = null;
            }

            FilterSections.Clear();
            CreateFilterSections();
            RaisePropertyChanged(() => FilterSections);
            RaisePropertyChanged(() => VisibleProducts);
        }

        /// <summary>
        /// Duplicates are not checked, so adding the same pair twice stores it twice; the whole
        /// list is rewritten to the file.
        /// </summary>
        public void AddFavorite(int masterProductLineId, string styleKey)
        {
            Favorites.Add(new Tuple<int, string>(masterProductLineId, styleKey));
            WriteFavoritesToFile();
        }

        /// <summary>
        /// Removes only the first matching pair; when none matches, FirstOrDefault yields null and
        /// List.Remove returns false, leaving the list unchanged, though the file is still
        /// rewritten.
        /// </summary>
        public void RemoveFavorite(int masterProductLineId, string styleKey)
        {
            Favorites.Remove(Favorites.FirstOrDefault
                (f => f.Item1 == masterProductLineId && f.Item2 == styleKey)
                );
            WriteFavoritesToFile();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the whole contents in memory, two lines per favorite: the pair (12, "abc")
        /// becomes "12", "abc". WriteLine adds one more line break, which File.ReadAllLines returns
        /// as a trailing empty line that the reader's pairwise loop never reaches.
        /// </summary>
        private void WriteFavoritesToFile()
        {
            string contentsToWriteToFile = "";
            foreach (Tuple<int, string> item in Favorites)
            {
                contentsToWriteToFile += item.Item1.ToString(CultureInfo.InvariantCulture) + Environment.NewLine +
                    item.Item2.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
            }
            StreamWriter writer = null;
            try
            {
                // File.CreateText overwrites any existing file; if the folder does not exist it
                // throws, and the catch leaves no file written.
                writer = File.CreateText(_filename);
                // Write a line of text to the file.
                writer.WriteLine(contentsToWriteToFile);
            }
            catch (Exception) // Punting if can't save.  We're not going to crash IOS for this.
            {

            }
            // Closing here flushes the text, and it also runs when WriteLine threw.
            if (writer != null) writer.Close();
        }

        /// <summary>
        /// A missing or unreadable file leaves Favorites empty. Lines are taken in pairs, so a
        /// trailing odd line is ignored, and a pair whose first line is not an integer is skipped
        /// without shifting the pairing of later lines.
        /// </summary>
        private void ReadFavoritesFromFile()
        {
            string[] lines = null;
            try
            {
                lines = File.ReadAllLines(_filename);
            }
            catch (Exception) // Punting if can't read.  We're not going to crash IOS for this.
            {

            }

            if (lines != null)
            {
                for (int i = 0; i < lines.Length - 1; i += 2)
                {
                    try
                    {
                        var thisFavorite = new Tuple<int, string>
                            (
                                int.Parse(lines[i], CultureInfo.InvariantCulture),
                                lines[i + 1]
                            );
                        Favorites.Add(thisFavorite);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Asks ProductSelectionManager which groups this machine can read, loads the catalog's
        /// rows for those groups, then drops each row that ProductSelectionManager flags as a
        /// special case by group, group item, style and style key.
        /// </summary>
        private void GetMasterListOfProducts()
        {
            int[] acceptableAudInstGroups = ProductSelectionManager.GetListOfAudInstGroupIDsReadByThisMachine(false);

            MainTable = _dataObject.GetProductInitialSelectionData(_catalogID, acceptableAudInstGroups);

            // Remove special cases
            for (int i = MainTable.Rows.Count - 1; i >= 0; i--) // Enumerate backwards since we will be removing as we go.
            {
                // Convert.ToInt32 throws on DBNull, so these three columns must hold values in
                // every row.
                if (ProductSelectionManager.SkipThisRowIfSpecialCase(
                    Convert.ToInt32(MainTable.Rows[i]["PFSPRODUCTSELECTIONGROUP"], CultureInfo.InvariantCulture),
                    Convert.ToInt32(MainTable.Rows[i]["PFSPRODUCTSELECTIONGROUPITEM"], CultureInfo.InvariantCulture),
                    Convert.ToInt32(MainTable.Rows[i]["STYLE"], CultureInfo.InvariantCulture),
                    styleKey: Convert.ToString(MainTable.Rows[i]["STYLEKEY"], CultureInfo.InvariantCulture)
                    )
                    )
                {
                    MainTable.Rows.RemoveAt(i);
                }
            }



        }

        /// <summary>
        /// Copies sections and items shallowly: each cloned item points back to its live item
        /// through CloneSourceItem and to its cloned section, but has no OnFilterChanged callback.
        /// </summary>
        private ObservableCollection<FilterSection> CloneSections()
        {
            ObservableCollection<FilterSection> returnMe = new ObservableCollection<FilterSection>();
            foreach (FilterSection section in FilterSections)
            {
                FilterSection cloneSection = new FilterSection();
                cloneSection.IsFavorites = section.IsFavorites;
                cloneSection.ID = section.ID;
                cloneSection.IsEnabled = section.IsEnabled;
                cloneSection.SectionStyle = section.SectionStyle;
                cloneSection.Text = section.Text;


                foreach (FilterItem item in section.FilterItems)
                {
                    FilterItem cloneItem = new FilterItem();
                    cloneItem.FilterActive = item.FilterActive;
                    cloneItem.CloneSourceItem = item;
                    cloneItem.SqlFilter = item.SqlFilter;
                    cloneItem.ID = item.ID;
                    cloneItem.Section = cloneSection;
                    cloneItem.Text = item.Text;
                    cloneItem.ToolTipText = item.ToolTipText;
                    cloneSection.FilterItems.Add(cloneItem);
                }

                returnMe.Add(cloneSection);
            }
            return returnMe;
        }

        /// <summary>
        /// Builds a DataTable.Select expression in which active items within a section are ORed and
        /// sections are ANDed. Example: section 1 with active (A) and (B) and section 2 with active
        /// (C) gives ((A) OR (B)) AND ((C)). A section with nothing active adds its strongly
        /// marketed items when SectionWouldRemainAfterFiltering is true, and otherwise adds
        /// nothing. An empty string means no filtering.
        /// </summary>
        private string BuildSelectClause(IEnumerable<FilterSection> sectionCollectionToUse)
        {
            bool ignoreBatterySection = false;

            // Without a style section or a custom style item, customStyleActive stays false.
            var styleSection = sectionCollectionToUse.Where(x => x.ID == STYLE_SECTION_FILTER_ID).FirstOrDefault();
            FilterItem customStyleFilter = styleSection != null ? styleSection.FilterItems.Where(y => y.ID == CUSTOM_STYLE_FILTER_ID).FirstOrDefault() : null;
            bool customStyleActive = customStyleFilter?.FilterActive ?? false;

            // If Custom style filter is active, ignore the battery filter section
            ignoreBatterySection |= customStyleActive;

            string returnMe = "";
            foreach (FilterSection section in sectionCollectionToUse)
            {
                string filterString = "";
                if (section.FilterItems.Any(i => i.FilterActive))
                {
                    foreach (FilterItem item in section.FilterItems)
                    {
                        if (item.FilterActive)
                        {
                            if (!string.IsNullOrEmpty(filterString))
                            {
                                filterString += " OR ";
                            }
                            filterString += "(" + item.SqlFilter + ")";
                        }
                    }
                }
                else if (ignoreBatterySection && section.ID == BATTERY_SECTION_FILTER_ID)
                {
                    continue;
                }
                else if (section.SectionWouldRemainAfterFiltering)
                {
                    // Add strongly marketed options even if none selected
                    foreach (FilterItem item in section.FilterItems)
                    {
                        if (item.StronglyMarketed && !string.IsNullOrEmpty(item.SqlFilter))
                        {
                            if (!string.IsNullOrEmpty(filterString))
                            {
                                filterString += " OR ";
                            }
                            filterString += "(" + item.SqlFilter + ")";
                        }
                    }
                }
                if (!string.IsNullOrEmpty(filterString))
                {
                    if (!string.IsNullOrEmpty(returnMe))
                    {
                        returnMe += " AND ";
                    }
                    returnMe += "(" + filterString + ")";
                }
            }

            return returnMe;
        }

        /// <summary>
        /// Adds an UNKNOWN option wherever products have TIER = -1 or WIREABILITY = -1, so those
        /// rows can be selected. The tier option goes into the section whose ID equals
        /// CUSTOM_STYLE_FILTER_ID, only if one exists; the wireability option goes into section 2,
        /// found with First, which throws InvalidOperationException if that section is absent.
        /// </summary>
        private void AddUnknownSectionItems()
        {
            var unknownTierProducts = MainTable.Select("TIER = -1");
            if (unknownTierProducts.Length > 0)
            {
                FilterSection styleSection = FilterSections.FirstOrDefault(FS => FS.ID == CUSTOM_STYLE_FILTER_ID);
                if (styleSection != null)
                {
                    FilterItem unknownItem = new FilterItem();
                    unknownItem.ID = -1;
                    unknownItem.Text = "UNKNOWN";
                    unknownItem.Section = styleSection;
                    unknownItem.OnFilterChanged = OnFilterChanged;
                    unknownItem.FilterActive = false;
                    unknownItem.SqlFilter = "TIER = -1";
                    // Strongly marketed, so the option counts toward its section's filter even
                    // when nothing there is active, as long as SectionWouldRemainAfterFiltering is
                    // true.
                    unknownItem.StronglyMarketed = true;
                    styleSection.FilterItems.Add(unknownItem);
                }
            }
            var unknownWireabilityProducts = MainTable.Select("WIREABILITY = -1");
            if (unknownWireabilityProducts.Length > 0)
            {
                FilterSection wireabilitySection = FilterSections.First(FS => FS.ID == 2);
                FilterItem wireabilityItem = new FilterItem();
                wireabilityItem.ID = -1;
                wireabilityItem.Text = "UNKNOWN";
                wireabilityItem.Section = wireabilitySection;
                wireabilityItem.OnFilterChanged = OnFilterChanged;
                wireabilityItem.FilterActive = false;
                wireabilityItem.SqlFilter = "WIREABILITY = -1";
                wireabilityItem.StronglyMarketed = true;
                wireabilitySection.FilterItems.Add(wireabilityItem);
            }

        }

        /// <summary>
        /// Adds the favorites section first (ID 0, a single unchecked item), then one section per
        /// row of the Sections table, each holding the Items rows whose SECTIONID matches. Two
        /// string keys are skipped for the master catalog. Items sharing translated text within a
        /// section merge into one whose SqlFilter ORs both clauses, e.g. (X) OR (Y); the merged
        /// item keeps the first row's ID, default state and tooltip.
        /// </summary>
        private void CreateFilterSections()
        {
            FilterSection favoritesSection = new FilterSection();
            favoritesSection.SectionStyle = FilterSectionStyle.VerticalCheckboxes;
            favoritesSection.ID = 0;
            favoritesSection.Text = AudiologyTranslator.GetString(AudiologyStringKeys.PRODUCTSELECTIONFILTERSECTION_0);
            favoritesSection.IsFavorites = true;
            favoritesSection.IsEnabled = true;
            FilterItem favoritesItem = new FilterItem();
            favoritesItem.ID = 0;
            favoritesItem.OnFilterChanged = OnFavoritesChanged;
            favoritesItem.FilterActive = false;
            favoritesItem.Section = favoritesSection;
            favoritesItem.StronglyMarketed = true;
            favoritesItem.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FILTERITEM_1);
            favoritesSection.FilterItems.Add(favoritesItem);
            FilterSections.Add(favoritesSection);

            DataSet filtersSet = _dataObject.GetFilterSectionsAndItems(_catalogID);
            foreach (DataRow sectionRow in filtersSet.Tables["Sections"].Rows)
            {
                string sectionStringKey = sectionRow["STRINGKEY"].ToString();
                if (sectionStringKey.Equals("PC_PFSPRODFILTERSECTION_4", StringComparison.InvariantCulture)
                    && _catalogID == MASTER_CATALOG_ID)
                    continue;
                if (sectionStringKey.Equals("PC_PFSPRODFILTERSECTION_3", StringComparison.InvariantCulture)
                    && _catalogID == MASTER_CATALOG_ID)
                    continue;
                
                FilterSection section = new FilterSection();
                section.ID = Convert.ToInt32(sectionRow["ID"], CultureInfo.InvariantCulture);
                section.SectionStyle = (FilterSectionStyle)Convert.ToInt32(sectionRow["CONTROLSTYLE"], CultureInfo.InvariantCulture);
                section.Text = PCTranslator.GetString(sectionStringKey);
                section.IsEnabled = true;

                // The filter is built by concatenating the integer section ID into the Select
                // expression.
                foreach (DataRow itemRow in filtersSet.Tables["Items"].Select("SECTIONID = " + section.ID))
                {
                    string itemText = PCTranslator.GetString(itemRow["STRINGKEY"].ToString());
                    string toolTipText = PCTranslator.GetString(itemRow["TOOLTIPSTRINGKEY"].ToString());
                    int id = Convert.ToInt32(itemRow["ID"], CultureInfo.InvariantCulture);
                    FilterItem existingItem = section.FilterItems.FirstOrDefault(I => I.Text == itemText);
                    string whereClause = itemRow["WHERECLAUSEEXPRESSION"].ToString();
                    if (id == US_MARKETING_CATEGORY_FILTER_ID &&
                        CommonFunctions.IsUSOrCanadaTargetAudience())
                    {
                        // Replace matches the exact text only, so a clause written in any other
                        // form is left unchanged.
                        whereClause = whereClause.Replace("TIER IN (47,3,5,4,6)", "TIER IN (47,3,5,4)");
                    }
                    if (existingItem != null)
                    {
                        existingItem.SqlFilter = "(" + existingItem.SqlFilter + ") OR (" + whereClause + ")";
                    }
                    else
                    {
                        FilterItem filterItem = new FilterItem();
                        filterItem.Section = section;
                        filterItem.OnFilterChanged = OnFilterChanged;
                        filterItem.ID = id;
                        // ISDEFAULTED and STRONGLYMARKETED are flags that are true only for the
                        // exact string "Y".
                        filterItem.FilterActive = itemRow["ISDEFAULTED"].ToString() == "Y";
                        filterItem.SqlFilter = whereClause;
                        filterItem.StronglyMarketed = itemRow["STRONGLYMARKETED"].ToString() == "Y";
                        filterItem.Text = itemText;
                        filterItem.ToolTipText = toolTipText;
                        section.FilterItems.Add(filterItem);
                    }
                }

                FilterSections.Add(section);
            }
        }

        /// <summary>
        /// Checking favorites disables every other section, and unchecking enables them again.
        /// Their filter states are kept, so they apply again once favorites is unchecked.
        /// </summary>
        private void OnFavoritesChanged(FilterItem item)
        {
            foreach (FilterSection section in FilterSections.Where(s => !s.IsFavorites))
            {
                section.IsEnabled = !item.FilterActive;
            }
            RaisePropertyChanged(() => VisibleProducts);
        }

        /// <summary>
        /// When an option in a segmented section turns on, the section's other active options are
        /// turned off. Listeners are then told to read VisibleProducts again, and every section
        /// refreshes its visible items.
        /// </summary>
        private void OnFilterChanged(FilterItem item)
        {
            if (item.FilterActive && item.Section.SectionStyle == FilterSectionStyle.SegmentedControl)
            {
                // This is segmented control.  Only one option may be selected at a time (except for the favorites filter).  So if
                // this one got selected, unselect the rest.

                foreach (var otherItem in item.Section.FilterItems.Where(fi => fi.FilterActive && fi != item))
                {
                    otherItem.FilterActive = false;
                }
            }
            RaisePropertyChanged(() => VisibleProducts);
            foreach (var s in FilterSections)
            {
                s.RefreshVisibleFilterItems();
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Reads only the first item of the first favorites section, and returns false before any
        /// sections exist.
        /// </summary>
        public bool IsFavoritesChecked()
        {
            var favoritesSection = FilterSections.FirstOrDefault(s => s.IsFavorites);

            if (favoritesSection == null || favoritesSection.FilterItems.Count == 0)
            {
                return false;
            }

            return favoritesSection.FilterItems.First().FilterActive;
        }

        public bool IsFavorite(int masterProductLineId, string styleKey)
        {
            return Favorites.Any(f => f.Item1 == masterProductLineId && f.Item2 == styleKey);
        }
        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running the cleanup a second time after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by _isDisposed, so repeated calls do nothing; it disposes the product table and
        /// detaches every item's callback, so no item still refers to this manager.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (MainTable != null)
            {
                MainTable.Dispose();
            }

            if (FilterSections != null)
            {
                foreach(var item in FilterSections.SelectMany(f => f.FilterItems))
                {
                    item.OnFilterChanged = null;
                }
            }

            _isDisposed = true;
        }
        #endregion
    }
}
