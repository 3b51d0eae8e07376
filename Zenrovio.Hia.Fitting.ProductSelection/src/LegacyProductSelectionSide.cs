using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Data;
using InspireStringEnums;
using Zenrovio.Translation;
namespace Zenrovio.Hia.Fitting.ProductSelection
{
    public class LegacyProductSelectionSide : ProductSelectionSideBase
    {
        #region Constants & data members
        /// <summary>
        /// The other ear, fixed in the constructor. It is used to fetch the other side from the
        /// parent and refresh its matrices when this side gains its first instrument or is cleared.
        /// </summary>
        private readonly Side m_oppositeSide;
        private readonly ProductSelectionManager m_parent;
        private readonly Side m_side;
        /// <summary>
        /// The image stream and writer are passed by ref to Pictures.GetInstrumentImageLarge, so
        /// that call can replace them. ClearSelectedInstrumentVariables and Dispose close them.
        /// </summary>
        private MemoryStream instrumentImageStream;
        private BinaryWriter instrumentImageWriter;
        /// <summary>
        /// Holds the positive ID of the last chosen product item, because ChooseProductItem flips
        /// negative IDs before storing. WriteXml persists it and ReadXmlElement restores it before
        /// LoadInstrumentConfig replays the choice.
        /// </summary>
        private int m_chosenProductItemID;
        /// <summary>
        /// Maps a selection input key such as "PDI", "VC" or "4T2" to a Hashtable used as a set of
        /// CIRCUITFEATUREPACKAGE IDs; the values are null. It is filled once in the constructor and
        /// read by FilterOutRowsForThisSelectionInput and LoadInstrumentConfig.
        /// </summary>
        private Hashtable m_circuitFeaturePackagesPerSelectionInput;
        private SelectionInputs m_circuitOptions;
        private SelectionInputs m_volumeControls;
        private SelectionInputs m_ricRcvrType;
        /// <summary>
        /// The Stock and Custom inputs are created once and re-added to m_ricRcvrType every time
        /// that list is rebuilt. Their Checked state therefore survives the Clear calls in
        /// SetEnabledStatesOfAllSelectionInputs and LoadInstrumentConfig.
        /// </summary>
        private SelectionInput m_ricRcvrTypeStock;
        private SelectionInput m_ricRcvrTypeCustom;
        /// <summary>
        /// True only while LoadInstrumentConfig runs. Matrix_SelectedChanged passes its negation to
        /// the opposite side, so a load does not make the other side reselect its recommended
        /// matrix.
        /// </summary>
        private bool m_currentlyLoadingConfig;
        private SelectionMatrix2 m_currentTextMatrixShouldReturnThisPrivateMatrix;
        /// <summary>
        /// The instrument rows of the current product item, which every filter in this class
        /// selects from. When no product is chosen it is an empty table that holds only the STYLE
        /// and CIRCUITFEATUREPACKAGE columns.
        /// </summary>
        private DataTable m_instrumentListForCurrentProductItem;
        private bool m_isDirty;
        /// <summary>
        /// The public, selectable matrices. They are rebuilt as fresh SelectionMatrix2 objects from
        /// m_matricesToUseForRanking, and only these carry the Matrix_SelectedChanged handler.
        /// </summary>
        private SelectionMatrices m_matrices;
        private SelectionInputs m_memories;
        /// <summary>
        /// Nesting depth of OkayToChangeState calls. StateChanging is asked only at depth zero, and
        /// StateChanged is raised only when DoneChangingState brings the depth back to zero.
        /// </summary>
        private int m_requestCountToChangeState;
        private string m_selectedInstrumentCircuitDescription;
        private AudiologyInstrumentConfig m_selectedInstrumentConfig;
        private FittingRange m_selectedInstrumentFittingRange;
        private Image m_selectedInstrumentImage;
        private string m_selectedInstrumentProductName;
        /// <summary>
        /// The last key passed to SetSelectedStyleGroup. When the same key comes in again,
        /// SetSelectedStyleGroup skips the rebuild and only recomputes enabled states.
        /// </summary>
        private string m_selectedStyleGroupKey;
        private SelectionInputs m_styleGroups;
        private SelectionInputs m_styles;
        /// <summary>
        /// True only while the cascade runs right after a style group or style change. Only then
        /// does FilterOutRowsForThisSelectionInput apply its default VC and PDI choices, and only
        /// then does SetEnabledStatesOfAllSelectionInputs prefer the 4T2 or 4M memory.
        /// </summary>
        private bool m_styleWasJustSet;
        /// <summary>
        /// Set during LoadInstrumentConfig so that FireSelectedInstrumentChangedEvent neither
        /// raises SelectedInstrumentChanged nor marks the side dirty while the saved config is
        /// replayed.
        /// </summary>
        private bool m_suppressSelectedInstrumentChangedEvent;
        private bool m_suppressSelectionInputCheckedChangedEvents;
        private const string TAG_CIRCUITFEATUREPACKAGEID = "CircuitFeaturePackageID";
        private const string TAG_DESIGNGROUPID = "DesignGroupID";
        private const string TAG_MATRIX = "Matrix";
        private const string TAG_RECEIVERTYPE = "RICReceiverType";
        private const string TAG_PRODUCTFAMILYID = "ProductFamilyID";
        private const string TAG_PRODUCTLINEID = "ProductLineID";
        private const string TAG_PRODUCTLINEINCLUDEID = "ProductLineIncludeID";
        private const string TAG_PRODUCTSELECTIONGROUPITEMID = "ProductSelectionGroupItemID";
        private const string TAG_SERIALIZATIONVERSION = "SerializationVersion";
        private const string TAG_STYLEID = "StyleID";
        private const string TAG_VALUE = "Value";
        /// <summary>
        /// Stores the config that ReadXml last tried to restore. NeedToShowMicroRIC reads its
        /// product family even outside a load, and it starts as Empty.
        /// </summary>
        private AudiologyInstrumentConfig m_attemptedDeserializationInstrumentConfig = AudiologyInstrumentConfig.Empty;
        /// <summary>
        /// Starts true and is set false when the saved catalog edition cannot be read, when the
        /// product is not found, or when the reselected config differs from the saved one.
        /// </summary>
        private bool m_attemptedDeserializationSuccessful = true;
        /// <summary>
        /// The private ranked list, with one SelectionMatrix2 per instrument row left after all
        /// filters. Its Recommended flags are the ones RankMatricesAndSetRecommended sets; the
        /// public list only mirrors them.
        /// </summary>
        private SelectionMatrices m_matricesToUseForRanking = new SelectionMatrices();
        /// <summary>
        /// Defaults to 2, so that a product item ID read without a preceding SerializationVersion
        /// element is not adjusted by the version 1 rule in ReadXmlElement.
        /// </summary>
        private int m_versionOfLastDeserialization = 2;
        /// <summary>
        /// Product family IDs for which options that are disabled and unchecked are removed from
        /// their lists instead of being shown greyed out. ShouldHideUnselectedDisabledOptions also
        /// applies the rule to every family when the parent's CatalogID is 712.
        /// </summary>
        private readonly IEnumerable<int> _hideOptionsProductFamilies = new List<int> {870, 871, 872, 980, 981, 982, 983, 984};
        #endregion

        #region Events
        /// <summary>
        /// A cancelable event raised only by the outermost OkayToChangeState call; a handler that
        /// sets Cancel stops the pending change.
        /// </summary>
        public override event CancelEventHandler StateChanging;
        public override event EventHandler StateChanged;
        public override event EventHandler StyleGroupsListChanged;
        public override event EventHandler StylesListChanged;
        public override event EventHandler VolumeControlsListChanged;
        public override event EventHandler CircuitOptionsListChanged;
        public override event EventHandler MemoryOptionsListChanged;
        public override event EventHandler MatricesListChanged;
        public override event EventHandler ReceiverTypeListChanged;
        public override event EventHandler<InstrumentChangedEventArgs> SelectedInstrumentChanged;
        #endregion

        #region Construction
        /// <summary>
        /// Builds every option collection, precomputes the package sets, and then runs
        /// SetSelectedStyleGroup with an empty key, so that the side starts with every style group
        /// disabled and no style, matrix or instrument.
        /// </summary>
        internal LegacyProductSelectionSide(ProductSelectionManager parent, Side side)
        {
            m_parent = parent;
            m_side = side;
            // Only Right and Left are accepted, because the opposite side must exist; any other
            // Side value throws ArgumentException before any field is set up.
            if (side == Side.Right)
                m_oppositeSide = Side.Left;
            else if (side == Side.Left)
                m_oppositeSide = Side.Right;
            else
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, @"The side parameter can only be Right or Left.  {0} is not allowed.",
                    side));
            }

            // The collections must exist before ClearSelectedInstrumentVariables, AddStyleGroups
            // and SetSelectedStyleGroup run, because those calls add to them or enumerate them.
            m_styleGroups = new SelectionInputs();
            m_styles = new SelectionInputs();
            m_circuitOptions = new SelectionInputs();
            m_volumeControls = new SelectionInputs();
            m_memories = new SelectionInputs();
            m_matrices = new SelectionMatrices();
            m_ricRcvrType = new SelectionInputs();

            // Resets the selected-instrument fields to Empty. No handler can be attached yet, but
            // the call goes through FireSelectedInstrumentChangedEvent, which sets m_isDirty; the
            // last line of the constructor clears that flag again.
            ClearSelectedInstrumentVariables();

            // Each call below stores one key-to-package-set entry.
            // FilterOutRowsForThisSelectionInput looks sets up by SelectionInput.Key, so each
            // option key used elsewhere needs an entry here. A missing key yields a null
            // Hashtable, and the Contains call on it would throw.
            m_circuitFeaturePackagesPerSelectionInput = new Hashtable();
            PrecalculateCircuitFeaturePackagesForSelectionInput(@"PDI", @"CIRCUITFEATURE = 4 or CIRCUITFEATURE = 13");
            PrecalculateCircuitFeaturePackagesForSelectionInput(@"IndCoil", @"CIRCUITFEATURE = 5 or CIRCUITFEATURE = 6 or CIRCUITFEATURE = 12");
            PrecalculateCircuitFeaturePackagesForSelectionInput(@"ATR", @"CIRCUITFEATURE = 6 or CIRCUITFEATURE = 7 or CIRCUITFEATURE = 12");
            // NoVC is the complement: it collects packages that have none of the listed features,
            // whereas the keys around it collect packages that have at least one matching feature
            // row.
            PrecalculateCircuitFeaturePackagesForSelectionInputNotIn(@"NoVC", @"CIRCUITFEATURE in (3, 87, 89, 91, 92, 94, 95)");
            PrecalculateCircuitFeaturePackagesForSelectionInput(@"VC", @"CIRCUITFEATURE = 3");
            PrecalculateCircuitFeaturePackagesForSelectionInput(@"DigVC", @"CIRCUITFEATURE = 87");
            PrecalculateCircuitFeaturePackagesForSelectionInput(@"CapVC", @"CIRCUITFEATURE = 89 or CIRCUITFEATURE = 92 or CIRCUITFEATURE = 94");
            PrecalculateCircuitFeaturePackagesForSelectionInput(@"TouchVC", @"CIRCUITFEATURE = 91");
            PrecalculateCircuitFeaturePackagesForSelectionInput(@"RockerVC", @"CIRCUITFEATURE = 95");
            PrecalculateCircuitFeaturePackagesForSelectionInput(@"1M", @"CIRCUITFEATURE = 8");
            PrecalculateCircuitFeaturePackagesForSelectionInput(@"2M", @"CIRCUITFEATURE = 9");
            // 4M and 4T2 both start from the packages that have feature 11. 4M keeps those that
            // also match the given filter, and 4T2 keeps those that do not.
            PrecalculateCircuitFeaturePackagesFor4M(@"CIRCUITFEATURE in (90, 95)");
            PrecalculateCircuitFeaturePackagesFor4T2(@"CIRCUITFEATURE in (90, 95)");

            // The style groups and memory options are created here with their handlers. Circuit
            // options and volume controls are created later, when SetSelectedStyleGroup reaches
            // SetEnabledStatesOfAllSelectionInputs.
            AddStyleGroups();
            AddMemoryOptions();

            // Stock starts checked and Custom unchecked, and both start disabled.
            // ResetReceiverTypeToDefault restores this same pair of states.
            m_ricRcvrTypeStock = new SelectionInput(this, @"Stock",
                AudiologyTranslator.GetString(AudiologyStringKeys.RICReceiverStockFriendlyName), true, false, @"");
            m_ricRcvrTypeCustom = new SelectionInput(this, @"Custom",
                AudiologyTranslator.GetString(AudiologyStringKeys.RICReceiverCustomFriendlyName), false, false, @"");

            // The first SetSelectedStyleGroup call needs a table to select from. An empty table
            // makes every style group and style come out disabled.
            SetInstrumentListToEmptyDataTable();
            // The stored key is set to a value that differs from the empty string, so that the
            // following SetSelectedStyleGroup call sees a change and runs the full rebuild path.
            m_selectedStyleGroupKey = @"BlahBlahYadaYada";
            SetSelectedStyleGroup(@"");

            foreach (SelectionInput si in m_circuitOptions)
                si.CheckedChanged += SelectionInput_CircuitOption_CheckedChanged;

            m_ricRcvrTypeStock.CheckedChanged += SelectionInput_RICRcvrType_CheckedChanged;
            m_ricRcvrTypeCustom.CheckedChanged += SelectionInput_RICRcvrType_CheckedChanged;

            // The side starts clean, because the setup calls above went through
            // FireSelectedInstrumentChangedEvent, which marks it dirty.
            m_isDirty = false;
        }

        /// <summary>
        /// Runs the DataTable.Select filter over the parent's feature-to-package map and collects
        /// each matching row's package once. For example, rows (feature 4, package 10), (feature
        /// 13, package 10) and (feature 4, package 11) give the set {10, 11} for "PDI".
        /// </summary>
        private void PrecalculateCircuitFeaturePackagesForSelectionInput(string key, string selectClauseFilter)
        {
            DataRow[] rows = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select(selectClauseFilter);
            Hashtable packages = new Hashtable();
            foreach (DataRow row in rows)
            {
                int cfPackage = Convert.ToInt32(row[@"CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                if (!packages.Contains(cfPackage))
                    packages.Add(cfPackage, null);
            }
            m_circuitFeaturePackagesPerSelectionInput.Add(key, packages);
        }

        /// <summary>
        /// Collects every package in the map for which no row matches the filter. For example, if
        /// package 10 has rows for features 3 and 8 and package 11 has only feature 8, the "in (3,
        /// …)" filter hits package 10, so the set is {11}.
        /// </summary>
        private void PrecalculateCircuitFeaturePackagesForSelectionInputNotIn(string key, string selectClauseFilter)
        {
            DataRow[] rows = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select(selectClauseFilter);
            Hashtable packages = new Hashtable();
            // Every row of the whole map is scanned, so each package that appears in the map is
            // tested once per row it owns; the duplicate check keeps the set unique.
            foreach (DataRow ciRow in m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Rows)
            {
                int cfPackage1 = Convert.ToInt32(ciRow[@"CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                bool found = false;
                foreach (DataRow dRow in rows)
                {
                    int cfPackage2 = Convert.ToInt32(dRow[@"CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                    if (cfPackage1 == cfPackage2)
                        found = true;
                }
                if (!found && !packages.Contains(cfPackage1))
                    packages.Add(cfPackage1, null);
            }
            m_circuitFeaturePackagesPerSelectionInput.Add(key, packages);
        }

        /// <summary>
        /// Computes the intersection of two sets: packages with feature 11 and packages that match
        /// selectString. For example, with {20, 21} having feature 11 and {21, 30} matching the
        /// filter, "4M" becomes {21}.
        /// </summary>
        private void PrecalculateCircuitFeaturePackagesFor4M(string selectString)
        {
            DataRow[] newZPInStudiosciFeaturePackages = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select(@"CIRCUITFEATURE = 11");
            DataRow[] setOfCFPackages2 = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select(selectString);
            Hashtable packages = new Hashtable();

            foreach (DataRow row1 in newZPInStudiosciFeaturePackages)
            {
                int cfPackage1 = Convert.ToInt32(row1[@"CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                foreach (DataRow row2 in setOfCFPackages2)
                {
                    int cfPackage2 = Convert.ToInt32(row2[@"CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                    if (cfPackage1 == cfPackage2)
                    {
                        if (!packages.Contains(cfPackage1))
                            packages.Add(cfPackage1, null);
                    }
                }
            }

            m_circuitFeaturePackagesPerSelectionInput.Add(@"4M", packages);
        }

        /// <summary>
        /// Computes the difference of the same two sets used for "4M". With the sets from that
        /// example, {20, 21} minus {21, 30} gives {20} for "4T2", so a package is never in both
        /// sets.
        /// </summary>
        private void PrecalculateCircuitFeaturePackagesFor4T2(string selectString)
        {
            DataRow[] newZPInStudiosciFeaturePackages = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select(@"CIRCUITFEATURE = 11");
            DataRow[] setOfCFPackages2 = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select(selectString);
            Hashtable packages = new Hashtable();

            foreach (DataRow row1 in newZPInStudiosciFeaturePackages)
            {
                int cfPackage1 = Convert.ToInt32(row1[@"CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                bool found = false;

                foreach (DataRow row2 in setOfCFPackages2)
                {
                    int cfPackage2 = Convert.ToInt32(row2[@"CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                    if (cfPackage1 == cfPackage2)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found && !packages.Contains(cfPackage1))
                    packages.Add(cfPackage1, null);
            }

            m_circuitFeaturePackagesPerSelectionInput.Add(@"4T2", packages);
        }
        #endregion

        #region Public properties

        public override bool RaiseStateChangedEvent { get; set; } = true;

        public override WarrantyDuration StandardWarrantyDuration
        {
            // Queries the data object each time it is read, using the selected config's
            // ProductLineIncludeID. If the reader returns no rows, the default WarrantyRanges
            // values come back.
            get { return GetWarrantyDurations(SelectedInstrumentConfig.ProductLineIncludeID).MinimumWarranty; }
        }

        public override WarrantyDuration MaximumWarrantyDuration
        {
            get { return GetWarrantyDurations(SelectedInstrumentConfig.ProductLineIncludeID).MaximumWarranty; }
        }

        public SelectionInputs StyleGroups
        {
            get { return m_styleGroups; }
        }

        public string SelectedInstrumentProductName
        {
            get { return m_selectedInstrumentProductName; }
        }

        public SelectionInputs Styles
        {
            get { return m_styles; }
        }

        public SelectionInputs CircuitOptions
        {
            get { return m_circuitOptions; }
        }

        public SelectionInputs VolumeControls
        {
            get { return m_volumeControls; }
        }

        public SelectionInputs Memories
        {
            get { return m_memories; }
        }

        public override SelectionMatrices Matrices
        {
            get { return m_matrices; }
        }

        public Image SelectedInstrumentImage
        {
            get { return m_selectedInstrumentImage; }
        }

        public override FittingRange SelectedInstrumentFittingRange
        {
            get { return m_selectedInstrumentFittingRange; }
        }

        public override string SelectedInstrumentCircuitDescription
        {
            get { return m_selectedInstrumentCircuitDescription; }
        }

        public override AudiologyInstrumentConfig SelectedInstrumentConfig
        {
            get { return m_selectedInstrumentConfig; }
        }

        public override bool HasSelectedInstrument
        {
            // A side has an instrument exactly when its config differs from
            // AudiologyInstrumentConfig.Empty; ClearSelectedInstrumentVariables is what restores
            // Empty.
            get { return m_selectedInstrumentConfig != AudiologyInstrumentConfig.Empty; }
        }

        public SelectionInputs RICReceiverType
        {
            get { return m_ricRcvrType; }
        }

        public bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        public AudiologyInstrumentConfig AttemptedDeserializationInstrumentConfig
        {
            get { return m_attemptedDeserializationInstrumentConfig; }
        }

        public override bool HasSelection
        {
            get { return HasSelectedInstrument; }
        }

        public override bool AttemptedDeserializationSuccessful
        {
            get { return m_attemptedDeserializationSuccessful; }
        }

        public bool Memory4T2Selected
        {
            // Returns false when the 4T2 option has been removed from the list, because the
            // indexer then yields null.
            get { return m_memories[@"4T2"] != null && m_memories[@"4T2"].Checked; }
        }

        #endregion

        #region Public methods

        /// <summary>Chooses a product item and applies automatic default inputs.</summary>
        public override void ChooseProductItem(int productItemID)
        {
            // Locate the ProductItem so we can ask it whether a product line style has been chosen.
            ProductGroup chosenProductGroup = null;
            // A negative ID asks for the item with the matching positive ID, with the instrument
            // list built without the per-machine group filter. LoadInstrumentConfig relies on this
            // for its second attempt.
            IGroupItem chosenProductItem = null;
            // A negative ID names an ALL-button item; with no ALL group (ID -1) it names the item
            // of its positive ID.
            int lookupID = productItemID < 0 && !m_parent.ProductGroups.Any(g => g.Id == -1) ? -productItemID : productItemID;
            // Searches top-level items and then their sub-items for lookupID. The check after the
            // item loop ends the group loop once a group has produced a match.
            foreach (ProductGroup pg in m_parent.ProductGroups)
            {
                foreach (IGroupItem pi in pg.ProductItems)
                {
                    if (pi.ID == lookupID)
                    {
                        chosenProductGroup = pg;
                        chosenProductItem = pi;
                        break;
                    }
                    if (pi.SubItems != null && pi.SubItems.Count > 0)
                    {
                        foreach (IGroupItem si in pi.SubItems)
                        {
                            if (si.ID == lookupID)
                            {
                                chosenProductGroup = pg;
                                chosenProductItem = si;
                                break;
                            }
                        }
                    }
                }
                if (chosenProductItem != null)
                    break;
            }
            // An unknown ID throws ProductSelectionDeserializedProductNotFoundException;
            // LoadInstrumentConfig catches this type and records a failed deserialization.
            if (chosenProductItem == null)
            {
                throw new ProductSelectionDeserializedProductNotFoundException(
                    string.Format(CultureInfo.InvariantCulture,
                        @"You cannot choose the ProductItem with ID of {0} because it does not exist.",
                        productItemID));
            }

            // The product item is treated as read-only if the productItemID was negative.
            bool treatProductItemAsReadOnly = false;
            // From here on the ID is positive; the flag remembers that the show-all instrument
            // query is wanted.
            if (productItemID < 0)
            {
                productItemID *= -1;
                treatProductItemAsReadOnly = true;
            }

            // If a StateChanging handler cancels, nothing is cleared or rebuilt, and
            // DoneChangingState is not called, because the counter was not raised.
            if (OkayToChangeState())
            {
                try
                {
                    // Clear everything first; from here on productItemID refers to the newly chosen product item.
                    ClearSelection();

                    // Stored after ClearSelection, which does not touch this field, so that
                    // WriteXml later writes the item chosen here.
                    m_chosenProductItemID = productItemID;

                    // Get the list of instruments that match the product item chosen.
                    int[] listOfAudInstGroupIdsReadByThisMachine = ProductSelectionManager.GetListOfAudInstGroupIDsReadByThisMachine(false);
                    if (ProductSelectionManager.ProductsReadOnlyForUnitTests != null)
                        listOfAudInstGroupIdsReadByThisMachine = ProductSelectionManager.ProductsReadOnlyForUnitTests;

                    if (treatProductItemAsReadOnly)
                    {
                        // The read-only path passes no group list, so instruments that are not
                        // readable on this machine can still appear.
                        m_instrumentListForCurrentProductItem = m_parent.m_dataObject.GetAllInstrumentsPerProductItem_ShowAll(m_parent.m_catalogID, productItemID);
                    }
                    else
                    {
                        m_instrumentListForCurrentProductItem = m_parent.m_dataObject.GetAllInstrumentsPerProductItem(m_parent.m_catalogID, productItemID,
                            listOfAudInstGroupIdsReadByThisMachine);
                    }
                    // For one specific target audience, rows whose STYLE is one of the two listed
                    // style values are removed before any filtering, so those styles cannot enable
                    // a style or style group.
                    if (TranslationManager.TargetAudience == @"Zenrovio Canada French")
                    {
                        List<DataRow> rowsToRemove = new List<DataRow>();
                        foreach (DataRow dr in m_instrumentListForCurrentProductItem.Rows)
                        {
                            int style = Convert.ToInt32(dr["STYLE"], CultureInfo.InvariantCulture);
                            if (style == (int) Style.Davinci675 || style == (int) Style.Davinci13)
                                rowsToRemove.Add(dr);
                        }
                        foreach (DataRow removeRow in rowsToRemove)
                        {
                            m_instrumentListForCurrentProductItem.Rows.Remove(removeRow);
                        }
                    }

                    // Starts from the group's StyleGroupFilterKey. The listed product item IDs
                    // force the "RIC" group, and for another target audience two further IDs force
                    // "Custom".
                    string defaultKey = chosenProductGroup.StyleGroupFilterKey;
                    if (productItemID == 88
                        || productItemID == 89
                        || productItemID == 93
                        || productItemID == 94)
                    {
                        defaultKey = @"RIC";
                    }

                    if (TranslationManager.TargetAudience == @"Silvertone")
                    {
                        if (productItemID == 74 || productItemID == 75)
                        {
                            defaultKey = @"Custom";
                        }
                    }

                    // SetSelectedStyleGroup runs the whole cascade down to the ranked matrices.
                    // Resetting the receiver type afterwards checks Stock, and that can reach
                    // SelectionInput_RICRcvrType_CheckedChanged, which reruns the cascade.
                    SetSelectedStyleGroup(defaultKey);
                    ResetReceiverTypeToDefault();
                }
                finally
                {
                    // The finally block keeps the counter balanced, so a throw from the cascade
                    // still ends with DoneChangingState.
                    DoneChangingState();
                }
            }
        }

        /// <summary>Used for selecting a StyleGroup and having the rest of the class values fall into place correctly.</summary>
        /// <param name="styleGroupKey"></param>
        private void SetSelectedStyleGroup(string styleGroupKey)
        {
            // styleChanged is true only when the key differs from the stored one. Without a
            // change, only the enabled-state recompute further down runs.
            bool styleChanged = false;
            if (m_selectedStyleGroupKey != styleGroupKey)
            {
                m_selectedStyleGroupKey = styleGroupKey;
                bool enableAllSelectionInputs = true;
                bool selectDefaultStyleKey = true;
                // An empty key means no group is chosen. Every style group is then disabled, no
                // style is checked by default, and GetStyleKeysPerStyleGroup returns no style
                // keys, so m_styles ends up empty.
                if (styleGroupKey == @"")
                {
                    enableAllSelectionInputs = false;
                    selectDefaultStyleKey = false;
                }

                // Puts back, at their fixed positions, any style groups that
                // RemoveDisabledAndUncheckedStyleGroups took out during an earlier pass.
                AddStyleGroups();

                // Enable/disable the style groups depending on what the database holds for this product item.
                foreach (SelectionInput styleGroup in m_styleGroups)
                {
                    // When the parent shows only stock items, the Custom group is disabled
                    // whatever rows exist.
                    if (m_parent.m_onlyShowStockItems && enableAllSelectionInputs && styleGroup.Key == @"Custom")
                    {
                        styleGroup.SetEnabled(false);
                    }
                    else if (!enableAllSelectionInputs)
                    {
                        styleGroup.SetEnabled(false);
                    }
                    else
                    {
                        // A group is enabled when any of its style keys selects at least one row.
                        // For example, BTE covers BTE 312, BTE 13 and BTE 675, so rows with only a
                        // BTE 13 style ID still enable BTE.
                        bool styleGroupAvailable = false;
                        foreach (String styleKey in GetStyleKeysPerStyleGroup(styleGroup.Key))
                        {
                            string selectClauseFilter = GetDataTableSelectionClauseForStyleKey(styleKey, NeedToShowMicroRIC());
                            DataRow[] rows = m_instrumentListForCurrentProductItem.Select(selectClauseFilter);
                            if (rows.Length > 0)
                            {
                                styleGroupAvailable = true;
                                break;
                            }
                        }
                        styleGroup.SetEnabled(styleGroupAvailable);
                    }
                }

                // Make sure that one of the enabled radio buttons gets checked.
                bool styleGroupFound = false;
                // If the requested group is absent or disabled, the first enabled group replaces
                // it. If no group is enabled, the requested key stays, while
                // m_selectedStyleGroupKey keeps the requested key either way.
                foreach (SelectionInput styleGroup in m_styleGroups)
                {
                    if (styleGroup.Key == styleGroupKey && styleGroup.Enabled)
                    {
                        styleGroupFound = true;
                        break;
                    }
                }
                if (!styleGroupFound)
                {
                    foreach (SelectionInput styleGroup in m_styleGroups)
                    {
                        if (styleGroup.Enabled)
                        {
                            styleGroupKey = styleGroup.Key;
                            break;
                        }
                    }
                }

                // The other groups are unchecked first. The chosen one is then checked with the
                // handlers suppressed, so SelectionInput_StyleGroup_CheckedChanged does not call
                // back into this method.
                foreach (SelectionInput styleGroup in m_styleGroups)
                {
                    if (styleGroup.Key != styleGroupKey)
                        styleGroup.Checked = false;
                }
                foreach (SelectionInput styleGroup in m_styleGroups)
                {
                    if (styleGroup.Key == styleGroupKey)
                    {
                        m_suppressSelectionInputCheckedChangedEvents = true;
                        try
                        {
                            styleGroup.Checked = true;
                        }
                        finally
                        {
                            m_suppressSelectionInputCheckedChangedEvents = false;
                        }
                    }
                }

                // Groups are hidden only when every row's product family hides options. The
                // Rows.Count guard stops an empty table, which leaves the flag true, from removing
                // anything.
                bool allProductFamiliesHideUnselectedDisabledOptions = true;
                foreach (DataRow dr in m_instrumentListForCurrentProductItem.Rows)
                {
                    int productFamily = Convert.ToInt32(dr[@"PRODUCTFAMILY"], CultureInfo.InvariantCulture);
                    if (!ShouldHideUnselectedDisabledOptions(productFamily))
                        allProductFamiliesHideUnselectedDisabledOptions = false;
                }

                if (m_instrumentListForCurrentProductItem.Rows.Count > 0
                    & allProductFamiliesHideUnselectedDisabledOptions && enableAllSelectionInputs)
                    RemoveDisabledAndUncheckedStyleGroups();

                // Create the list of Styles available in the database for the chosen style group.
                foreach (SelectionInput style in m_styles)
                {
                    // Handlers are detached before the list is cleared, so the discarded style
                    // inputs can no longer call SelectionInput_Style_CheckedChanged.
                    style.CheckedChanged -= SelectionInput_Style_CheckedChanged;
                }
                m_styles.Clear();
                string defaultKey;
                string backupDefaultKey;
                // defaultKey is checked when it has rows. backupDefaultKey is used only if
                // defaultKey did not make it into the list; only RIC has a backup.
                String[] styleKeys = GetStyleKeysPerStyleGroup(styleGroupKey, out defaultKey, out backupDefaultKey);
                foreach (String ssi in styleKeys)
                {
                    string selectClauseFilter = GetDataTableSelectionClauseForStyleKey(ssi, NeedToShowMicroRIC());
                    DataRow[] rows = m_instrumentListForCurrentProductItem.Select(selectClauseFilter);
                    if (rows.Length > 0 || !enableAllSelectionInputs)
                    {
                        // IIC is left out while the inputs are disabled, but it is listed like the
                        // other styles once a group is active and it has rows.
                        if (ssi != @"IIC" || enableAllSelectionInputs)
                        {
                            bool chosen = selectDefaultStyleKey && ssi == defaultKey;
                            SelectionInput si = CreateStyleSelectionInputObject(ssi, chosen, enableAllSelectionInputs);
                            si.CheckedChanged += SelectionInput_Style_CheckedChanged;
                            m_styles.Add(si);
                        }
                    }
                }
                // For example, in the RIC group with no RIC 13 rows, RIC 312 (or microRIC 312) is
                // checked instead. Its handler is detached meanwhile, so SetSelectedVolumeControl
                // is not triggered from here.
                if (m_styles[defaultKey] == null && m_styles[backupDefaultKey] != null)
                {
                    m_styles[backupDefaultKey].CheckedChanged -= SelectionInput_Style_CheckedChanged;
                    m_styles[backupDefaultKey].Checked = true;
                    m_styles[backupDefaultKey].CheckedChanged += SelectionInput_Style_CheckedChanged;
                }
                // The volume controls are rebuilt as six fresh unchecked, disabled inputs; the
                // cascade below then decides which of them are enabled.
                InitializeVolumeControls();

                styleChanged = true;
            }

            // Enable/disable whatever input choices now need to be enabled/disabled.
            m_suppressSelectionInputCheckedChangedEvents = true;
            m_styleWasJustSet = true;
            try
            {
                SetEnabledStatesOfAllSelectionInputs();
            }
            finally
            {
                m_suppressSelectionInputCheckedChangedEvents = false;
                m_styleWasJustSet = false;
            }

            // The list-changed events fire only when the lists were rebuilt, while the property
            // change notifications below fire on every call.
            if (styleChanged)
            {
                if (StyleGroupsListChanged != null)
                    StyleGroupsListChanged(this, EventArgs.Empty);
                if (StylesListChanged != null)
                    StylesListChanged(this, EventArgs.Empty);
                if (VolumeControlsListChanged != null)
                    VolumeControlsListChanged(this, EventArgs.Empty);
                if (CircuitOptionsListChanged != null)
                    CircuitOptionsListChanged(this, EventArgs.Empty);
                if (MemoryOptionsListChanged != null)
                    MemoryOptionsListChanged(this, EventArgs.Empty);
            }
            this.RaisePropertyChanged(() => StyleGroups);
            this.RaisePropertyChanged(() => Styles);
            this.RaisePropertyChanged(() => VolumeControls);
            this.RaisePropertyChanged(() => CircuitOptions);
            this.RaisePropertyChanged(() => Memories);
            this.RaisePropertyChanged(() => RICReceiverType);
        }

        /// <summary>
        /// Runs the filter cascade over the current rows: style, then circuit options, then volume
        /// control, then memory, then receiver type. Along the way it sets each input's enabled and
        /// checked state, and at the end it re-ranks the matrices if the surviving rows changed.
        /// Every caller in this class sets m_suppressSelectionInputCheckedChangedEvents before
        /// calling, so the Checked assignments inside do not re-enter.
        /// </summary>
        private void SetEnabledStatesOfAllSelectionInputs()
        {
            if (m_instrumentListForCurrentProductItem != null)
            {
                // The list of instruments is filtered by the chosen Style first.
                DataRow[] startingRows = null;
                DataRow[] startingRowsIgnoreStyles = null;
                // Each style is enabled when its filter selects rows and is disabled and unchecked
                // otherwise. startingRows becomes the rows of the last checked style, and
                // startingRowsIgnoreStyles keeps the rows of the first enabled one.
                foreach (SelectionInput si in m_styles)
                {
                    string selectClauseFilter = GetDataTableSelectionClauseForStyleKey(si.Key, NeedToShowMicroRIC());
                    DataRow[] rows = m_instrumentListForCurrentProductItem.Select(selectClauseFilter);

                    if (rows.Length == 0)
                    {
                        si.SetEnabled(false);
                        si.Checked = false;
                    }
                    else
                    {
                        si.SetEnabled(true);
                        if (startingRowsIgnoreStyles == null)
                        {
                            // Remember the rows of the first enabled style in case no checked style picks any rows.
                            startingRowsIgnoreStyles = rows;
                        }
                    }
                    if (si.Checked)
                    {
                        startingRows = rows;
                    }
                }
                // If no style is checked, the first enabled style is checked and its rows are
                // used. If no style has rows at all, filtering continues with an empty array, so
                // every later option ends up disabled.
                if (startingRows == null)
                {
                    if (startingRowsIgnoreStyles != null)
                    {
                        // Check the first enabled Style and use its rows.
                        foreach (SelectionInput si in m_styles)
                        {
                            if (si.Enabled)
                            {
                                si.Checked = true;
                                startingRows = startingRowsIgnoreStyles;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // There are no rows at all in this data table
                        startingRows = new DataRow[0];
                    }
                }

                // Add the CircuitOptions if needed.
                AddCircuitOptionsIfNeeded();

                // The list of instruments is filtered by the circuit options second.
                List<DataRow> ListOfSelectedMatrices = new List<DataRow>(startingRows);
                // The circuit options narrow the rows one after another: a checked option keeps
                // the rows whose package is in its set, and an unchecked one keeps the rest. For
                // example, if 20 rows remain and 8 have PDI packages, an unchecked PDI passes 12
                // rows on to IndCoil.
                foreach (SelectionInput si in m_circuitOptions)
                {
                    ListOfSelectedMatrices = FilterOutRowsForThisSelectionInput(ListOfSelectedMatrices, si);
                }

                bool allProductFamiliesHideUnselectedDisabledOptions = true;
                foreach (DataRow dr in m_instrumentListForCurrentProductItem.Rows)
                {
                    int productFamily = Convert.ToInt32(dr[@"PRODUCTFAMILY"], CultureInfo.InvariantCulture);
                    if (!ShouldHideUnselectedDisabledOptions(productFamily))
                        allProductFamiliesHideUnselectedDisabledOptions = false;
                }
                // Only the three circuit options are pruned here, and only when the table has rows
                // and every family hides disabled, unchecked options.
                if (m_instrumentListForCurrentProductItem.Rows.Count > 0
                    & allProductFamiliesHideUnselectedDisabledOptions)
                {
                    RemoveCircuitOptionIfDisabledAndNotChecked(@"PDI");
                    RemoveCircuitOptionIfDisabledAndNotChecked(@"IndCoil");
                    RemoveCircuitOptionIfDisabledAndNotChecked(@"ATR");
                }

                // Tell those who care to update the circuit options list.
                if (CircuitOptionsListChanged != null)
                    CircuitOptionsListChanged(this, EventArgs.Empty);
                this.RaisePropertyChanged(() => CircuitOptions);

                // Add the VolumeControls if needed.
                if (m_volumeControls[@"NoVC"] == null)
                    AddNoVolumeControl();
                // These re-add any volume control that an earlier pass removed, so every volume
                // control is evaluated against the current rows again.
                if (m_volumeControls[@"VC"] == null)
                    AddStdVolumeControl();
                if (m_volumeControls[@"DigVC"] == null)
                    AddDigVolumeControl();
                if (m_volumeControls[@"CapVC"] == null)
                    AddCapVolumeControl();
                if (m_volumeControls[@"TouchVC"] == null)
                    AddTouchVolumeControl();
                if (m_volumeControls[@"RockerVC"] == null)
                    AddRockerVolumeControl();

                // Every volume control is tested against the same post-circuit list. The call for
                // an unchecked control only updates its enabled and checked state; the checked
                // control supplies the narrowed list.
                List<DataRow> listAfterCircuitOptions = ListOfSelectedMatrices;

                SelectionInput chosenVolumeControl = null;
                foreach (SelectionInput si in m_volumeControls)
                {
                    FilterOutRowsForThisSelectionInput(listAfterCircuitOptions, si);
                    if (si.Checked)
                    {
                        ListOfSelectedMatrices = FilterOutRowsForThisSelectionInput(listAfterCircuitOptions, si);
                        chosenVolumeControl = si;
                    }
                }

                // Disabled, unchecked volume controls are removed whenever rows exist, whatever
                // the product family. If none ended up checked, the first remaining one is checked
                // and its filtered rows are used.
                if (m_instrumentListForCurrentProductItem.Rows.Count > 0)
                {
                    RemoveVolumeControlIfDisabledAndNotChecked(@"NoVC");
                    RemoveVolumeControlIfDisabledAndNotChecked(@"VC");
                    RemoveVolumeControlIfDisabledAndNotChecked(@"DigVC");
                    RemoveVolumeControlIfDisabledAndNotChecked(@"CapVC");
                    RemoveVolumeControlIfDisabledAndNotChecked(@"TouchVC");
                    RemoveVolumeControlIfDisabledAndNotChecked(@"RockerVC");

                    if (chosenVolumeControl == null)
                    {
                        foreach (SelectionInput si in m_volumeControls)
                        {
                            si.Checked = true;
                            ListOfSelectedMatrices = FilterOutRowsForThisSelectionInput(listAfterCircuitOptions, si);
                            break;
                        }
                    }
                }

                // Now filter the matrix list based on the Memory Options chosen.
                List<DataRow> listAfterVolumeControlChosen = ListOfSelectedMatrices;
                List<DataRow> listAfterMemoryOptions = null;
                // ResetMemoryOptions re-adds any memory options removed by an earlier pass, so
                // that each option can become enabled again.
                ResetMemoryOptions();
                // Each memory option filters the list that remained after the volume control step.
                // listAfterMemoryOptions takes the result of a checked option, while
                // ListOfSelectedMatrices ends up holding the result of the last option tested.
                foreach (SelectionInput si in m_memories)
                {
                    ListOfSelectedMatrices = FilterOutRowsForThisSelectionInput(listAfterVolumeControlChosen, si);
                    if (si.Checked)
                    {
                        listAfterMemoryOptions = ListOfSelectedMatrices;
                    }
                }
                // If no memory option is checked, the first enabled one is checked and filters the
                // rows. If none is enabled, listAfterMemoryOptions stays null and the last tested
                // result is used further down.
                if (listAfterMemoryOptions == null) // Then none of the memories was checked
                {
                    SelectionInput enabledMemory = m_memories.FirstOrDefault(memory => memory.Enabled);
                    if (enabledMemory != null)
                    {
                        enabledMemory.Checked = true;
                        listAfterMemoryOptions = FilterOutRowsForThisSelectionInput(listAfterVolumeControlChosen, enabledMemory);
                    }
                }

                bool allProductFamiliesHideUnselectedDisabledOptions2 = true;
                foreach (DataRow dr in m_instrumentListForCurrentProductItem.Rows)
                {
                    int productFamily = Convert.ToInt32(dr[@"PRODUCTFAMILY"], CultureInfo.InvariantCulture);
                    if (!ShouldHideUnselectedDisabledOptions(productFamily))
                        allProductFamiliesHideUnselectedDisabledOptions2 = false;
                }
                if (m_instrumentListForCurrentProductItem.Rows.Count > 0
                    & allProductFamiliesHideUnselectedDisabledOptions2)
                {
                    RemoveDisabledAndUncheckedMemoryOptions();
                }

                // This runs only right after a style change, in catalog 18, and for product items
                // other than 38. It prefers 4T2, then 4M, and unchecks every other memory option
                // so that exactly one stays checked.
                if (m_styleWasJustSet && m_parent.m_catalogID == 18 && m_chosenProductItemID != 38)
                {
                    if (m_memories[@"4T2"] != null && m_memories[@"4T2"].Enabled)
                    {
                        // Pick the 4T2 memory option.
                        m_memories[@"4T2"].Checked = true;
                        listAfterMemoryOptions = FilterOutRowsForThisSelectionInput(listAfterVolumeControlChosen, m_memories[@"4T2"]);
                        // Deselect all the other options
                        foreach (SelectionInput memory in m_memories.Where(item => item.Key != @"4T2"))
                        {
                            memory.Checked = false;
                        }
                    }
                    else if (m_memories[@"4M"] != null && m_memories[@"4M"].Enabled)
                    {
                        // Pick the 4M memory option.
                        m_memories[@"4M"].Checked = true;
                        listAfterMemoryOptions = FilterOutRowsForThisSelectionInput(listAfterVolumeControlChosen, m_memories[@"4M"]);
                        // Deselect all the other options
                        foreach (SelectionInput memory in m_memories.Where(item => item.Key != @"4M"))
                        {
                            memory.Checked = false;
                        }
                    }
                }

                // Tell those who care to update the memory options list.
                if (MemoryOptionsListChanged != null)
                    MemoryOptionsListChanged(this, EventArgs.Empty);
                this.RaisePropertyChanged(() => Memories);

                // Offer the receiver type choice for RIC styles and filter the rows by it.
                List<DataRow> possibleInstrumentsPicked1 = listAfterMemoryOptions ?? ListOfSelectedMatrices;
                // Clearing the list removes the shared Stock and Custom inputs from it but keeps
                // their Checked state; they are added back only when the first remaining row has a
                // RIC style.
                m_ricRcvrType.Clear();
                if (possibleInstrumentsPicked1.Count > 0)
                {
                    bool enableReceiverTypeChoice = false;
                    // Only the first remaining row's STYLE decides whether the receiver choice
                    // applies. Stock keeps RECEIVERTYPE 1 and Custom keeps 2, and rows with no
                    // receiver type pass both filters; with neither checked, rows sharing a gain
                    // and peak output are collapsed to one.
                    if ((int) possibleInstrumentsPicked1[0][possibleInstrumentsPicked1[0].Table.Columns[@"STYLE"].Ordinal] == (int) Style.RIC10
                        || (int) possibleInstrumentsPicked1[0][possibleInstrumentsPicked1[0].Table.Columns[@"STYLE"].Ordinal] == (int) Style.RIC312
                        || (int) possibleInstrumentsPicked1[0][possibleInstrumentsPicked1[0].Table.Columns[@"STYLE"].Ordinal] == (int) Style.RIC13)
                    {
                        enableReceiverTypeChoice = true;
                        m_ricRcvrType.Add(m_ricRcvrTypeStock);
                        m_ricRcvrType.Add(m_ricRcvrTypeCustom);
                        if (m_ricRcvrType[@"Stock"].Checked)
                        {
                            listAfterMemoryOptions = FilterOutRowsForRICReceiverTypeSelectionInput(possibleInstrumentsPicked1, 1);
                        }
                        else if (m_ricRcvrType[@"Custom"].Checked)
                        {
                            listAfterMemoryOptions = FilterOutRowsForRICReceiverTypeSelectionInput(possibleInstrumentsPicked1, 2);
                        }
                        else
                        {
                            listAfterMemoryOptions = FilterOutRowsForDuplicateMatrices(possibleInstrumentsPicked1);
                        }
                    }
                    foreach (SelectionInput si in m_ricRcvrType)
                    {
                        si.SetEnabled(enableReceiverTypeChoice);
                    }
                }
                // This event is raised on every pass, because the receiver list was cleared and
                // possibly rebuilt above even when its contents are the same.
                if (ReceiverTypeListChanged != null)
                    ReceiverTypeListChanged(this, EventArgs.Empty);

                // Build the list of matrices for the remaining instruments.
                SelectionMatrices newSMs = new SelectionMatrices();
                // listAfterMemoryOptions is null only when no memory option could be checked and
                // no receiver filter ran, which leaves the new matrix list empty.
                if (listAfterMemoryOptions != null)
                {
                    foreach (DataRow dr in listAfterMemoryOptions)
                    {
                        SelectionMatrix2 sm = new SelectionMatrix2(this, dr);
                        newSMs.Add(sm);
                    }
                }

                // If the list differs from the current one, re-rank the matrices and set the new "Recommended" Matrix.
                bool isNewMatrixListDifferent = false;
                // The lists differ when their counts differ, when a RIC instrument's selected
                // receiver type no longer matches the Stock checkbox, or when a position holds a
                // different HEARINGINSTRUMENTID or CIRCUITFEATUREPACKAGE. The comparison goes
                // position by position, so a reordering also counts as a change.
                if (m_matricesToUseForRanking.Count != newSMs.Count)
                {
                    isNewMatrixListDifferent = true;
                }
                if (!isNewMatrixListDifferent)
                {
                    if (SelectedInstrumentConfig.Style == Style.RIC10
                        || SelectedInstrumentConfig.Style == Style.RIC13
                        || SelectedInstrumentConfig.Style == Style.RIC312
                        )
                    {
                        RICReceiverTypeEnum selectedRICReceiverType = m_ricRcvrTypeStock.Checked ? RICReceiverTypeEnum.StockReceiver : RICReceiverTypeEnum.CustomReceiver;
                        if (m_selectedInstrumentConfig.RICReceiverType != selectedRICReceiverType)
                            isNewMatrixListDifferent = true;
                    }
                }
                if (!isNewMatrixListDifferent)
                {
                    for (int i = 0; i < m_matricesToUseForRanking.Count; i++)
                    {
                        int hearingInstrumentID1 = Convert.ToInt32(m_matricesToUseForRanking[i].InstrumentDataThisMatrixRepresents[@"HEARINGINSTRUMENTID"], CultureInfo.InvariantCulture);
                        int hearingInstrumentID2 = Convert.ToInt32(newSMs[i].InstrumentDataThisMatrixRepresents[@"HEARINGINSTRUMENTID"], CultureInfo.InvariantCulture);

                        int circuitFeaturePackage1 = Convert.ToInt32(m_matricesToUseForRanking[i].InstrumentDataThisMatrixRepresents[@"CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                        int circuitFeaturePackage2 = Convert.ToInt32(newSMs[i].InstrumentDataThisMatrixRepresents[@"CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);

                        if (hearingInstrumentID1 != hearingInstrumentID2 || circuitFeaturePackage1 != circuitFeaturePackage2)
                        {
                            isNewMatrixListDifferent = true;
                            break;
                        }
                    }
                }

                // Re-ranking and rebuilding happen only when the list changed. This keeps the
                // user's current matrix selection when a click leaves the same rows; the rebuild
                // passes null, so the new recommended matrix is selected.
                if (isNewMatrixListDifferent)
                {
                    m_matricesToUseForRanking = newSMs;
                    RankMatricesAndSetRecommended();
                    ReloadPublicMatricesListFromPrivateMatricesList(null);
                }
            }
        }

        /// <summary>
        /// Joins the style IDs for the key into an "or" filter. For example, a key with two style
        /// IDs gives "Style = a or Style = b". The two RIC 312 keys share one style ID, and when
        /// microRIC is shown the package clause splits them: package 312 or 318 goes to microRIC
        /// 312 and any other package to RIC 312.
        /// </summary>
        private static string GetDataTableSelectionClauseForStyleKey(string styleKey, bool supportMicroRIC)
        {
            string filterString = @"";
            foreach (int styleID in LookupStyleIDsPerStyleKey(styleKey))
            {
                if (filterString.Length > 0)
                    filterString += @" or ";
                filterString += @"Style = " + styleID.ToString(CultureInfo.InvariantCulture);
            }
            if (supportMicroRIC)
            {
                if (styleKey == @"RIC 312")
                {
                    filterString += @" and not CIRCUITFEATUREPACKAGE IN (312, 318)";
                }
                else if (styleKey == @"microRIC 312")
                {
                    filterString += @" and CIRCUITFEATUREPACKAGE IN (312, 318)";
                }
            }
            return filterString;
        }

        private bool ShouldHideUnselectedDisabledOptions(int productFamilyID)
        {
            // Options are hidden for the families listed in _hideOptionsProductFamilies, and for
            // every family when the parent's CatalogID is 712.
            return _hideOptionsProductFamilies.Contains(productFamilyID) || m_parent.CatalogID == 712;
        }

        private string[] GetStyleKeysPerStyleGroup(string styleGroupKey)
        {
            string defaultKey;
            string backupDefaultKey;
            return GetStyleKeysPerStyleGroup(styleGroupKey, out defaultKey, out backupDefaultKey);
        }

        /// <summary>
        /// The returned keys must be known to LookupStyleIDsPerStyleKey and
        /// CreateStyleSelectionInputObject, which throw on any other key. An unknown group key
        /// throws AudiologyException here.
        /// </summary>
        private string[] GetStyleKeysPerStyleGroup(string styleGroupKey, out string defaultKey, out string backupDefaultKey)
        {
            // These keys are passed into the LookupStyleID method below; they cannot just be arbitrary strings.
            switch (styleGroupKey)
            {
                case @"Custom":
                    // The Custom group defaults to CIC, except in the catalog identified by
                    // VELRADEX_CATALOG_ID, where it defaults to ITC.
                    if (m_parent.CatalogID != VELRADEX_CATALOG_ID)
                        defaultKey = @"CIC";
                    else
                        defaultKey = @"ITC";
                    backupDefaultKey = @"";

                    return new String[] {
                        @"IIC", @"CIC", @"Mini ITC", @"ITC", @"Half Shell", @"Low Profile",
                        @"ITE"
                    };
                case @"BTE":
                    defaultKey = @"BTE 312";
                    backupDefaultKey = @"";
                    return new String[] {@"BTE 312", @"BTE 13", @"BTE 675"};
                case @"OTE":
                    defaultKey = @"OTE 312";
                    backupDefaultKey = @"";
                    return new String[] {@"OTE 312", @"OTE 10"};
                case @"RIC":
                    defaultKey = @"RIC 13";
                    backupDefaultKey = @"RIC 312";
                    // The microRIC 312 key is offered, and becomes the backup default, only when
                    // NeedToShowMicroRIC finds the two package variants in the current rows.
                    if (NeedToShowMicroRIC())
                    {
                        backupDefaultKey = @"microRIC 312";
                        return new String[] {@"RIC 10", @"microRIC 312", @"RIC 312", @"RIC 13"};
                    }
                    else
                    {
                        return new String[] {@"RIC 10", @"RIC 312", @"RIC 13"};
                    }
                case @"":
                    // This is the condition when no StyleGroup is selected.
                    defaultKey = @"";
                    backupDefaultKey = @"";
                    return new String[0];
                default:
                    throw new AudiologyException(@"StyleGroup of '" + styleGroupKey + @"' is invalid.  Style Keys cannot be generated.");
            }
        }

        private SelectionInput CreateStyleSelectionInputObject(string styleKey, bool checkedState, bool enabledState)
        {
            // Maps a style key to a SelectionInput with its translated label and tooltip. The key
            // string passed in becomes the input's Key, which later lookups by key depend on.
            switch (styleKey)
            {
                case @"IIC":
                    return new SelectionInput(this, @"IIC",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyIIC),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyIICToolTip));
                case @"CIC":
                    return new SelectionInput(this, @"CIC",
                    AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyCIC),
                    checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyCICToolTip));
                case @"Mini ITC":
                    return new SelectionInput(this, @"Mini ITC",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyMiniITC),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyMiniITCToolTip));
                case @"ITC":
                    return new SelectionInput(this, @"ITC",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyITC),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyITCToolTip));
                case @"Half Shell":
                    return new SelectionInput(this, @"Half Shell",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyHalfShell),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyHalfShellToolTip));
                case @"Low Profile":
                    return new SelectionInput(this, @"Low Profile",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyLowProfile),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyLowProfileToolTip));
                case @"ITE":
                    return new SelectionInput(this, @"ITE",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyITE),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyITEToolTip));
                case @"BTE 312":
                    return new SelectionInput(this, @"BTE 312",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyBTE312),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyBTE312ToolTip));
                case @"BTE 13":
                    return new SelectionInput(this, @"BTE 13",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyBTE13),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyBTE13ToolTip));
                case @"BTE 675":
                    return new SelectionInput(this, @"BTE 675",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyBTE675),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyBTE675ToolTip));
                case @"OTE 10":
                    return new SelectionInput(this, @"OTE 10",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyOTE10),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyOTE10ToolTip));
                case @"OTE 312":
                    return new SelectionInput(this, @"OTE 312",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyOTE312),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyOTE312ToolTip));
                case @"RIC 10":
                    return new SelectionInput(this, @"RIC 10",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyNCIStockCIC),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyNCIStockCICToolTip));
                case @"RIC 312":
                    return new SelectionInput(this, @"RIC 312",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyRIC312),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyRIC312ToolTip));
                case @"microRIC 312":
                    return new SelectionInput(this, @"microRIC 312",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyMicroRIC312),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyMicroRIC312ToolTip));
                case @"RIC 13":
                    return new SelectionInput(this, @"RIC 13",
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyRIC13),
                        checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleKeyRIC13ToolTip));
                default:
                    throw new AudiologyException(@"Style of '" + styleKey + @"' is invalid.  Style object cannot be created.");
            }
        }

        /// <summary>
        /// BTE 13 and BTE 675 each match two style IDs. RIC 312 and microRIC 312 map to the same
        /// ID, so only the package clause in GetDataTableSelectionClauseForStyleKey tells them
        /// apart.
        /// </summary>
        private static int[] LookupStyleIDsPerStyleKey(string styleKey)
        {
            switch (styleKey)
            {
                case @"IIC":
                    return new int[] {(int) Style.IIC};
                case @"CIC":
                    return new int[] {(int) Style.CIC};
                case @"Mini ITC":
                    return new int[] {(int) Style.MiniITC};
                case @"ITC":
                    return new int[] {(int) Style.ITC};
                case @"Half Shell":
                    return new int[] {(int) Style.HalfShell};
                case @"Low Profile":
                    return new int[] {(int) Style.LowProfile};
                case @"ITE":
                    return new int[] {(int) Style.ITE};
                case @"BTE 13":
                    return new int[] {(int) Style.BTE13, (int)Style.Davinci13};
                case @"BTE 312":
                    return new int[] {(int) Style.BTE312};
                case @"BTE 675":
                    return new int[] {(int) Style.BTE675, (int) Style.Davinci675};
                case @"OTE 10":
                    return new int[] {(int) Style.OTE10};
                case @"OTE 312":
                    return new int[] {(int) Style.OTE312};
                case @"RIC 10":
                    return new int[] {(int) Style.RIC10};
                case @"RIC 312":
                    return new int[] {(int) Style.RIC312};
                case @"microRIC 312":
                    return new int[] {(int) Style.RIC312};
                case @"RIC 13":
                    return new int[] {(int) Style.RIC13};
                default:
                    throw new AudiologyException(@"Do not know how to filter Styles based on the key of '" + styleKey + @"'.");
            }
        }

        private bool NeedToShowMicroRIC()
        {
            // The product family check reads the last attempted deserialization config, which is
            // Empty until ReadXml has run.
            if (AttemptedDeserializationInstrumentConfig.ProductFamily.IsInchwormOrLeechProductFamily())
                return false;

            DataRow[] styleAndCircuitFeatureDataRows = m_instrumentListForCurrentProductItem.Select(@"STYLE = 35 and CIRCUITFEATUREPACKAGE = 318");
            DataRow[] styleAndCircuitFeatureDataRows_NotSupported = m_instrumentListForCurrentProductItem.Select(@"STYLE = 35 and CIRCUITFEATUREPACKAGE = 341");

            // Returns true only when the current rows contain STYLE 35 with package 318 and also
            // STYLE 35 with package 341; either kind alone gives false.
            return styleAndCircuitFeatureDataRows.Length >= 1 && styleAndCircuitFeatureDataRows_NotSupported.Length >= 1;
        }

        /// <summary>Filters the rows based on configuration of RIC Receiver type.</summary>
        private List<DataRow> FilterOutRowsForRICReceiverTypeSelectionInput(List<DataRow> startingList, int type)
        {
            // Keeps rows whose RECEIVERTYPE equals the requested type, as well as rows with no
            // receiver type, so rows without that column value are offered under both Stock and
            // Custom.
            List<DataRow> newList = new List<DataRow>();
            foreach (DataRow dr in startingList)
            {
                if (dr["RECEIVERTYPE"] is DBNull || (int)dr["RECEIVERTYPE"] == type)
                    newList.Add(dr);
            }
            return newList;
        }

        /// <summary>Filters the rows to only contain rows with a distinct gain and peak output.</summary>
        private List<DataRow> FilterOutRowsForDuplicateMatrices(List<DataRow> startingList)
        {
            // Keeps the first row for each GAIN and PEAKOUTPUT pair, in the original order. For
            // example, rows with (30, 110), (30, 110) and (35, 110) leave two rows. The check is
            // quadratic in the list length.
            List<DataRow> newList = new List<DataRow>();
            foreach (DataRow dr in startingList)
            {
                bool foundDuplicateMatrix = false;
                foreach (DataRow dr2 in newList)
                {
                    if (Convert.ToInt32(dr2[@"GAIN"], CultureInfo.InvariantCulture) == Convert.ToInt32(dr[@"GAIN"], CultureInfo.InvariantCulture)
                        && Convert.ToInt32(dr2[@"PEAKOUTPUT"], CultureInfo.InvariantCulture) == Convert.ToInt32(dr[@"PEAKOUTPUT"], CultureInfo.InvariantCulture))
                    {
                        foundDuplicateMatrix = true;
                        break; // No more need to check against other items in list
                    }
                }
                if (!foundDuplicateMatrix)
                    newList.Add(dr);
            }
            return newList;
        }

        /// <summary>
        /// Sets the enabled and checked state of the selection input from the rows and returns the rows
        /// that match the resulting checked state.
        /// </summary>
        private List<DataRow> FilterOutRowsForThisSelectionInput(ICollection startingList, SelectionInput si)
        {
            // Splits the incoming rows by whether their package is in the option's precomputed
            // set; the option's key must have an entry in
            // m_circuitFeaturePackagesPerSelectionInput.
            List<DataRow> circuitFeaturePackageMatch = new List<DataRow>();
            List<DataRow> circuitFeaturePackageMisMatch = new List<DataRow>();
            Hashtable listOfWantedCircuitFeaturePackageIDs = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[si.Key];
            foreach (DataRow row in startingList)
            {
                int cfPackage = Convert.ToInt32(row[@"CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                if (listOfWantedCircuitFeaturePackageIDs.Contains(cfPackage))
                {
                    circuitFeaturePackageMatch.Add(row);
                }
                else
                {
                    circuitFeaturePackageMisMatch.Add(row);
                }
            }

            // With no matching rows the option is disabled and unchecked. When every row matches,
            // the option is disabled but forced on, because it cannot be avoided. With a mix of
            // rows it is enabled, for example 4 of 10 rows matching, and keeps or gets its Checked
            // state.
            if (circuitFeaturePackageMatch.Count == 0)
            {
                si.SetEnabled(false);
                si.Checked = false;
            }
            else if (circuitFeaturePackageMisMatch.Count == 0)
            {
                si.SetEnabled(false);
                si.Checked = true;
            }
            else
            {
                si.SetEnabled(true);
                if (m_styleWasJustSet)
                {
                    // Default volume controls apply only right after a style change. VC defaults
                    // for families outside the two flagged groups; DigVC and RockerVC default when
                    // VC is present but unchecked and disabled, or when the family is flagged, and
                    // only outside the catalog identified by VELRADEX_CATALOG_ID.
                    if (m_volumeControls.Contains(si))
                    {
                        ProductFamily productFamily = GetProductFamilyFromList(startingList);
                        bool isTopazOrHawkProductFamily = productFamily.IsTopazThreeProductFamily() || productFamily.IsTopazFourOrHawkProductFamily();
                        if (((si.Key == @"VC" && !isTopazOrHawkProductFamily)) || ((si.Key == @"DigVC" || si.Key == @"RockerVC") && (((m_volumeControls[@"VC"] != null && !m_volumeControls[@"VC"].Checked && !m_volumeControls[@"VC"].Enabled) | isTopazOrHawkProductFamily) && m_parent.CatalogID != VELRADEX_CATALOG_ID)))
                        {
                            // VCShouldBeDefaultedOnForCurrentSituation decides the value. When it
                            // returns true, every other volume control is unchecked so that at
                            // most one stays checked, which RankMatricesAndSetRecommended
                            // requires.
                            si.Checked = VCShouldBeDefaultedOnForCurrentSituation(productFamily);
                            // Do not let two volume controls be on simultaneously (VC + DigVC)
                            if (si.Checked)
                            {
                                foreach (SelectionInput volControl in m_volumeControls.Where(item => item.Key != si.Key))
                                {
                                    volControl.Checked = false;
                                }
                            }
                        }
                    }
                    else if (si.Key == @"PDI")
                    {
                        // PDI is turned on by default when the checked style is BTE 312; with any
                        // other style its state is left as it is.
                        SelectionInput styleChosen = null;
                        foreach (SelectionInput style in m_styles)
                        {
                            if (style.Checked)
                            {
                                styleChosen = style;
                                break;
                            }
                        }
                        if (styleChosen != null && styleChosen.Key == @"BTE 312")
                        {
                            si.Checked = true;
                        }
                    }
                }
            }

            // Return the filtered list
            if (si.Checked)
                return circuitFeaturePackageMatch;
            // An unchecked option passes on the rows whose package is outside its set. Because the
            // forced states above were set first, a disabled option that is forced on passes every
            // row.
            return circuitFeaturePackageMisMatch;
        }

        private ProductFamily GetProductFamilyFromList(ICollection startingList)
        {
            // Uses the first row's PRODUCTFAMILY. With no rows it falls back to the selected
            // config, which is Empty's family when no instrument is selected.
            if (startingList.Count > 0)
            {
                DataRow firstDataRow = startingList.OfType<DataRow>().First();
                return (ProductFamily) Convert.ToInt32(firstDataRow[@"PRODUCTFAMILY"], CultureInfo.InvariantCulture);
            }
            else
            {
                // fall back to the current (maybe old) instrument config
                return m_selectedInstrumentConfig.ProductFamily;
            }
        }

        private bool VCShouldBeDefaultedOnForCurrentSituation(ProductFamily pf)
        {
            // The listed product item and catalogs never default a volume control on. Otherwise
            // the answer depends on the checked style and the catalog, and with no checked style
            // it is false.
            if (m_chosenProductItemID == 8
                || m_parent.m_catalogID == 20 || m_parent.m_catalogID == 660)
            {
                return false;
            }

            SelectionInput sc = FigureOutSelectedStyle();
            // For the ThreeLynx product family group, ITC, Half Shell and ITE styles do not
            // default a volume control on.
            if (pf.GetProductFamilyGroup() == ProductFamilyGroup.ThreeLynx)
            {
                if (sc != null && (sc.Key == @"ITC" || sc.Key == @"Half Shell" || sc.Key == @"ITE"))
                    return false;
            }
            if (sc != null)
            {
                switch (m_parent.m_catalogID)
                {
                    case 18:
                    case 715:
                        {
                            // In catalogs 18 and 715 the result is false for CIC, Mini ITC and
                            // ITC, and for ITE when the selected config's firmware is at or above
                            // the listed firmware; for example, ITE with older firmware gives
                            // true. In other catalogs only CIC gives false.
                            if (sc.Key == @"CIC" || sc.Key == @"Mini ITC" || sc.Key == @"ITC" || (sc.Key == @"ITE" && m_selectedInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Dopple1)))
                                return false;
                            return true;
                        }
                    default:
                        {
                            if (sc.Key == @"CIC")
                                return false;
                            return true;
                        }
                }
            }
            else
            {
                return false;
            }
        }

        private SelectionInput FigureOutSelectedStyle()
        {
            // Look through the styles and see which one is selected.
            SelectionInput sc = null;
            // Returns the first checked style, or null when none is checked.
            foreach (SelectionInput style in m_styles)
            {
                if (style.Checked)
                {
                    sc = style;
                    break;
                }
            }
            return sc;
        }

        private void ReloadPublicMatricesListFromPrivateMatricesList(SelectionMatrix2 privateMatrixToSelectOrNullToUseRecommended)
        {
            // The old public matrices lose their handler before the list is cleared, so a stale
            // matrix cannot change the selected instrument.
            foreach (SelectionMatrix2 matrix in m_matrices)
            {
                matrix.SelectedChanged -= Matrix_SelectedChanged;
            }

            // Rebuild the public list of matrices from the ranked list.
            m_matrices.Clear();
            if (m_matricesToUseForRanking.Count > 0)
            {
                // Public matrices are new objects built from the same DataRows as the private
                // ranked ones. That is why later code matches them by MatrixFull, or by peak
                // output, gain and slope, and not by reference.
                foreach (SelectionMatrix2 matrix in m_matricesToUseForRanking)
                {
                    m_matrices.Add(new SelectionMatrix2(this, matrix.InstrumentDataThisMatrixRepresents));
                }

                foreach (SelectionMatrix2 matrix in m_matrices)
                {
                    matrix.SelectedChanged += Matrix_SelectedChanged;
                }
            }

            // Reselect the previously selected matrix if the calling code sends one to us
            if (privateMatrixToSelectOrNullToUseRecommended != null)
            {
                TransferRecommendedMatrixFromPrivateToPublicList(false);
                SelectSpecificPublicMatrix(privateMatrixToSelectOrNullToUseRecommended);
            }
            else
                TransferRecommendedMatrixFromPrivateToPublicList(true);

            // If no matrix is selected, clear the Selected Instrument variables.
            bool atLeastOneMatrixIsSelected = false;
            foreach (SelectionMatrix2 matrix in m_matrices)
            {
                if (matrix.Selected)
                {
                    atLeastOneMatrixIsSelected = true;
                    break;
                }
            }
            // If neither path selected anything, for example because the list is empty, the
            // selected instrument is cleared, which also fires SelectedInstrumentChanged unless
            // that event is suppressed.
            if (!atLeastOneMatrixIsSelected)
                ClearSelectedInstrumentVariables();

            // Tell any other people who care that they need to refresh their matrix lists.
            if (MatricesListChanged != null)
                MatricesListChanged(this, EventArgs.Empty);
        }

        private void TransferRecommendedMatrixFromPrivateToPublicList(bool selectTheRecommendedMatrix)
        {
            // The public flags are reset first, and then the first recommended private matrix is
            // located. The public matrix with the same MatrixFull is marked, and it is selected
            // only when asked; the method returns as soon as it has selected one.
            foreach (SelectionMatrix2 matrix in m_matrices)
            {
                matrix.SetRecommended(false);
            }

            // Mark the recommended matrix in the public list if we find it.
            foreach (SelectionMatrix2 matrix1 in m_matricesToUseForRanking)
            {
                if (matrix1.Recommended)
                {
                    foreach (SelectionMatrix2 matrix2 in m_matrices)
                    {
                        if (matrix2.MatrixFull == matrix1.MatrixFull)
                        {
                            matrix2.SetRecommended(true);
                            if (selectTheRecommendedMatrix)
                            {
                                matrix2.Selected = true;
                                return;
                            }
                            break;
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>Used to explicitly control which matrix is selected.   This is handy if you want to
        /// select a specific matrix independent of the recommended algorithm.</summary>
        public void SelectMatrix(Matrix matrix)
        {
            // Finds the first ranked matrix whose PeakOutput and Gain match the given Matrix and
            // selects its public twin. When no matrix matches, nothing changes.
            foreach (SelectionMatrix2 privateMatrix in m_matricesToUseForRanking)
            {
                if (privateMatrix.PeakOutput == matrix.Output
                    && privateMatrix.Gain == matrix.Gain)
                {
                    SelectSpecificPublicMatrix(privateMatrix);
                    return;
                }
            }
        }

        private void SelectSpecificPublicMatrix(SelectionMatrix2 privateMatrixToMatch)
        {
            // Publicly select the matrix inside the list that exactly matches the old configuration
            foreach (SelectionMatrix2 publicMatrix in m_matrices)
            {
                // Slope is part of the match here, so two matrices that share a gain and an output
                // can still be told apart; only the first public match is selected.
                if (publicMatrix.PeakOutput == privateMatrixToMatch.PeakOutput
                    && publicMatrix.Gain == privateMatrixToMatch.Gain
                    && publicMatrix.Slope == privateMatrixToMatch.Slope)
                {
                    publicMatrix.Selected = true;
                    break;
                }
            }
        }

        internal override void RefreshMatrixListDueToPreferenceChange()
        {
            // When an instrument is selected, the ranked matrix with the same full matrix string
            // is kept selected across the rebuild. If none matches, null is passed and the
            // recommended matrix is selected.
            if (HasSelectedInstrument)
            {
                SelectionMatrix2 newPrivateMatrixWeMustHaveAndIfItExistsShouldBeTheOnlyOne = null;
                foreach (SelectionMatrix2 newPrivateMatrix in m_matricesToUseForRanking)
                {
                    if (newPrivateMatrix.MatrixFull == m_selectedInstrumentConfig.Matrix.ToString())
                    {
                        newPrivateMatrixWeMustHaveAndIfItExistsShouldBeTheOnlyOne = newPrivateMatrix;
                        break;
                    }
                }

                // The counter is raised directly, without StateChanging, so any OkayToChangeState
                // reached during the reload counts as nested. Because it is lowered directly as
                // well, StateChanged is not raised either.
                m_requestCountToChangeState++;
                try
                {
                    ReloadPublicMatricesListFromPrivateMatricesList(newPrivateMatrixWeMustHaveAndIfItExistsShouldBeTheOnlyOne);
                }
                finally
                {
                    m_requestCountToChangeState--;
                }
            }
            else
            {
                ReloadPublicMatricesListFromPrivateMatricesList(null);
            }
        }

        internal override void RefreshMatrixListDueToTargetChange()
        {
            RefreshMatrixListDueToTargetChange(true);
        }

        internal override void RefreshMatrixListDueToTargetChange(bool selectTheRecommended)
        {
            // Only a refresh that will select the recommended matrix resets the receiver type to
            // Stock.
            if (selectTheRecommended)
            {
                ResetReceiverTypeToDefault();
            }

            // Grab whatever the recommended instrument is.
            SelectionMatrix2 recommendedMatrix = null;
            // The recommended matrix before re-ranking is remembered. If the same object is still
            // recommended afterwards, the user's current selection is kept rather than reselected.
            foreach (SelectionMatrix2 sm in m_matricesToUseForRanking)
            {
                if (sm.Recommended)
                {
                    recommendedMatrix = sm;
                    break;
                }
            }

            RankMatricesAndSetRecommended();

            // Keep the current selection if the recommended matrix did not change.
            if (recommendedMatrix != null && recommendedMatrix.Recommended)
                selectTheRecommended = false;

            // Transfer the recommended matrix to the list of available (selectable) matrices.
            TransferRecommendedMatrixFromPrivateToPublicList(selectTheRecommended);
        }

        internal void ResetReceiverTypeToDefault()
        {
            m_ricRcvrTypeStock.Checked = true;
            m_ricRcvrTypeCustom.Checked = false;
        }

        private void RankMatricesAndSetRecommended()
        {
            // With one matrix, that matrix is recommended. With several, only matrices whose
            // AUTOSELECTMATRIX is "Y" are candidates; with none of those the first matrix wins,
            // and with exactly one that one wins.
            if (m_matricesToUseForRanking.Count > 0)
            {
                if (m_matricesToUseForRanking.Count == 1)
                {
                    m_matricesToUseForRanking[0].SetRecommended(true);
                }
                else
                {
                    List<SelectionMatrix2> avoidEclipsingSoftware = new List<SelectionMatrix2>();

                    foreach (SelectionMatrix2 matrix in m_matricesToUseForRanking)
                    {
                        matrix.SetRecommended(false);
                        if (matrix.InstrumentDataThisMatrixRepresents[@"AUTOSELECTMATRIX"].ToString() == "Y")
                        {
                            avoidEclipsingSoftware.Add(matrix);
                        }
                    }
                    if (avoidEclipsingSoftware.Count == 0)
                    {
                        m_matricesToUseForRanking[0].SetRecommended(true);
                    }
                    else if (avoidEclipsingSoftware.Count == 1)
                    {
                        avoidEclipsingSoftware[0].SetRecommended(true);
                    }
                    else
                    {
                        // For example, with five matrices of which two are flagged "Y",
                        // MatrixRank.Rank sees only those two; a staticRank of 1 then selects the
                        // second flagged matrix, matched by MatrixFull.
                        string[] allMatrices = new string[avoidEclipsingSoftware.Count];
                        int count1 = 0;
                        foreach (SelectionMatrix2 matrix in avoidEclipsingSoftware)
                        {
                            allMatrices[count1] = matrix.MatrixFull;
                            count1++;
                        }

                        // Ranking needs at most one checked volume control besides NoVC, and
                        // throws otherwise. The filter cascade keeps this rule by unchecking the
                        // other controls whenever one is checked.
                        int startingCount = m_volumeControls.Where(item => item.Key != @"NoVC" && item.Checked).ToList().Count;
                        if (startingCount > 1)
                        {
                            throw new Exception(@"Volume Controls are mutually exclusive; cannot have more than one selected volume control.");
                        }
                        // The style of the first ranked row is used for every candidate. The ATL
                        // curve stays null when the target manager has no audiogram.
                        Style style = (Style) m_matricesToUseForRanking[0].InstrumentDataThisMatrixRepresents[@"STYLE"];

                        AudiogramCurve atlCurveForSelectedSide = null;
                        if (m_parent.m_targetManager.Audiogram != null)
                            atlCurveForSelectedSide = m_parent.m_targetManager.Audiogram.GetATLCurve(m_side);
                        int staticRank;
                        bool doesManySlopesIndicator;

                        MatrixRank.Rank(atlCurveForSelectedSide, allMatrices, style, out staticRank, out doesManySlopesIndicator);

                        foreach (SelectionMatrix2 sm in m_matricesToUseForRanking)
                        {
                            if (sm.MatrixFull == allMatrices[staticRank])
                            {
                                sm.SetRecommended(true);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the selected matrix of the public list, or null if none is selected.
        /// </summary>
        private SelectionMatrix2 GetCorrectMatrixObjectRepresentingPublicSelectedMatrix()
        {
            // Returns the last selected public matrix, or null when none is selected;
            // Matrix_SelectedChanged deselects the other matrices first, so there is normally only
            // one.
            SelectionMatrix2 targetMatrix = null;

            SelectionMatrix2 selectedMatrix = null;

            foreach (SelectionMatrix2 matrix in m_matrices)
            {
                if (matrix.Selected)
                {
                    selectedMatrix = matrix;
                }
            }

            if (selectedMatrix != null)
                targetMatrix = selectedMatrix;

            return targetMatrix;
        }
        #endregion

        #region Private events
        private void SelectionInput_StyleGroup_CheckedChanged(object sender, EventArgs e)
        {
            // Handlers ignore changes while suppressed and act only when a group becomes checked.
            // Unchecking the other groups here therefore does not recurse into
            // SetSelectedStyleGroup.
            if (!m_suppressSelectionInputCheckedChangedEvents)
            {
                SelectionInput si = (SelectionInput)sender;
                if (si.Checked)
                {
                    foreach (SelectionInput styleGroup in m_styleGroups)
                    {
                        if (styleGroup != si)
                            styleGroup.Checked = false;
                    }
                    SetSelectedStyleGroup(si.Key);
                }
            }
        }

        private void SelectionInput_Style_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_suppressSelectionInputCheckedChangedEvents)
            {
                SelectionInput si = (SelectionInput)sender;
                if (si.Checked)
                {
                    foreach (SelectionInput style in m_styles)
                    {
                        if (style != si)
                            style.Checked = false;
                    }
                    // A new style rebuilds the volume controls and reruns the cascade with
                    // m_styleWasJustSet, so the default volume control, PDI and memory choices are
                    // applied again.
                    SetSelectedVolumeControl(true);
                }
            }
        }

        private void SetSelectedVolumeControl(bool styleChanged)
        {
            // Reset the volume controls before setting states of enabled/disabled.
            InitializeVolumeControls();

            // Update the selectable matrix list and enable/disable whatever input choices now need to be enabled/disabled.
            m_suppressSelectionInputCheckedChangedEvents = true;
            // Only a style change turns on the defaults. A call with false recomputes states
            // without changing the user's choices to defaults.
            if (styleChanged)
                m_styleWasJustSet = true;
            try
            {
                SetEnabledStatesOfAllSelectionInputs();
            }
            finally
            {
                m_suppressSelectionInputCheckedChangedEvents = false;
                if (styleChanged)
                    m_styleWasJustSet = false;
            }

            if (VolumeControlsListChanged != null)
                VolumeControlsListChanged(this, EventArgs.Empty);
            this.RaisePropertyChanged(() => VolumeControls);
        }

        private void InitializeVolumeControls()
        {
            // Handlers are detached before the list is cleared; the six controls are then re-added
            // unchecked and disabled in a fixed order.
            foreach (SelectionInput si in m_volumeControls)
            {
                si.CheckedChanged -= SelectionInput_VolumeControl_CheckedChanged;
            }
            m_volumeControls.Clear();
            AddVolumeControls();

            if (VolumeControlsListChanged != null)
                VolumeControlsListChanged(this, EventArgs.Empty);
        }

        private void AddVolumeControls()
        {
            AddNoVolumeControl();
            AddStdVolumeControl();
            AddDigVolumeControl();
            AddCapVolumeControl();
            AddTouchVolumeControl();
            AddRockerVolumeControl();
        }

        private void AddNoVolumeControl()
        {
            // Each Add looks the new input up by key to attach its handler. Every caller adds a
            // key that is not yet in the list, so the lookup finds the new input.
            m_volumeControls.Add(new SelectionInput(this, @"NoVC",
                AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlNVC), false, false, @""));
            m_volumeControls[@"NoVC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }

        private void AddStdVolumeControl()
        {
            m_volumeControls.Add(new SelectionInput(this, @"VC",
                AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlVC), false, false, @""));
            m_volumeControls[@"VC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }

        private void AddDigVolumeControl()
        {
            m_volumeControls.Add(new SelectionInput(this, @"DigVC",
                AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlDVC), false, false, @""));
            m_volumeControls[@"DigVC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }

        private void AddCapVolumeControl()
        {
            m_volumeControls.Add(new SelectionInput(this, @"CapVC",
                AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlCVC), false, false, @""));
            m_volumeControls[@"CapVC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }

        private void AddTouchVolumeControl()
        {
            m_volumeControls.Add(new SelectionInput(this, @"TouchVC",
                AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlTouchVC), false, false, @""));
            m_volumeControls[@"TouchVC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }

        private void AddRockerVolumeControl()
        {
            m_volumeControls.Add(new SelectionInput(this, @"RockerVC",
                AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlRockerVC), false, false, @""));
            m_volumeControls[@"RockerVC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }

        private void RemoveVolumeControlIfDisabledAndNotChecked(string volumeControlKey)
        {
            SelectionInput volumeControl = m_volumeControls[volumeControlKey];
            // A volume control is removed only when it is both disabled and unchecked; a forced-on
            // control stays visible.
            if (volumeControl != null && !volumeControl.Enabled && !volumeControl.Checked)
            {
                RemoveVolumeControl(volumeControl);
            }
        }

        private void RemoveVolumeControl(SelectionInput volumeControl)
        {
            volumeControl.CheckedChanged -= SelectionInput_VolumeControl_CheckedChanged;
            m_volumeControls.Remove(volumeControl);
        }

        /// <summary>
        /// The three options go to indexes 0, 1 and 2, and only when missing, so options removed by
        /// a hide pass come back in their original order.
        /// </summary>
        private void AddCircuitOptionsIfNeeded()
        {
            AddPDICircuitOption();
            AddInductionCoilCircuitOption();
            AddATRCircuitOption();
        }

        private void AddPDICircuitOption()
        {
            string key = @"PDI";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlPDI);
            AddCircuitOption(key, text, 0);
        }

        private void AddInductionCoilCircuitOption()
        {
            string key = @"IndCoil";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlIndCoil);
            AddCircuitOption(key, text, 1);
        }

        private void AddATRCircuitOption()
        {
            string key = @"ATR";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlATR);
            AddCircuitOption(key, text, 2);
        }

        private void AddCircuitOption(string key, string text, int index)
        {
            // The key check keeps each circuit option unique, so repeated cascades do not add
            // duplicates or subscribe the handler twice through this path.
            if (!m_circuitOptions.Any(circuitOption => circuitOption.Key == key))
            {
                SelectionInput circuitOption = new SelectionInput(this, key, text, false, false, string.Empty);
                circuitOption.CheckedChanged += SelectionInput_CircuitOption_CheckedChanged;
                m_circuitOptions.Insert(index, circuitOption);
            }
        }

        private void RemoveCircuitOptionIfDisabledAndNotChecked(string circuitOptionKey)
        {
            SelectionInput circuitOption = m_circuitOptions[circuitOptionKey];
            if(circuitOption != null && !circuitOption.Enabled && !circuitOption.Checked)
            {
                RemoveCircuitOption(circuitOption);
            }
        }

        private void RemoveCircuitOption(SelectionInput circuitOption)
        {
            circuitOption.CheckedChanged -= SelectionInput_CircuitOption_CheckedChanged;
            m_circuitOptions.Remove(circuitOption);
        }

        private void AddStyleGroups()
        {
            AddCustomStyleGroup();
            AddBTEStyleGroup();
            AddOTEStyleGroup();
            AddRICStyleGroup();
        }

        private void AddCustomStyleGroup()
        {
            string key = @"Custom";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleGroupCustom);
            const string toolTip = @"";
            AddStyleGroup(key, text, toolTip, 0);
        }

        private void AddBTEStyleGroup()
        {
            string key = @"BTE";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleGroupBTE);
            string toolTip = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleGroupBTEToolTip);
            AddStyleGroup(key, text, toolTip, 1);
        }

        private void AddOTEStyleGroup()
        {
            string key = @"OTE";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleGroupOTE);
            string toolTip = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleGroupOTEToolTip);
            AddStyleGroup(key, text, toolTip, 2);
        }

        private void AddRICStyleGroup()
        {
            string key = @"RIC";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleGroupRIC);
            string toolTip = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyStyleGroupRICToolTip);
            AddStyleGroup(key, text, toolTip, 3);
        }

        private void AddStyleGroup(string key, string text, string toolTip, int index)
        {
            // Style groups follow the same rule as circuit options: a group is added with its
            // handler, at its fixed index, only when its key is missing.
            if (!m_styleGroups.Any(styleGroup => styleGroup.Key == key))
            {
                SelectionInput styleGroup = new SelectionInput(this, key, text, false, false, toolTip);
                styleGroup.CheckedChanged += SelectionInput_StyleGroup_CheckedChanged;
                m_styleGroups.Insert(index, styleGroup);
            }
        }

        private void RemoveDisabledAndUncheckedStyleGroups()
        {
            // Only groups that are disabled and unchecked are removed; the checked group always
            // stays, even when it is disabled.
            RemoveStyleGroupIfDisabledAndNotChecked(@"Custom");
            RemoveStyleGroupIfDisabledAndNotChecked(@"BTE");
            RemoveStyleGroupIfDisabledAndNotChecked(@"OTE");
            RemoveStyleGroupIfDisabledAndNotChecked(@"RIC");
        }

        private void RemoveStyleGroupIfDisabledAndNotChecked(string key)
        {
            SelectionInput styleGroup = m_styleGroups[key];
            if (styleGroup != null && !styleGroup.Enabled && !styleGroup.Checked)
            {
                RemoveStyleGroup(styleGroup);
            }
        }

        private void RemoveStyleGroup(SelectionInput selectionInput)
        {
            selectionInput.CheckedChanged -= SelectionInput_StyleGroup_CheckedChanged;
            m_styleGroups.Remove(selectionInput);
        }

        private void ResetMemoryOptions()
        {
            // Re-adding is all a reset does here. Options already present keep their Checked
            // state, which the cascade then re-evaluates.
            AddMemoryOptions();
        }

        private void AddMemoryOptions()
        {
            AddSingleMemoryOption();
            AddSwitchless2MemoryOption();
            Add4MemoryOption();
            AddSwitchless4MemoryOption();
        }

        private void AddSingleMemoryOption()
        {
            string key = @"1M";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.MemoryOption1M);
            AddMemoryOption(key, text, 0);
        }

        private void AddSwitchless2MemoryOption()
        {
            string key = @"2M";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.MemoryOption2M);
            AddMemoryOption(key, text,1);
        }

        private void Add4MemoryOption()
        {
            string key = @"4M";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.MemoryOption4M);
            AddMemoryOption(key, text, 2);
        }

        private void AddSwitchless4MemoryOption()
        {
            string key = @"4T2";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.MemoryOption4T2);
            AddMemoryOption(key, text, 3);
        }

        private void AddMemoryOption(string key, string text, int index)
        {
            if(!m_memories.Any(si => si.Key == key))
            {
                SelectionInput selectionInput = new SelectionInput(this, key, text, false, false, string.Empty);
                selectionInput.CheckedChanged += SelectionInput_Memory_CheckedChanged;
                m_memories.Insert(index, selectionInput);
            }
        }

        private void RemoveDisabledAndUncheckedMemoryOptions()
        {
            RemoveMemoryOptionIfDisabledAndNotChecked(@"1M");
            RemoveMemoryOptionIfDisabledAndNotChecked(@"2M");
            RemoveMemoryOptionIfDisabledAndNotChecked(@"4M");
            RemoveMemoryOptionIfDisabledAndNotChecked(@"4T2");
        }

        private void RemoveMemoryOptionIfDisabledAndNotChecked(string key)
        {
            SelectionInput memoryOption = m_memories[key];
            if (memoryOption != null && !memoryOption.Enabled && !memoryOption.Checked)
            {
                RemoveMemoryOption(memoryOption);
            }
        }

        private void RemoveMemoryOption(SelectionInput selectionInput)
        {
            selectionInput.CheckedChanged -= SelectionInput_Memory_CheckedChanged;
            m_memories.Remove(selectionInput);
        }

        private void SelectionInput_CircuitOption_CheckedChanged(object sender, EventArgs e)
        {
            // Unlike the other option handlers, this one reacts to unchecking as well, because
            // circuit options are independent toggles and clearing one changes the rows too.
            if (!m_suppressSelectionInputCheckedChangedEvents)
            {
                m_suppressSelectionInputCheckedChangedEvents = true;
                try
                {
                    SetEnabledStatesOfAllSelectionInputs();
                }
                finally
                {
                    m_suppressSelectionInputCheckedChangedEvents = false;
                }
            }
        }

        private void SelectionInput_VolumeControl_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_suppressSelectionInputCheckedChangedEvents)
            {
                SelectionInput si = (SelectionInput)sender;
                if (si.Checked)
                {
                    // Volume controls act like radio buttons. Checking one unchecks the others,
                    // and those handlers ignore the change because they only act on a check; the
                    // cascade then reruns under suppression.
                    foreach (SelectionInput volumeControl in m_volumeControls)
                    {
                        if (volumeControl != si)
                            volumeControl.Checked = false;
                    }
                    m_suppressSelectionInputCheckedChangedEvents = true;
                    try
                    {
                        SetEnabledStatesOfAllSelectionInputs();
                    }
                    finally
                    {
                        m_suppressSelectionInputCheckedChangedEvents = false;
                    }
                }
            }
        }

        private void SelectionInput_Memory_CheckedChanged(object sender, EventArgs e)
        {
            SelectionInput si = (SelectionInput)sender;
            if (!m_suppressSelectionInputCheckedChangedEvents)
            {
                if (si.Checked)
                {
                    // Memory options are mutually exclusive in the same way before the cascade
                    // reruns.
                    foreach (SelectionInput memory in m_memories)
                    {
                        if (memory != si)
                            memory.Checked = false;
                    }
                    m_suppressSelectionInputCheckedChangedEvents = true;
                    try
                    {
                        SetEnabledStatesOfAllSelectionInputs();
                    }
                    finally
                    {
                        m_suppressSelectionInputCheckedChangedEvents = false;
                    }
                }
            }
        }

        private void SelectionInput_RICRcvrType_CheckedChanged(object sender, EventArgs e)
        {
            SelectionInput si = (SelectionInput)sender;
            if (!m_suppressSelectionInputCheckedChangedEvents)
            {
                if (si.Checked)
                {
                    // Checking Stock or Custom unchecks the other and reruns the cascade, which
                    // reapplies the receiver type filter and may re-rank the matrices.
                    foreach (SelectionInput receiverType in m_ricRcvrType)
                    {
                        if (receiverType != si)
                            receiverType.Checked = false;
                    }
                    m_suppressSelectionInputCheckedChangedEvents = true;
                    try
                    {
                        SetEnabledStatesOfAllSelectionInputs();
                    }
                    finally
                    {
                        m_suppressSelectionInputCheckedChangedEvents = false;
                    }
                }
            }
        }

        /// <summary>Resolves the instrument config when a matrix gets selected.</summary>
        private void Matrix_SelectedChanged(object sender, EventArgs e)
        {
            SelectionMatrix2 sm = (SelectionMatrix2)sender;
            // Only a selection is handled; the deselections made here call back with Selected
            // false and are ignored.
            if (sm.Selected)
            {
                foreach (SelectionMatrix2 matrix in m_matrices)
                {
                    if (sm != matrix)
                        matrix.Selected = false;
                }

                SelectionMatrix2 matrixSelectedByUser = GetCorrectMatrixObjectRepresentingPublicSelectedMatrix();
                DataRow row = matrixSelectedByUser.InstrumentDataThisMatrixRepresents;
                int styleToUse = Convert.ToInt32(row[@"STYLE"], CultureInfo.InvariantCulture);
                int productFamily = Convert.ToInt32(row[@"PRODUCTFAMILY"], CultureInfo.InvariantCulture);
                int lineInclude = Convert.ToInt32(row[@"PRODUCTLINEINCLUDE"], CultureInfo.InvariantCulture);
                int circuitFeaturePackage = Convert.ToInt32(row[@"CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);

                // The design group must resolve to exactly one row. No row or a second row throws
                // AudiologyException, and the reader is closed in the finally block either way.
                IDataReader idr = m_parent.m_dataObject.GetDesignGroupsPerSingleConfiguration(lineInclude, productFamily, styleToUse,
                    matrixSelectedByUser.PeakOutput, matrixSelectedByUser.Gain, matrixSelectedByUser.Slope, circuitFeaturePackage);
                int designGroupID;
                try
                {
                    if (!idr.Read())
                    {
                        throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, @"Could not find DesignGroup to go with ProductLineInclude={0}, ProductFamily={1}, Style={2}, Matrix={3}, CircuitFeaturePackage={4}", lineInclude, productFamily, styleToUse, matrixSelectedByUser.MatrixFull, circuitFeaturePackage));
                    }
                    designGroupID = idr.GetInt32(0);
                    if (idr.Read())
                    {
                        throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Multiple DesignGroups were found to go with ProductLineInclude={0}, ProductFamily={1}, Style={2}, Matrix={3}, CircuitFeaturePackage={4}.\r\n\r\nThis code has not been updated to handle multiple DesignGroups.", lineInclude, productFamily, styleToUse, matrixSelectedByUser.MatrixFull, circuitFeaturePackage));
                    }
                }
                finally
                {
                    idr.Close();
                }

                // Calculate the RICReceiverType (off the UI)
                RICReceiverTypeEnum rt = RICReceiverTypeEnum.None;
                // Only the three RIC styles carry a receiver type, taken from the Stock checkbox;
                // every other style gets None.
                if (styleToUse == (int) Style.RIC10
                    || styleToUse == (int) Style.RIC312
                    || styleToUse == (int) Style.RIC13
                    )
                {
                    rt = m_ricRcvrTypeStock.Checked ? RICReceiverTypeEnum.StockReceiver : RICReceiverTypeEnum.CustomReceiver;
                }

                AudiologyInstrumentConfig publicInstrumentConfig = new AudiologyInstrumentConfig
	            {
		            ProductLineIncludeID = lineInclude,
		            ProductFamilyID = productFamily,
		            StyleID = styleToUse,
		            RICReceiverType = rt,
		            Matrix = new Matrix(matrixSelectedByUser.MatrixFull),
		            CircuitFeaturePackageID = circuitFeaturePackage,
		            DesignGroupID = designGroupID
	            };

                // The fields are rebuilt only when the new config differs from the current one, so
                // selecting the same matrix again raises no event and does not mark the side
                // dirty.
                if (m_selectedInstrumentConfig != publicInstrumentConfig)
                {
                    // This is detected before the field is overwritten; it is true only on a
                    // change from Empty to a real config.
                    bool changedFromNoInstrumentToSomething = m_selectedInstrumentConfig == AudiologyInstrumentConfig.Empty && publicInstrumentConfig != AudiologyInstrumentConfig.Empty;

                    m_selectedInstrumentConfig = publicInstrumentConfig;
                    m_selectedInstrumentProductName = Naming.GetMasterProductLineName_FromProductLineIncludeID(lineInclude, publicInstrumentConfig.Style);
                    m_selectedInstrumentCircuitDescription = Naming.GetProductLine_Style_CircuitFeaturePackage(publicInstrumentConfig);
                    int instrumentPicture = Convert.ToInt32(row[@"HEARINGINSTRUMENTID"], CultureInfo.InvariantCulture);

                    m_selectedInstrumentFittingRange = GetFittingRange(publicInstrumentConfig);
                    // The image call may replace the stream and writer through ref;
                    // ClearSelectedInstrumentVariables and Dispose close whatever they end up
                    // holding.
                    m_selectedInstrumentImage = Pictures.GetInstrumentImageLarge(instrumentPicture, designGroupID, circuitFeaturePackage, m_side, ref instrumentImageStream, ref instrumentImageWriter);
                    FireSelectedInstrumentChangedEvent(true);

                    // Refresh the opposite side's matrices when this side got its first instrument.
                    if (changedFromNoInstrumentToSomething)
                    {
                        ProductSelectionSideBase matchingSide = m_parent.GetSide(m_oppositeSide);
                        if (matchingSide.HasSelectedInstrument)
                        {
                            matchingSide.RefreshMatrixListDueToTargetChange(!m_currentlyLoadingConfig);
                        }
                    }
                }
            }
        }
        #endregion

        #region Public static methods
        /// <summary>
        /// Converts an audiology instrument config into its instrument ID.
        /// </summary>
        /// <param name="config"></param>
        public static int ConvertAudiologyInstrumentConfigToAutomationID(AudiologyInstrumentConfig config)
        {
            // Delegates to the parent's static data object in both directions; no instance state
            // is used.
            return ProductSelectionManager.m_staticDataObject.GetAudiologyInstrumentIDFromConfig(config);
        }

        /// <summary>
        /// Accepts a number corresponding to a specific instrument and translates it back into a valid audiology instrument config (q.v.).
        /// </summary>
        public static AudiologyInstrumentConfig ConvertAutomationIDToAudiologyInstrumentConfig(int automationID, int catalogID)
        {
            return ProductSelectionManager.m_staticDataObject.GetAudiologyInstrumentConfigFromAudiologyInstrumentID(automationID, catalogID);
        }
        #endregion

        #region Private methods
        private WarrantyRanges GetWarrantyDurations(int chosenProductLineIncludeID)
        {
            WarrantyRanges warranties;
            warranties = new WarrantyRanges();
            // MinimumWarranty, MaximumWarranty, DefaultWarranty
            using (IDataReader warranty = m_parent.m_dataObject.GetWarrantyDurations(chosenProductLineIncludeID))
            {
                // If the reader returns several rows, the last row's values win. Each value goes
                // through short before the cast to WarrantyDuration.
                while (warranty.Read())
                {
                    warranties.MinimumWarranty = (WarrantyDuration)(short)Convert.ToInt32(warranty[@"MINIMUMWARRANTY"], CultureInfo.InvariantCulture);
                    warranties.MaximumWarranty = (WarrantyDuration)(short)Convert.ToInt32(warranty[@"MAXIMUMWARRANTY"], CultureInfo.InvariantCulture);
                    warranties.DefaultWarranty = (WarrantyDuration)(short)Convert.ToInt32(warranty[@"DEFAULTWARRANTY"], CultureInfo.InvariantCulture);
                }
            }
            return warranties;
        }

        private void FireSelectedInstrumentChangedEvent(bool dueToMatrixChange = false)
        {
            // While a config is loading nothing is raised and the dirty flag is left alone;
            // otherwise any change marks the side dirty, even with no subscriber.
            if (!m_suppressSelectedInstrumentChangedEvent)
            {
                if (SelectedInstrumentChanged != null)
                    SelectedInstrumentChanged(this, new InstrumentChangedEventArgs{ DueToMatrixChange = dueToMatrixChange });
                m_isDirty = true;
            }
        }

        public override void ClearSelection()
        {
            ClearSelection(true);
        }

        internal override void ClearSelection(bool affectOppositeSideMatrix)
        {
            // Clearing happens only when an instrument is selected and no StateChanging handler
            // cancels. An empty table plus an empty group key empties the ranked list, and the
            // reload then clears the selected instrument.
            if (HasSelectedInstrument)
            {
                if (OkayToChangeState())
                {
                    try
                    {
                        SetInstrumentListToEmptyDataTable();
                        SetSelectedStyleGroup(@"");
                    }
                    finally
                    {
                        DoneChangingState();
                    }
                    // If the other side has an instrument, refresh its matrix selections because this side was cleared.
                    ProductSelectionSideBase otherSide = m_parent.GetSide(m_oppositeSide);
                    if (otherSide.HasSelectedInstrument)
                        otherSide.RefreshMatrixListDueToTargetChange(affectOppositeSideMatrix);
                }
            }
        }

        private void SetInstrumentListToEmptyDataTable()
        {
            // Build an empty data table with just the columns the selection filters use.
            m_instrumentListForCurrentProductItem = new DataTable();
            m_instrumentListForCurrentProductItem.Columns.Add(@"STYLE", typeof (int));
            m_instrumentListForCurrentProductItem.Columns.Add(@"CIRCUITFEATUREPACKAGE", typeof (int));
        }

        private void ClearSelectedInstrumentVariables()
        {
            // The image stream and writer are closed, the config is set back to Empty and the
            // event is raised; this is how both the constructor and a reload with no selected
            // matrix empty the side.
            m_selectedInstrumentImage = null;
            if (instrumentImageStream != null)
            {
                instrumentImageStream.Close();
                instrumentImageStream.Dispose();
            }
            if (instrumentImageWriter != null)
            {
                instrumentImageWriter.Close();
            }
            m_selectedInstrumentFittingRange = null;
            m_selectedInstrumentCircuitDescription = @"";
            m_selectedInstrumentConfig = AudiologyInstrumentConfig.Empty;
            m_selectedInstrumentProductName = @"";
            FireSelectedInstrumentChangedEvent();
        }
        #endregion

        #region IDispose code
        public override void Dispose()
        {
            // Detaches the listed subscribers and clears and nulls the collections and image
            // resources. Most option collections are null afterwards, so the side should not be
            // used after Dispose.
            StylesListChanged = null;
            VolumeControlsListChanged = null;
            MatricesListChanged = null;
            ReceiverTypeListChanged = null;
            SelectedInstrumentChanged = null;
            // make sure that we remove our external subscriptions so that this object is allowed to be disposed
            // not removing the subscription will keep this object out of the GC
            StateChanging = null;
            StateChanged = null;
            if (m_styleGroups != null)
            {
                m_styleGroups.Clear();
                m_styleGroups = null;
            }
            if (m_styles != null)
            {
                m_styles.Clear();
                m_styles = null;
            }
            if (m_circuitOptions != null)
            {
                m_circuitOptions.Clear();
                m_circuitOptions = null;
            }
            if (m_volumeControls != null)
            {
                m_volumeControls.Clear();
                m_volumeControls = null;
            }
            if (m_memories != null)
            {
                m_memories.Clear();
                m_memories = null;
            }
            if (m_matrices != null)
            {
                m_matrices.Clear();
                m_matrices = null;
            }
            if (m_selectedInstrumentImage != null)
            {
                m_selectedInstrumentImage.Dispose();
                m_selectedInstrumentImage = null;
            }
            if (instrumentImageStream != null)
            {
                instrumentImageStream.Close();
                instrumentImageStream = null;
            }
            if(instrumentImageWriter != null)
			{
				instrumentImageWriter.Close();
				instrumentImageWriter = null;
			}
            if (m_selectedInstrumentFittingRange != null)
            {
                m_selectedInstrumentFittingRange.Dispose();
                m_selectedInstrumentFittingRange = null;
            }
            if (m_matricesToUseForRanking != null)
            {
                m_matricesToUseForRanking.Clear();
                m_matricesToUseForRanking = null;
            }
            if (m_instrumentListForCurrentProductItem != null)
            {
                m_instrumentListForCurrentProductItem.Clear();
                m_instrumentListForCurrentProductItem = null;
            }
            if (m_circuitFeaturePackagesPerSelectionInput != null)
            {
                m_circuitFeaturePackagesPerSelectionInput.Clear();
                m_circuitFeaturePackagesPerSelectionInput = null;
            }
            if (m_currentTextMatrixShouldReturnThisPrivateMatrix != null)
            {
                m_currentTextMatrixShouldReturnThisPrivateMatrix.Dispose();
                m_currentTextMatrixShouldReturnThisPrivateMatrix = null;
            }
        }
        #endregion

        #region Serialization code
        public override void WriteXml(XmlWriter writer)
        {
            // Version 2, serialize the ProductItemID
            writer.WriteStartElement(TAG_SERIALIZATIONVERSION);
            writer.WriteAttributeString(TAG_VALUE, @"2");
            writer.WriteEndElement();
            writer.WriteStartElement(TAG_PRODUCTSELECTIONGROUPITEMID);
            writer.WriteAttributeString(TAG_VALUE, XmlConvert.ToString(m_chosenProductItemID));
            writer.WriteEndElement();

            writer.WriteStartElement(TAG_PRODUCTLINEINCLUDEID);
            writer.WriteAttributeString(TAG_VALUE, XmlConvert.ToString(m_selectedInstrumentConfig.ProductLineIncludeID));
            writer.WriteEndElement();
            writer.WriteStartElement(TAG_PRODUCTFAMILYID);
            writer.WriteAttributeString(TAG_VALUE, XmlConvert.ToString(m_selectedInstrumentConfig.ProductFamilyID));
            writer.WriteEndElement();
            writer.WriteStartElement(TAG_STYLEID);
            writer.WriteAttributeString(TAG_VALUE, XmlConvert.ToString(m_selectedInstrumentConfig.StyleID));
            writer.WriteEndElement();
            writer.WriteStartElement(TAG_RECEIVERTYPE);
            // The receiver type is stored in an attribute named RICReceiverType rather than Value,
            // and ReadXmlElement reads it from that same attribute name. It reflects the Stock and
            // Custom checkboxes only while the RIC group is checked.
            if (m_styleGroups["RIC"] != null && m_styleGroups["RIC"].Checked)
            {
                if (m_ricRcvrTypeCustom.Checked)
                    writer.WriteAttributeString(TAG_RECEIVERTYPE, XmlConvert.ToString((int) RICReceiverTypeEnum.CustomReceiver));
                else
                    writer.WriteAttributeString(TAG_RECEIVERTYPE, XmlConvert.ToString((int) RICReceiverTypeEnum.StockReceiver));
            }
            else
                writer.WriteAttributeString(TAG_RECEIVERTYPE, XmlConvert.ToString((int) RICReceiverTypeEnum.None));
            writer.WriteEndElement();
            writer.WriteStartElement(TAG_MATRIX);
            // A missing matrix is written as an empty string, which ReadXmlElement turns back into
            // a default Matrix.
            if (m_selectedInstrumentConfig.Matrix == null)
                writer.WriteAttributeString(TAG_VALUE, @"");
            else
                writer.WriteAttributeString(TAG_VALUE, m_selectedInstrumentConfig.Matrix.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement(TAG_DESIGNGROUPID);
            writer.WriteAttributeString(TAG_VALUE, XmlConvert.ToString(m_selectedInstrumentConfig.DesignGroupID));
            writer.WriteEndElement();
            writer.WriteStartElement(TAG_CIRCUITFEATUREPACKAGEID);
            writer.WriteAttributeString(TAG_VALUE, XmlConvert.ToString(m_selectedInstrumentConfig.CircuitFeaturePackageID));
            writer.WriteEndElement();
        }

        public override void ReadXml(XmlReader reader)
        {
            AudiologyInstrumentConfig config = AudiologyInstrumentConfig.Empty;
            string endElementTag = GetType().FullName;

            #region Deserialize Complete ProductSelection.Side XML block into config object and then update UI with config values
            // The reader must be on this side's start element: either the full type name, or any
            // name containing ProductSelectionSide while this type's name contains
            // LegacyProductSelectionSide.
            if (reader.Name != endElementTag && !(reader.Name.Contains(@"ProductSelectionSide") && endElementTag.Contains(@"LegacyProductSelectionSide")))
            {
                throw new SerializationException(@"This object cannot be deserialized from the XML provided.");
            }
            endElementTag = reader.Name;

            // Reads forward until the end element whose name matches the start element, then steps
            // past it so the caller resumes on the next sibling. Elements with unknown names are
            // passed to ReadXmlElement, which ignores them.
            while (reader.Read())
            {
                // Stop at the end element of this side.
                if (reader.Name == endElementTag && reader.NodeType == XmlNodeType.EndElement)
                {
                    // Stepping past the end element leaves the reader on the next sibling for the
                    // caller.
                    reader.Read();
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    ReadXmlElement(reader, ref config);
                }
            }
            #endregion

            // Applying the config happens only after the whole block has been read, because the
            // product item, style and matrix must all be known before they are replayed.
            LoadInstrumentConfig(config);
        }

        /// <summary>Processes an individual XML node.  Returns whether the node was processed.</summary>
        private bool ReadXmlElement(XmlReader reader, ref AudiologyInstrumentConfig configToPopulate)
        {
            if (reader.Name == TAG_SERIALIZATIONVERSION)
            {
                // The version persists in the field across reads, so it must come before the
                // product item element in the same block to affect it.
                reader.MoveToAttribute(TAG_VALUE);
                m_versionOfLastDeserialization = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            else if (reader.Name == TAG_PRODUCTSELECTIONGROUPITEMID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                m_chosenProductItemID = XmlConvert.ToInt32(reader.Value);
                // For example, a version 1 file with product item 5 is read as 2; IDs other than
                // 4, 5 and 6 are not changed.
                if (m_versionOfLastDeserialization == 1)
                {
                    // Version 1 stored these product items with IDs that are 3 higher.
                    if (m_chosenProductItemID == 4 || m_chosenProductItemID == 5 || m_chosenProductItemID == 6)
                    {
                        m_chosenProductItemID -= 3;
                    }
                }
                return true;
            }
            else if (reader.Name == TAG_PRODUCTLINEID)
            {
                // The older ProductLineID tag fills the same ProductLineIncludeID field as the
                // current tag.
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.ProductLineIncludeID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            else if (reader.Name == TAG_PRODUCTLINEINCLUDEID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.ProductLineIncludeID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            else if (reader.Name == TAG_PRODUCTFAMILYID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.ProductFamilyID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            else if (reader.Name == TAG_STYLEID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.StyleID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            else if (reader.Name == TAG_RECEIVERTYPE)
            {
                reader.MoveToAttribute(TAG_RECEIVERTYPE);
                int rt = XmlConvert.ToInt32(reader.Value);
                configToPopulate.RICReceiverType = (RICReceiverTypeEnum)rt;
                return true;
            }
            else if (reader.Name == TAG_MATRIX)
            {
                reader.MoveToAttribute(TAG_VALUE);
                string matrix = reader.Value;
                // An empty matrix string yields a default Matrix, so the later ToString
                // comparisons in LoadInstrumentConfig have a non-null value.
                if (string.IsNullOrEmpty(matrix))
                {
                    configToPopulate.Matrix = new Matrix();
                }
                else
                {
                    configToPopulate.Matrix = new Matrix(matrix);
                }
                return true;
            }
            else if (reader.Name == TAG_DESIGNGROUPID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.DesignGroupID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            else if (reader.Name == TAG_CIRCUITFEATUREPACKAGEID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.CircuitFeaturePackageID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            return false;   // didn't process the node
        }
        #endregion

        // ReSharper disable once FunctionComplexityOverflow
        private void LoadInstrumentConfig(AudiologyInstrumentConfig config)
        {
            // The catalog edition comes from the product line include. If it differs from the
            // parent's catalog and the two are not compatible, the load is marked failed and
            // nothing else changes.
            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyGeneralData generalData = (IAudiologyGeneralData) factory.Create(@"IAudiologyGeneralData");
            int desiredCatalogEdition = generalData.GetCatalogEditionFromProductLineInclude(config.ProductLineIncludeID);
            if (m_parent.m_catalogID != desiredCatalogEdition && !CatalogCanBeReadByParent(desiredCatalogEdition))
            {
                m_attemptedDeserializationSuccessful = false;
                return;
            }
            m_attemptedDeserializationInstrumentConfig = config;
            // Registration happens before any replay, using the parent's catalog ID.
            ProductSelectionManager.RegisterInstrumentBeingReadOrOpened(config, m_parent.m_catalogID);

            // Suppress the selected instrument events while the config is being loaded.
            m_suppressSelectedInstrumentChangedEvent = true;
            m_currentlyLoadingConfig = true;
            try
            {
                // Set the product, style group, style, receiver type, and matrix.  These should map you down to a valid instrument config row.
                bool styleIsFound = false;
                // The positive ID is tried first, and then the negative ID, which uses the
                // show-all instrument list. If the style is still not found, the not-found
                // exception is caught below and the load is marked failed.
                if (CheckIfProductItemExists(m_chosenProductItemID))
                {
                    ChooseProductItem(m_chosenProductItemID);
                    styleIsFound = SetStyleIfFound(config);
                }
                if (!styleIsFound)
                {
                    ChooseProductItem(m_chosenProductItemID * -1);
                    styleIsFound = SetStyleIfFound(config);
                }
                if (!styleIsFound)
                {
                    throw new ProductSelectionDeserializedProductNotFoundException(
                        string.Format(CultureInfo.InvariantCulture,
                            @"You cannot find the product under the ProductItem with ID of {0} because it does not exist.",
                            m_chosenProductItemID));
                }

                // Each enabled option is checked exactly when the saved package is in its set.
                // Each assignment runs outside suppression, so its handler can rerun the cascade;
                // that makes the order of circuit options, then volume controls, then memories
                // matter.
                Hashtable cfPackageIdsForThisSelectionInput;
                if (m_circuitOptions[@"PDI"] != null && m_circuitOptions[@"PDI"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"PDI"];
                    m_circuitOptions[@"PDI"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_circuitOptions[@"IndCoil"] != null && m_circuitOptions[@"IndCoil"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"IndCoil"];
                    m_circuitOptions[@"IndCoil"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_circuitOptions[@"ATR"] != null && m_circuitOptions[@"ATR"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"ATR"];
                    m_circuitOptions[@"ATR"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_volumeControls[@"NoVC"] != null && m_volumeControls[@"NoVC"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"NoVC"];
                    m_volumeControls[@"NoVC"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_volumeControls[@"VC"] != null && m_volumeControls[@"VC"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"VC"];
                    m_volumeControls[@"VC"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_volumeControls[@"DigVC"] != null && m_volumeControls[@"DigVC"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"DigVC"];
                    m_volumeControls[@"DigVC"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_volumeControls[@"CapVC"] != null && m_volumeControls[@"CapVC"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"CapVC"];
                    m_volumeControls[@"CapVC"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_volumeControls[@"TouchVC"] != null && m_volumeControls[@"TouchVC"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"TouchVC"];
                    m_volumeControls[@"TouchVC"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_volumeControls[@"RockerVC"] != null && m_volumeControls[@"RockerVC"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"RockerVC"];
                    m_volumeControls[@"RockerVC"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_memories[@"1M"] != null && m_memories[@"1M"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"1M"];
                    m_memories[@"1M"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_memories[@"2M"] != null && m_memories[@"2M"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"2M"];
                    m_memories[@"2M"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_memories[@"4M"] != null && m_memories[@"4M"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"4M"];
                    m_memories[@"4M"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                if (m_memories[@"4T2"] != null && m_memories[@"4T2"].Enabled)
                {
                    cfPackageIdsForThisSelectionInput = (Hashtable) m_circuitFeaturePackagesPerSelectionInput[@"4T2"];
                    m_memories[@"4T2"].Checked = cfPackageIdsForThisSelectionInput.Contains(config.CircuitFeaturePackageID);
                }
                // The receiver type comes from the saved value. When it is None, it is derived
                // from the matrix with Corrections.GetReceiverTypeFromMatrix, and anything that is
                // not stock becomes Custom.
                if (m_styleGroups[@"RIC"] != null
                    && m_styleGroups[@"RIC"].Checked)
                {
                    m_ricRcvrType.Clear();
                    m_ricRcvrType.Add(m_ricRcvrTypeCustom);
                    m_ricRcvrType.Add(m_ricRcvrTypeStock);
                    if (config.RICReceiverType == RICReceiverTypeEnum.CustomReceiver)
                        m_ricRcvrTypeCustom.Checked = true;
                    else if (config.RICReceiverType == RICReceiverTypeEnum.StockReceiver)
                        m_ricRcvrTypeStock.Checked = true;
                    else if (Corrections.GetReceiverTypeFromMatrix(config.Matrix) == RICReceiverTypeEnum.StockReceiver)
                        m_ricRcvrTypeStock.Checked = true;
                    else
                        m_ricRcvrTypeCustom.Checked = true;
                }
                // Selecting the public twin of the ranked matrix that has the saved matrix string
                // goes through Matrix_SelectedChanged, which rebuilds m_selectedInstrumentConfig.
                SelectionMatrix2 matrixRepresentation = null;
                foreach (SelectionMatrix2 sm in m_matricesToUseForRanking)
                {
                    if (sm.MatrixFull == config.Matrix.ToString())
                    {
                        matrixRepresentation = sm;
                        break;
                    }
                }
                if (matrixRepresentation != null)
                    SelectSpecificPublicMatrix(matrixRepresentation);

                // Check that the reselected instrument config matches the one that came in from XML.
                if (m_selectedInstrumentConfig.CircuitFeaturePackageID == config.CircuitFeaturePackageID
                    && m_selectedInstrumentConfig.DesignGroupID == config.DesignGroupID
                    && m_selectedInstrumentConfig.Matrix.ToString() == config.Matrix.ToString()
                    && m_selectedInstrumentConfig.ProductFamilyID == config.ProductFamilyID
                    && m_selectedInstrumentConfig.StyleID == config.StyleID
                    )
                {
                    m_attemptedDeserializationSuccessful = true;
                }
                else
                {
                    m_attemptedDeserializationSuccessful = false;
                }
                FireSelectedInstrumentChangedEvent();
            }
            catch (ProductSelectionDeserializedProductNotFoundException)
            {
                // Only the not-found exception is turned into a failed load. Any other exception
                // propagates after the finally block has reset both loading flags.
                m_attemptedDeserializationSuccessful = false;
            }
            finally
            {
                m_suppressSelectedInstrumentChangedEvent = false;
                m_currentlyLoadingConfig = false;
            }
        }

        private bool CatalogCanBeReadByParent(int configCatalogID)
        {
            // Compatibility is decided by
            // ProductSelectionManager.AreInstrumentAndCatalogCompatible, with the parent's
            // CatalogID as the second argument.
            return ProductSelectionManager.AreInstrumentAndCatalogCompatible(configCatalogID, m_parent.CatalogID);
        }

        private bool CheckIfProductItemExists(int productItemID)
        {
            // Looks for an exact ID among items and their sub-items; unlike ChooseProductItem, it
            // gives a negative ID no special handling.
            foreach (ProductGroup pg in m_parent.ProductGroups)
            {
                foreach (IGroupItem pi in pg.ProductItems)
                {
                    if (pi.ID == productItemID)
                    {
                        return true;
                    }
                    if (pi.SubItems != null && pi.SubItems.Count > 0)
                    {
                        foreach (IGroupItem si in pi.SubItems)
                        {
                            if (si.ID == productItemID)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        private bool SetStyleIfFound(AudiologyInstrumentConfig config)
        {
            bool success = false;
            AddStyleGroups();
            // The loop runs over a snapshot, because checking a group reruns
            // SetSelectedStyleGroup, which can remove groups; groups that are gone are skipped.
            foreach (SelectionInput ss in m_styleGroups.ToList())  // being careful about enumerated modification
            {
                if (m_styleGroups.Contains(ss))
                {
                    // For example, for a saved BTE 13 style, Custom is checked first and none of
                    // its styles holds the ID. BTE is checked next, and its BTE 13 style is
                    // checked, which ends the search.
                    ss.Checked = true;
                    foreach (SelectionInput si in m_styles)
                    {
                        foreach (int styleID in LookupStyleIDsPerStyleKey(si.Key))
                        {
                            if (styleID == config.StyleID)
                            {
                                si.Checked = true;
                                success = true;
                                break;
                            }
                        }
                        if (success)
                            break;
                    }
                    if (success)
                        break;
                }
            }
            return success;
        }

        public override bool OkayToChangeState()
        {
            // For example, ChooseProductItem raises the counter from 0 to 1 and asks
            // StateChanging, its nested ClearSelection goes from 1 to 2 without asking, and the
            // two DoneChangingState calls bring it back to 0.
            if (m_requestCountToChangeState == 0)
            {
                CancelEventArgs e = new CancelEventArgs();
                if (StateChanging != null)
                    StateChanging(this, e);
                if (e.Cancel)
                    return false;
                else
                {
                    m_requestCountToChangeState++;
                    return true;
                }
            }
            else
            {
                m_requestCountToChangeState++;
                return true;
            }
        }

        public override void DoneChangingState()
        {
            // Every successful OkayToChangeState needs exactly one matching call here;
            // StateChanged fires only on the return to zero.
            m_requestCountToChangeState--;
            if (m_requestCountToChangeState == 0)
            {
                if (StateChanged != null)
                    StateChanged(this, EventArgs.Empty);
            }
        }
    }
}
