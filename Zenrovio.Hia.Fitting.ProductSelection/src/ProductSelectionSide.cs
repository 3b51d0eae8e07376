/*
 * Manages the product selection for one ear, taking a chosen product item through a cascade of
 * style, circuit option, volume control, memory, RIC receiver type and matrix choices.
 * ChooseProductItem loads the candidate instrument rows from the parent manager's data object and
 * drops rows for some target audiences and special cases. SetEnabledStatesOfAllSelectionInputs
 * then narrows those rows step by step, using circuit-feature-package sets built once in the
 * constructor, and sets each input's enabled and checked state as it goes. The surviving rows are
 * ranked privately in m_matricesToUseForRanking and copied into the public m_matrices list, where
 * selecting a matrix looks up its design group and builds the AudiologyInstrumentConfig, image and
 * fitting range. State changes are bracketed by OkayToChangeState and DoneChangingState, and
 * WriteXml and ReadXml save the selection and replay it against a freshly loaded product item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Framework.Xml;
using InspireStringEnums;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    /// <summary>
    /// This class represents one side of the ProductSelectionManager which is responsible for exporting
    /// lists of data for product selection.  The user interface will use this class heavily.
    /// </summary>
    public class ProductSelectionSide : ProductSelectionSideBase
    {
        #region Private Constants

        /// <summary>
        /// These tags name the XML elements that WriteXml writes and ReadXmlElement matches, so
        /// renaming one makes saved selections unreadable. Each element keeps its value in an
        /// attribute named by TAG_VALUE, except the receiver element, whose attribute is named
        /// TAG_RECEIVERTYPE when written and when read. TAG_PRODUCTLINEID is only ever read, and it
        /// fills the same ProductLineIncludeID field as TAG_PRODUCTLINEINCLUDEID.
        /// </summary>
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

        #endregion

        #region Public Events

        /// <summary>
        /// Every raiser below copies the event's delegate into a local before testing it for null,
        /// so a handler removed between the test and the call cannot turn the call into a null
        /// dereference. A StateChanging handler may set Cancel on the CancelEventArgs, and
        /// OkayToChangeState reads that flag to refuse the change.
        /// </summary>
        public override event CancelEventHandler StateChanging;
        void OnStateChanging(CancelEventArgs e)
        {
            CancelEventHandler h = StateChanging;
            if (h != null) h(this, e);
        }

        public override event EventHandler StateChanged;
        void OnStateChanged()
        {
            EventHandler h = StateChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        public override event EventHandler StyleGroupsListChanged;
        void OnStyleGroupsListChanged()
        {
            EventHandler h = StyleGroupsListChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        public override event EventHandler StylesListChanged;
        void OnStylesListChanged()
        {
            EventHandler h = StylesListChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        public override event EventHandler VolumeControlsListChanged;
        void OnVolumeControlsListChanged()
        {
            EventHandler h = VolumeControlsListChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        public override event EventHandler CircuitOptionsListChanged;
        void OnCircuitOptionsListChanged()
        {
            EventHandler h = CircuitOptionsListChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike the overridden list events, this one is declared here and is raised only by the
        /// circuit-option handler, after the whole cascade has been recomputed and input
        /// suppression has been lifted again.
        /// </summary>
        public event EventHandler CircuitOptionsCheckedChanged;
        void OnCircuitOptionsCheckedChanged()
        {
            EventHandler h = CircuitOptionsCheckedChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        public override event EventHandler MemoryOptionsListChanged;
        void OnMemoryOptionsListChanged()
        {
            EventHandler h = MemoryOptionsListChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        public override event EventHandler MatricesListChanged;
        void OnMatricesListChanged()
        {
            EventHandler h = MatricesListChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        public override event EventHandler ReceiverTypeListChanged;
        void OnReceiverTypeListChanged()
        {
            EventHandler h = ReceiverTypeListChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised only through FireSelectedInstrumentChangedEvent, which skips it while a saved
        /// configuration is being replayed; DueToMatrixChange is true when a newly selected matrix
        /// produced the new configuration.
        /// </summary>
        public override event EventHandler<InstrumentChangedEventArgs> SelectedInstrumentChanged;
        void OnSelectedInstrumentChanged(InstrumentChangedEventArgs e)
        {
            EventHandler<InstrumentChangedEventArgs> h = SelectedInstrumentChanged;
            if (h != null) h(this, e);
        }
        #endregion

        #region Private Members
        /// <summary>
        /// The other ear. When this side goes from no instrument to an instrument, or clears its
        /// instrument, the other side is asked to rerank its matrices against the current target.
        /// </summary>
        private readonly Side m_oppositeSide;
        private readonly ProductSelectionManager m_parent;
        private readonly Side m_side;
        /// <summary>
        /// Holds the configuration last read from XML. It is stored after the catalog check and
        /// before the load is replayed, so a caller can see what was asked for even when the replay
        /// fails; it stays Empty until a load passes the catalog check.
        /// </summary>
        private Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig m_attemptedDeserializationInstrumentConfig = Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig.Empty;
        /// <summary>
        /// Starts true, so a side that never deserialized reports success; LoadInstrumentConfig
        /// sets it false on a catalog mismatch, a product that cannot be found, or a rebuilt
        /// configuration that differs from the saved one.
        /// </summary>
        private bool m_attemptedDeserializationSuccessful = true;
        /// <summary>
        /// Stream and writer are handed by reference to the image loader, which may create or
        /// replace them; they are closed when the selection is cleared and closed and released in
        /// Dispose.
        /// </summary>
        private MemoryStream instrumentImageStream;
        private BinaryWriter instrumentImageWriter;
        /// <summary>
        /// Stored as a positive ID, since ChooseProductItem flips a negative ID before saving it
        /// here. It is written to XML, read back by ReadXmlElement, and compared against fixed item
        /// IDs by the volume-control, micro RIC and memory rules.
        /// </summary>
        private int m_chosenProductItemID;
        /// <summary>
        /// Maps a selection-input key such as "VC" or "4T2" to a Hashtable used as a set, whose
        /// keys are the circuit feature package IDs that satisfy that input and whose values are
        /// all null. The constructor fills it once. Every input passed to
        /// FilterOutRowsForThisSelectionInput must have its key here, because a missing entry casts
        /// to null and the Contains call on it then throws.
        /// </summary>
        private Hashtable m_circuitFeaturePackagesPerSelectionInput;
        private SelectionInputs m_circuitOptions;
        private SelectionInputs m_volumeControls;
        /// <summary>
        /// The ranking list: one SelectionMatrix2 per row left at the end of the cascade.
        /// Recommended flags live on these objects, while the public m_matrices list holds separate
        /// copies that carry the user's Selected flag.
        /// </summary>
        private SelectionMatrices m_matricesToUseForRanking = new SelectionMatrices();
        /// <summary>
        /// Defaults to 2, the version WriteXml writes, so the version-1 product item remapping in
        /// ReadXmlElement applies only after a SerializationVersion element with value 1 has been
        /// read ahead of the product item element.
        /// </summary>
        private int m_versionOfLastDeserialization = 2;
        /// <summary>
        /// Product family IDs. When every row of the current instrument list belongs to one of
        /// these families, circuit and memory options that are both disabled and unchecked are
        /// taken out of their lists instead of being shown disabled; a single row from any other
        /// family keeps them all.
        /// </summary>
        private readonly IEnumerable<int> _hideOptionsProductFamilies = new List<int>
                                                                   {
                                                                       870,
                                                                       871,
                                                                       872,
                                                                       980,
                                                                       981,
                                                                       982,
                                                                       983,
                                                                       984
                                                                   };
        /// <summary>
        /// The three receiver-type inputs are created once and reused, so their Checked state
        /// outlives each rebuild of m_ricRcvrType, the visible list. The cascade only ever adds
        /// Stock and Custom to that list; the heart-rate input's Checked state is read when the
        /// configuration and the saved receiver type are built.
        /// </summary>
        private readonly SelectionInput m_ricRcvrTypeStock;
        private readonly SelectionInput m_ricRcvrTypeCustom;
        private readonly SelectionInput m_ricRcvrTypeCustomHR;
        private readonly SelectionInputs m_ricRcvrType;
        /// <summary>
        /// True only inside LoadInstrumentConfig; Matrix_SelectedChanged passes its negation to the
        /// other side so that a load does not make that side jump to its recommended matrix.
        /// </summary>
        private bool m_currentlyLoadingConfig;
        private SelectionMatrix2 m_currentTextMatrixShouldReturnThisPrivateMatrix;
        /// <summary>
        /// The candidate instruments for the chosen product item, one DataRow per instrument and
        /// matrix, read by every filter below. It is replaced rather than set to null until
        /// Dispose.
        /// </summary>
        private DataTable m_instrumentListForCurrentProductItem;
        private bool m_isDirty;
        private SelectionMatrices m_matrices;
        private SelectionInputs m_memories;
        /// <summary>
        /// Nesting depth of OkayToChangeState and DoneChangingState pairs; zero means no state
        /// change is in progress.
        /// </summary>
        private int m_requestCountToChangeState;
        private string m_selectedInstrumentCircuitDescription;
        private AudiologyInstrumentConfig m_selectedInstrumentConfig;
        private FittingRange m_selectedInstrumentFittingRange;
        private Image m_selectedInstrumentImage;
        private string m_selectedInstrumentProductName;
        private int m_selectedAudiologyInstrumentID;
        private SelectionInputs m_styleGroups;
        private SelectionInputs m_styles;
        /// <summary>
        /// True only while a cascade runs because the style changed. In that window
        /// FilterOutRowsForThisSelectionInput chooses default volume controls, PDI and induction
        /// coil, and the memory step applies its catalog rule; a cascade started by the user
        /// ticking an option leaves those choices alone.
        /// </summary>
        private bool m_styleWasJustSet;
        /// <summary>
        /// Set while a saved configuration is replayed, so the intermediate matrix selections raise
        /// no SelectedInstrumentChanged and do not mark the side dirty.
        /// </summary>
        private bool m_suppressSelectedInstrumentChangedEvent;
        /// <summary>
        /// Set around every cascade run. The check-changed handlers do nothing while it is set, so
        /// the Checked writes the cascade makes itself do not start it again.
        /// </summary>
        private bool m_suppressSelectionInputCheckedChangedEvents;
        /// <summary>
        /// Records the chooseDefaultReceiver argument of the latest cascade run, including runs
        /// that return early for want of a table.
        /// </summary>
        private bool _isDefaultReceiverSelected;
        /// <summary>
        /// Backing fields for the lazily repaired selection properties; each may point to an input
        /// that is no longer in its list after a rebuild, which the getters detect with Contains.
        /// </summary>
        private SelectionInput _selectedStyle;
        private SelectionMatrix2 _selectedMatrix;
        private SelectionInput _selectedRICReceiverType;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        internal ProductSelectionSide(ProductSelectionManager parent, Side side)
        {
            // The parent is stored first because the precalculation below reads its
            // circuit-feature map.
            m_parent = parent;
            m_side = side;

            // Only Right and Left are accepted; any other Side value throws ArgumentException, so
            // m_oppositeSide is always the other ear.
            if (side == Side.Right) m_oppositeSide = Side.Left;
            else if (side == Side.Left) m_oppositeSide = Side.Right;
            else throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                "The side parameter can only be Right or Left.  {0} is not allowed.", side));

            // The lists must exist before ClearSelectedInstrumentVariables and the first cascade,
            // which read them and raise notifications about them.
            m_styleGroups = new SelectionInputs();
            m_styles = new SelectionInputs();
            m_circuitOptions = new SelectionInputs();
            m_volumeControls = new SelectionInputs();
            m_memories = new SelectionInputs();
            m_matrices = new SelectionMatrices();
            m_ricRcvrType = new SelectionInputs();
            // Sets the configuration to Empty so HasSelectedInstrument starts false. It also fires
            // SelectedInstrumentChanged, which cannot reach any handler yet but does mark the side
            // dirty; that mark is undone at the end of the constructor.
            ClearSelectedInstrumentVariables();

            // Each call turns a DataTable.Select filter over CIRCUITFEATURE into a set of packages
            // stored under the given key. The keys are the same strings used as SelectionInput
            // keys for circuit options, volume controls and memories, which is how
            // FilterOutRowsForThisSelectionInput finds the set for an input.
            m_circuitFeaturePackagesPerSelectionInput = new Hashtable();
            PrecalculateCircuitFeaturePackagesForSelectionInput("PDI", "CIRCUITFEATURE = 4 or CIRCUITFEATURE = 13");
            PrecalculateCircuitFeaturePackagesForSelectionInput("IndCoil", "CIRCUITFEATURE = 5 or CIRCUITFEATURE = 6 or CIRCUITFEATURE = 12");
            PrecalculateCircuitFeaturePackagesForSelectionInput("ATR", "CIRCUITFEATURE = 6 or CIRCUITFEATURE = 7 or CIRCUITFEATURE = 12");
            // NoVC is a complement: a package lands in it only if none of its rows carries any of
            // the listed features. A package with feature rows {3, 8} is left out because of its
            // 3, while a package with rows {8, 9} is kept.
            PrecalculateCircuitFeaturePackagesForSelectionInputNotIn("NoVC", "CIRCUITFEATURE in (3, 87, 89, 91, 92, 94, 95)");
            PrecalculateCircuitFeaturePackagesForSelectionInput("VC", "CIRCUITFEATURE = 3");
            PrecalculateCircuitFeaturePackagesForSelectionInput("DigVC", "CIRCUITFEATURE = 87");
            PrecalculateCircuitFeaturePackagesForSelectionInput("CapVC", "CIRCUITFEATURE = 89 or CIRCUITFEATURE = 92 or CIRCUITFEATURE = 94");
            PrecalculateCircuitFeaturePackagesForSelectionInput("TouchVC", "CIRCUITFEATURE = 91");
            PrecalculateCircuitFeaturePackagesForSelectionInput("RockerVC", "CIRCUITFEATURE = 95");
            PrecalculateCircuitFeaturePackagesForSelectionInput("1M", "CIRCUITFEATURE = 8");
            PrecalculateCircuitFeaturePackagesForSelectionInput("2M", "CIRCUITFEATURE = 9");
            // Both memory sets start from packages that have feature 11. 4M keeps those that also
            // have feature 90 or 95, and 4T2 keeps those that have neither. A package with rows
            // {11, 90} is in 4M, one with only {11} is in 4T2, and one with {90} but no 11 is in
            // neither.
            PrecalculateCircuitFeaturePackagesFor4M("CIRCUITFEATURE in (90, 95)");
            PrecalculateCircuitFeaturePackagesFor4T2("CIRCUITFEATURE in (90, 95)");

            // Style groups and memory options are created up front; their check-changed handlers
            // are attached as each input is made.
            AddStyleGroups();
            AddMemoryOptions();

            // The receiver inputs must exist before the first cascade below, which reads their
            // Checked state. Stock is created checked, the other two unchecked.
            m_ricRcvrTypeStock = new SelectionInput(this, "Stock", AudiologyTranslator.GetString(AudiologyStringKeys.stock), true, false, string.Empty);
            m_ricRcvrTypeCustom = new SelectionInput(this, "Custom", AudiologyTranslator.GetString(AudiologyStringKeys.custom_receiver), false, false, string.Empty);
            m_ricRcvrTypeCustomHR = new SelectionInput(this, "CustomHR", AudiologyTranslator.GetString(AudiologyStringKeys.customHR), false, false, string.Empty);

            // The first cascade runs over an empty table with no default style, so every style key
            // is skipped and the option inputs come out disabled.
            SetInstrumentListToEmptyDataTable();
            SetSelectedStyleGroup(false);
            foreach (SelectionInput input in m_circuitOptions)
                input.CheckedChanged += SelectionInput_CircuitOption_CheckedChanged;
            // All three receiver inputs share one handler, which keeps them mutually exclusive and
            // reruns the cascade.
            m_ricRcvrTypeStock.CheckedChanged += SelectionInput_RICRcvrType_CheckedChanged;
            m_ricRcvrTypeCustom.CheckedChanged += SelectionInput_RICRcvrType_CheckedChanged;
            m_ricRcvrTypeCustomHR.CheckedChanged += SelectionInput_RICRcvrType_CheckedChanged;

            // Construction is not a user change, so the dirty mark made by
            // ClearSelectedInstrumentVariables is cleared.
            m_isDirty = false;
        }
        /// <summary>
        /// DataTable columns:
        /// CIRCUITFEATUREPACKAGE
        /// CIRCUITFEATURE
        /// </summary>
        private void PrecalculateCircuitFeaturePackagesForSelectionInput(string key, string selectClauseFilter)
        {
            // Matching rows may repeat a package, for example a package with both feature 6 and
            // feature 12 matches the ATR filter twice, so each package is added once;
            // Hashtable.Add throws on a duplicate key.
            DataRow[] rows = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select(selectClauseFilter);
            Hashtable table = new Hashtable();
            foreach (DataRow row in rows)
            {
                int circuitFeaturePackage = Convert.ToInt32(row["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                if (!table.Contains(circuitFeaturePackage))
                    table.Add(circuitFeaturePackage, null);
            }
            m_circuitFeaturePackagesPerSelectionInput.Add(key, table);
        }
        /// <summary>
        /// DataTable columns:
        /// CIRCUITFEATUREPACKAGE
        /// CIRCUITFEATURE
        /// </summary>
        private void PrecalculateCircuitFeaturePackagesForSelectionInputNotIn(string key, string selectClauseFilter)
        {
            // For each row of the whole map, every matching row is scanned; the row's package goes
            // into the set only if no matching row shares it. The cost is map rows times matching
            // rows, paid once per side.
            DataRow[] matchRows = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select(selectClauseFilter);
            Hashtable notFoundTable = new Hashtable();
            foreach (DataRow notFoundRow in m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Rows)
            {
                int notFoundCircuitFeaturePackage = Convert.ToInt32(notFoundRow["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                
                bool isMatch = false;
                foreach (DataRow matchRow in matchRows)
                {
                    int matchCircuitFeaturePackage = Convert.ToInt32(matchRow["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                    if (notFoundCircuitFeaturePackage == matchCircuitFeaturePackage)
                        isMatch = true;
                }
                if (!isMatch && !notFoundTable.Contains(notFoundCircuitFeaturePackage))
                    notFoundTable.Add(notFoundCircuitFeaturePackage, null);
            }
            m_circuitFeaturePackagesPerSelectionInput.Add(key, notFoundTable);
        }
        private void PrecalculateCircuitFeaturePackagesFor4M(string selectString)
        {
            // The 4M set is the intersection of the packages having feature 11 and the packages
            // matching selectString.
            DataRow[] programmable = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select("CIRCUITFEATURE = 11");
            DataRow[] retuningSwitch = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select(selectString);
            Hashtable table = new Hashtable();
            foreach (DataRow programmableRow in programmable)
            {
                int programmableCircuitFeaturePackage = Convert.ToInt32(programmableRow["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                foreach (DataRow retuningSwitchRow in retuningSwitch)
                {
                    int retuningSwitchCircuitFeaturePackage = Convert.ToInt32(retuningSwitchRow["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                    if (programmableCircuitFeaturePackage == retuningSwitchCircuitFeaturePackage)
                        if (!table.Contains(programmableCircuitFeaturePackage))
                            table.Add(programmableCircuitFeaturePackage, null);
                }
            }
            m_circuitFeaturePackagesPerSelectionInput.Add("4M", table);
        }
        /// <summary>
        /// The 4T2 set is the packages having feature 11 minus those matching selectString; the
        /// inner loop stops at the first shared package.
        /// </summary>
        private void PrecalculateCircuitFeaturePackagesFor4T2(string selectString)
        {
            DataRow[] programmable = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select("CIRCUITFEATURE = 11");
            DataRow[] retuningSwitch = m_parent.m_circuitFeatureToCircuitFeaturePackageMap.Select(selectString);
            Hashtable notFoundTable = new Hashtable();
            foreach (DataRow programmableRow in programmable)
            {
                int programmableCircuitFeaturePackage = Convert.ToInt32(programmableRow["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);

                bool isMatch = false;
                foreach (DataRow retuningSwitchRow in retuningSwitch)
                {
                    int retuningSwitchCircuitFeaturePackage = Convert.ToInt32(retuningSwitchRow["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                    if (programmableCircuitFeaturePackage == retuningSwitchCircuitFeaturePackage)
                    {
                        isMatch = true;
                        break;
                    }
                }

                if (!isMatch && !notFoundTable.Contains(programmableCircuitFeaturePackage))
                    notFoundTable.Add(programmableCircuitFeaturePackage, null);
            }
            m_circuitFeaturePackagesPerSelectionInput.Add("4T2", notFoundTable);
        }
        public bool IsDefaultReceiverSelected
        {
            // True when the latest cascade run was asked to choose the default receiver type.
            get { return _isDefaultReceiverSelected; }
        }

        public override WarrantyDuration StandardWarrantyDuration
        {
            // Each read queries the data object afresh for the selected configuration's product
            // line include; GetWarrantyDurations decides what a missing row or several rows
            // produce.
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
            set
            {
                m_selectedInstrumentProductName = value;
                RaisePropertyChanged(() => SelectedInstrumentProductName);
            }
        }

        public int SelectedAudiologyInstrumentID
        {
            get { return m_selectedAudiologyInstrumentID; }
            set
            {
                m_selectedAudiologyInstrumentID = value;
                RaisePropertyChanged(() => SelectedAudiologyInstrumentID);
                RaisePropertyChanged(() => SelectedAudiologyInstrumentIdDebugText);
            }
        }
        public string SelectedAudiologyInstrumentIdDebugText
        {
            get
            {
                // Shows the ID only when the app setting ShowAudiologyInstrumentID equals "true"
                // in any letter case; an ID of 1234 then gives "[1234]". Any other value, or no
                // setting, gives an empty string, which is why the ID setter also raises a change
                // for this property.
                string showAppSetting = SDKAppSettings.GetAppSettingFromAnywhere("ShowAudiologyInstrumentID");
                if (!String.IsNullOrEmpty(showAppSetting) && showAppSetting.ToLowerInvariant() == "true")
                {
                    return "[" + m_selectedAudiologyInstrumentID + "]";
                }
                return "";
            }
        }

        public SelectionInputs Styles
        {
            get { return m_styles; }
            // Replacing the list here does not move handlers; SetSelectedStyleGroup is what
            // attaches the style handler to each input it creates.
            set { m_styles = value; RaisePropertyChanged(() => Styles); }
        }

        public SelectionInput SelectedStyle
        {
            get
            {
                // The stored style is repaired whenever it is null or has dropped out of Styles,
                // which happens each time SetSelectedStyleGroup rebuilds the list. The first style
                // then becomes the only checked one; with an empty list the result is null and
                // nothing is checked. A read can therefore change Checked flags.
                if (_selectedStyle == null || !Styles.Contains(_selectedStyle))
                {
                    _selectedStyle = Styles.FirstOrDefault();
                    foreach (var style in Styles)
                        style.Checked = false;
                    if (_selectedStyle != null)
                        _selectedStyle.Checked = true;
                }
                return _selectedStyle;
            }
            set
            {
                // The value must not be null, since all styles are unchecked before it is checked.
                // The cascade is then rerun as a style change, the ranking is redone and the
                // recommended matrix selected even when the cascade kept the old matrix list, and
                // bindings for the receiver and matrix properties are told to refresh.
                _selectedStyle = value;
                foreach (var style in Styles)
                    style.Checked = false;
                _selectedStyle.Checked = true;
                RaisePropertyChanged(() => SelectedStyle);

                SetSelectedVolumeControl(true);

                RankMatricesAndSetRecommended();
                ReloadPublicMatricesListFromPrivateMatricesList(null);

                RaisePropertyChanged(() => RICReceiverType);
                RaisePropertyChanged(() => SelectedRICReceiverType);
                RaisePropertyChanged(() => Matrices);
                RaisePropertyChanged(() => SelectedMatrix);
            }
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

        /// <summary>
        /// Gets the matrices. Do not control the selection state by writing directly to this collection. Use the SelectedMatrix instead.
        /// </summary>
        public override SelectionMatrices Matrices
        {
            get { return m_matrices; }
        }
        /// <summary>
        /// Tracks the currently selected matrix for this side in this instance of the product selection manager.
        /// </summary>
        public SelectionMatrix2 SelectedMatrix
        {
            get
            {
                // Same repair as SelectedStyle: a stale or null choice is replaced by the first
                // public matrix, which alone becomes Selected. Setting Selected on a public matrix
                // is the same route the rest of this class uses to select one, so a read can lead
                // to a new instrument configuration.
                if (_selectedMatrix == null || !Matrices.Contains(_selectedMatrix))
                {
                    _selectedMatrix = Matrices.FirstOrDefault();
                    foreach (var matrix in Matrices)
                        matrix.Selected = false;
                    if (_selectedMatrix != null)
                        _selectedMatrix.Selected = true;
                }
                return _selectedMatrix;
            }
            set
            {
                // The value must not be null. All matrices are unselected and then the given one
                // selected, so it ends as the only selected matrix.
                _selectedMatrix = value;
                RaisePropertyChanged(() => SelectedMatrix);
                foreach (var matrix in Matrices)
                    matrix.Selected = false;
                _selectedMatrix.Selected = true;
            }
        }
        /// <summary>
        /// May return null if an instrument is not selected.
        /// </summary>
        public Image SelectedInstrumentImage
        {
            get { return m_selectedInstrumentImage; }
            set
            {
                m_selectedInstrumentImage = value;
                RaisePropertyChanged(() => SelectedInstrumentImage);
            }
        }

        /// <summary>
        /// May return null if an instrument is not selected.
        /// </summary>
        public override FittingRange SelectedInstrumentFittingRange
        {
            get { return m_selectedInstrumentFittingRange; }
        }
        /// <summary>
        /// May return null if an instrument is not selected.
        /// </summary>
        public override string SelectedInstrumentCircuitDescription
        {
            get { return m_selectedInstrumentCircuitDescription; }
        }
        /// <summary>
        /// May return null if an instrument is not selected.
        /// </summary>
        public override AudiologyInstrumentConfig SelectedInstrumentConfig
        {
            get { return m_selectedInstrumentConfig; }
        }

        public override bool HasSelectedInstrument
        {
            // An instrument counts as selected whenever the configuration differs from
            // AudiologyInstrumentConfig.Empty; ClearSelectedInstrumentVariables restores Empty.
            get { return m_selectedInstrumentConfig != AudiologyInstrumentConfig.Empty; }
        }
        public SelectionInputs RICReceiverType
        {
            get { return m_ricRcvrType; }
        }

        public SelectionInput SelectedRICReceiverType
        {
            get
            {
                // When the stored type is stale, the first listed type becomes the only checked
                // one and, unlike the other repaired getters, the matrices are reranked and
                // reloaded, so a read can change the selected matrix. With an empty receiver list
                // the stored value becomes null.
                if (_selectedRICReceiverType == null || !RICReceiverType.Contains(_selectedRICReceiverType))
                {
                    _selectedRICReceiverType = RICReceiverType.FirstOrDefault();
                    foreach (var receiver in RICReceiverType)
                        receiver.Checked = false;
                    if (_selectedRICReceiverType != null)
                        _selectedRICReceiverType.Checked = true;
                    RankMatricesAndSetRecommended();
                    ReloadPublicMatricesListFromPrivateMatricesList(null);

                    RaisePropertyChanged(() => Matrices);
                    RaisePropertyChanged(() => SelectedMatrix);

                    RaisePropertyChanged(() => RICReceiverType);
                    RaisePropertyChanged(() => SelectedRICReceiverType);
                }
                return _selectedRICReceiverType;
            }
            set
            {
                // Null is accepted and simply unchecks every type. A non-null value is checked,
                // then the volume controls are rebuilt, the cascade is rerun as a style change
                // with default receiver choice, and the recommended matrix is reselected.
                _selectedRICReceiverType = value;
                RaisePropertyChanged(() => SelectedRICReceiverType);
                foreach (var receiver in RICReceiverType)
                    receiver.Checked = false;
                if (value != null)
                {
                    _selectedRICReceiverType.Checked = true;
                    SetSelectedVolumeControl(true);
                    RankMatricesAndSetRecommended();
                    ReloadPublicMatricesListFromPrivateMatricesList(null);

                    RaisePropertyChanged(() => Matrices);
                    RaisePropertyChanged(() => SelectedMatrix);
                }
            }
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
            // False when the 4T2 option has been removed from the list, not only when it is
            // unchecked.
            get { return m_memories["4T2"] != null && m_memories["4T2"].Checked; }
        }

        /// <summary>
        /// Takes care of refreshing the instrument list, and any subsidiary user interface items
        /// that need to be updated.  When instruments are added to the product
        /// offerings, all this code should not have to change.
        /// </summary>
        public override void ChooseProductItem(int productItemID)
        {
            // The group and item found here are both needed by the special-case row filter at the
            // end of the method.
            ProductGroup productGroupFound = null;
            IGroupItem productFound = null;
            bool specialFunctionIncludeEverything = false;
            // A negative ID names an ALL-button item; with no ALL group (ID -1) it names the item
            // of its positive ID.
            int lookupID = productItemID < 0 && !m_parent.ProductGroups.Any(g => g.Id == -1) ? -productItemID : productItemID;

            // This foreach looks through the two-level product groupings that the
            // manager class has for the one passed to this method, so that we can
            // then read the right stuff out of the database.
            foreach (ProductGroup productGroup in m_parent.ProductGroups)
            {
                // Items are searched at two levels, each group's items and each item's sub-items.
                // A break out of the sub-item loop does not leave this loop, but the productFound
                // check after it ends the group loop once a match exists.
                foreach (IGroupItem product in productGroup.ProductItems)
                {
                    if (product.ID == lookupID)
                    {
                        productGroupFound = productGroup;
                        productFound = product;
                        break;
                    }
                    if (product.SubItems != null && product.SubItems.Count > 0)
                    {
                        foreach (IGroupItem product2 in product.SubItems)
                        {
                            if (product2.ID == lookupID)
                            {
                                productGroupFound = productGroup;
                                productFound = product2;
                                break;
                            }
                        }
                    }
                }
                if (productFound != null)
                    break;
            }

            // An unknown ID throws before OkayToChangeState, so no StateChanging is raised and the
            // current lists are untouched. LoadInstrumentConfig catches this exception type and
            // reports a failed load.
            if (productFound == null)
                throw new ProductSelectionDeserializedProductNotFoundException(string.Format(
                    "You cannot choose the ProductItem with ID of {0} because it does not exist.", productItemID));

            // Check to see if we should include everything.  ProductSelectionGroupItemID is now
			// deprecated in favor of ProductGroupID.  Note that this hack may need to be removed
			// in the future.
			if (productItemID < 0)
            {
                // From here on the ID is positive: -7 becomes 7 with
                // specialFunctionIncludeEverything set, which selects the ShowAll query below and
                // is passed to the special-case filter.
                productItemID = productItemID * -1;
                specialFunctionIncludeEverything = true;
            }

            // If a StateChanging handler cancels, the method returns with the previous product
            // item and lists still in place. Otherwise the counter is held until the finally
            // block, so nested state changes inside raise no extra events.
            if (!OkayToChangeState())
                return;
            try
            {
                // Clearing first resets the selected configuration and lets the other side rerank;
                // its own OkayToChangeState call only deepens the counter here.
                ClearSelection();

                m_chosenProductItemID = productItemID;

                // IDs of the product line groups this machine may read; unit tests can replace the
                // list through a static override.
                int[] productLineGroupsThatThisMachineHasReadsAt = ProductSelectionManager.GetListOfAudInstGroupIDsReadByThisMachine(false);
                if (ProductSelectionManager.ProductsReadOnlyForUnitTests != null)
                    productLineGroupsThatThisMachineHasReadsAt = ProductSelectionManager.ProductsReadOnlyForUnitTests;

                // The include-everything query is not given the read-access list; the normal query
                // filters by it.
                if (specialFunctionIncludeEverything)
                {
                    m_instrumentListForCurrentProductItem = m_parent.m_dataObject.GetAllInstrumentsPerProductItem_ShowAll(m_parent.m_catalogID, productItemID);
                }
                else
                {
                    m_instrumentListForCurrentProductItem = m_parent.m_dataObject.GetAllInstrumentsPerProductItem(m_parent.m_catalogID, productItemID, productLineGroupsThatThisMachineHasReadsAt);
                }

                // For the target audiences listed, rows of style 35 or 36 with a non-null
                // RECEIVERTYPE equal to CustomReceiver and a PEAKOUTPUT under 123 are dropped.
                // Rows are gathered first and removed afterwards, because removing from Rows while
                // enumerating it throws InvalidOperationException.
                var deCatalogs = new string[6]{ "Zenrovio Germany",
                                                "Zenrovio Switzerland",
                                                "LanraVel Pro Akustik",
                                                "TaldaVan Germany",
                                                "Brarilio Germany",
                                                "Torlavia" };
                if (deCatalogs.Contains(TranslationManager.TargetAudience))
                {
                    var listOfInstrumentsToRemove = new List<DataRow>();
                    foreach ( DataRow instrumentDataRow in m_instrumentListForCurrentProductItem.Rows )
                    {
                        //When these catalogs use OrbitHiRIC it is considered a BTE and need to be removed from the list
                        int style = Convert.ToInt32(instrumentDataRow["STYLE"], CultureInfo.InvariantCulture);
                        bool isBTEStyle = (style == 35 || style == 36);
                        if(isBTEStyle && instrumentDataRow["RECEIVERTYPE"] is DBNull == false)
                        {
                            var receiverType = Convert.ToInt32(instrumentDataRow["RECEIVERTYPE"], CultureInfo.InvariantCulture);
                            var peakOutput = Convert.ToInt32(instrumentDataRow["PEAKOUTPUT"], CultureInfo.InvariantCulture);
                            bool isChargeable = receiverType == (int)Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum.CustomReceiver;
                            //Goal: not show OrbitHiRIC with rechargeable ReceiverType
                            if (isChargeable && peakOutput < 123)
                            {
                                listOfInstrumentsToRemove.Add(instrumentDataRow);
                            }
                        }
                    }
                    foreach ( DataRow instrumentToRemove in listOfInstrumentsToRemove )
                    {
                        m_instrumentListForCurrentProductItem.Rows.Remove( instrumentToRemove );
                    }
                }

                // For one target audience, every row of style 17 or 18 is dropped, again in a
                // separate removal pass after the scan.
                if (TranslationManager.TargetAudience == "Zenrovio Canada French")
                {
                    var listOfInstrumentsToRemove = new List<DataRow>();
                    foreach (DataRow instrumentDataRow in m_instrumentListForCurrentProductItem.Rows)
                    {
                        int style = Convert.ToInt32(instrumentDataRow["STYLE"], CultureInfo.InvariantCulture);
                        if (style == 17 || style == 18)
                        {
                            listOfInstrumentsToRemove.Add(instrumentDataRow);
                        }
                    }
                    foreach (DataRow instrumentToRemove in listOfInstrumentsToRemove)
                    {
                        m_instrumentListForCurrentProductItem.Rows.Remove(instrumentToRemove);
                    }
                }

                // Hearing loss simulator hack - Performance is a concern
                // if the hack fails fo remove the item it just shows it, and everything still works.
                string showAppSetting = SDKAppSettings.GetAppSettingFromAnywhere("ShowAllButtonInProductSelection");
                // For one target audience, unless ShowAllButtonInProductSelection is "true" after
                // trimming and in any letter case, rows are dropped by the PRODUCTFAMILY, STYLE
                // and GAIN combinations below; a missing setting counts as not true. Style 14
                // drops family 897 at gains 49 and 59, and style 15 drops family 993 at gains 50
                // and 60 and family 974 at gains 50, 52, 60, 62 and 72.
                if (TranslationManager.TargetAudience == "Zenrovio Canada General")
                {
                    if (showAppSetting == null || showAppSetting.ToLowerInvariant().Trim() != "true")
                    {
                        var listOfInstrumentsToRemove = new List<DataRow>();
                        foreach (DataRow instrumentDataRow in m_instrumentListForCurrentProductItem.Rows)
                        {
                            var productfamily = Convert.ToInt32(instrumentDataRow["PRODUCTFAMILY"], CultureInfo.InvariantCulture);
                            var style = Convert.ToInt32(instrumentDataRow["STYLE"], CultureInfo.InvariantCulture);
                            //e.g. 49 is 105dB output and 59 is 109dB output
                            var gain = Convert.ToInt32(instrumentDataRow["GAIN"], CultureInfo.InvariantCulture);
                            if (style == 14)
                            {
                                if (productfamily == 897 && gain == 49) // is 105dB
                                {
                                    listOfInstrumentsToRemove.Add(instrumentDataRow);
                                }
                                else if (productfamily == 897 && gain == 59) // is 109dB
                                {
                                    listOfInstrumentsToRemove.Add(instrumentDataRow);
                                }
                            }
                            else if (style == 15) // is BTE
                            {
                                if (productfamily == 993 && gain == 50) // is 115dB
                                {
                                    listOfInstrumentsToRemove.Add(instrumentDataRow);
                                }
                                else if (productfamily == 993 && gain == 60) // is 119dB
                                {
                                    listOfInstrumentsToRemove.Add(instrumentDataRow);
                                }
                                else if (productfamily == 974 && gain == 50) // is 115dB
                                {
                                    listOfInstrumentsToRemove.Add(instrumentDataRow);
                                }
                                else if (productfamily == 974 && gain == 60) // is 119dB
                                {
                                    listOfInstrumentsToRemove.Add(instrumentDataRow);
                                }
                                else if (productfamily == 974 && gain == 52) // is 121dB
                                {
                                    listOfInstrumentsToRemove.Add(instrumentDataRow);
                                }
                                else if (productfamily == 974 && gain == 62) // is 121dB
                                {
                                    listOfInstrumentsToRemove.Add(instrumentDataRow);
                                }
                                else if (productfamily == 974 && gain == 72) // is 121dB CX
                                {
                                    listOfInstrumentsToRemove.Add(instrumentDataRow);
                                }
                            }
                        }
                        foreach (DataRow instrumentToRemove in listOfInstrumentsToRemove)
                        {
                            m_instrumentListForCurrentProductItem.Rows.Remove(instrumentToRemove);
                        }
                    }
                }

                // The loop runs backwards so RemoveAt does not shift rows not yet visited. The
                // manager's special-case rule sees the group and item found above, each row's
                // style and package, and the include-everything flag.
                for (int i = m_instrumentListForCurrentProductItem.Rows.Count - 1; i >= 0; i--)
                {
                    if (ProductSelectionManager.SkipThisRowIfSpecialCase(productGroupFound.Id, productFound.ID, Convert.ToInt32(m_instrumentListForCurrentProductItem.Rows[i]["STYLE"], CultureInfo.InvariantCulture), specialFunctionIncludeEverything, null, Convert.ToInt32(m_instrumentListForCurrentProductItem.Rows[i]["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture)))
                        m_instrumentListForCurrentProductItem.Rows.RemoveAt(i);
                }

                // Rebuilds the styles with the default style checked and runs the full cascade,
                // which in turn rebuilds the matrix lists.
                SetSelectedStyleGroup(true);
            }
            finally
            {
                // Runs even if a query throws, so the counter taken by OkayToChangeState is always
                // given back.
                DoneChangingState();
            }
        }

        private void SetSelectedStyleGroup(bool defaultCheckededState)
        {
            // Handlers are detached before the list is cleared so the discarded inputs no longer
            // call back into this side.
            foreach (SelectionInput styleInput in Styles)
                styleInput.CheckedChanged -= SelectionInput_Style_CheckedChanged;
            Styles.Clear();

            string defaultKey, backupDefaultKey;
            // Candidate keys come back in display order, and keys whose filter matches no row are
            // skipped, so the list shows only the styles this product item offers. The checked
            // style group does not narrow the candidates.
            string[] stylesToList = GetAllStyleKeysPerStyleGroup(out defaultKey, out backupDefaultKey);
            foreach (string styleKeyToTest in stylesToList)
            {
                // The NeedToShow checks scan the whole table on every iteration; their results
                // decide which partition clauses the filter gets.
                string filter = GetDataTableSelectionClauseForStyleKey(styleKeyToTest, NeedToShowMicroRIC(), NeedToShowMicroRICt(),
                    NeedToShowRicRechargeable(), NeedToShowBTERechargeable(), NeedToShowCustomRechargeable());
                DataRow[] rows = m_instrumentListForCurrentProductItem.Select(filter);
                if (rows.Length == 0)
                    continue;

                // Only the default key can start checked, and only when the caller asks for it:
                // ChooseProductItem passes true, while the constructor and ClearSelection pass
                // false.
                bool checkedState = defaultCheckededState && styleKeyToTest == defaultKey;
                SelectionInput input = CreateStyleSelectionInputObject(styleKeyToTest, checkedState, true);
                input.CheckedChanged += SelectionInput_Style_CheckedChanged;
                m_styles.Add(input);
            }

            // If the default key offered no rows but the backup did, the backup is checked
            // instead. Its handler is detached around the write so the check does not start a
            // cascade of its own before the one run below. When neither is present nothing is
            // checked here, and the cascade later checks the first enabled style.
            if (Styles[defaultKey] == null
                && Styles[backupDefaultKey] != null)
            {
                Styles[backupDefaultKey].CheckedChanged -= SelectionInput_Style_CheckedChanged;
                Styles[backupDefaultKey].Checked = true;
                Styles[backupDefaultKey].CheckedChanged += SelectionInput_Style_CheckedChanged;
            }

            // Volume controls are recreated unchecked and disabled, so a previous product item's
            // choice does not carry over.
            InitializeVolumeControls();

            // Both flags are restored in finally, so an exception in the cascade does not leave
            // input events switched off or style defaults switched on.
            m_suppressSelectionInputCheckedChangedEvents = true;
            m_styleWasJustSet = true;
            try
            {
                // this makes sure the volume controls are right.
                SetEnabledStatesOfAllSelectionInputs(chooseDefaultReceiver: true);
            }
            finally
            {
                m_suppressSelectionInputCheckedChangedEvents = false;
                m_styleWasJustSet = false;
            }
            // right now, this is what needs to happen so that clients can get the updated lists.
            OnStyleGroupsListChanged();
            OnStylesListChanged();
            OnVolumeControlsListChanged();
            OnCircuitOptionsListChanged();
            OnMemoryOptionsListChanged();

            // Bindings are notified through property changes as well as the list events above,
            // including RICReceiverType and SelectedStyle, whose getters repair stale selections
            // when read.
            RaisePropertyChanged(() => StyleGroups);
            RaisePropertyChanged(() => Styles);
            RaisePropertyChanged(() => VolumeControls);
            RaisePropertyChanged(() => CircuitOptions);
            RaisePropertyChanged(() => Memories);
            RaisePropertyChanged(() => RICReceiverType);
            RaisePropertyChanged(() => SelectedStyle);
        }
        /// <summary>
        /// Starting with ProductLines Toolbox / Entity Development upgrade STYLE is INT.
        /// Old code repurposed to set all the non-style stuff to unavailable.
        /// This function has to run after SetStyleGroup and after SetStyle.
        /// </summary>
        private void SetEnabledStatesOfAllSelectionInputs(bool chooseDefaultReceiver = false)
        {
            // Recorded before the early return, so the flag reflects this call even when there is
            // no table.
            _isDefaultReceiverSelected = chooseDefaultReceiver;
            if (m_instrumentListForCurrentProductItem == null)
                return;

            DataRow[] rows = null;
            DataRow[] rows2 = null;

            // Style pass: a style is enabled exactly when its filter matches rows, and a disabled
            // style is unchecked. rows ends as the rows of the last checked style, rows2 as the
            // rows of the first enabled one.
            foreach (SelectionInput style in Styles)
            {
                string filter = GetDataTableSelectionClauseForStyleKey(style.Key, NeedToShowMicroRIC(), NeedToShowMicroRICt(),
                    NeedToShowRicRechargeable(), NeedToShowBTERechargeable(), NeedToShowCustomRechargeable());
                DataRow[] potentialRows = m_instrumentListForCurrentProductItem.Select(filter);
                if (potentialRows.Length == 0)
                {
                    style.SetEnabled(false);
                    style.Checked = false;
                }
                else
                {
                    style.SetEnabled(true);
                    if (rows2 == null)
                        rows2 = potentialRows;
                }
                if (style.Checked)
                    rows = potentialRows;
            }
            // With no checked style, the first enabled style is checked; it is the style whose
            // rows went into rows2, because both passes walk Styles in the same order. With no
            // enabled style at all, the cascade continues with no rows, which disables every
            // option below.
            if (rows == null)
            {
                if (rows2 != null)
                {
                    foreach (SelectionInput input in Styles)
                    {
                        if (input.Enabled)
                        {
                            input.Checked = true;
                            rows = rows2;
                            break;
                        }
                    }
                }
                else
                {
                    rows = new DataRow[0];
                }
            }
            // Missing circuit options are re-added at their fixed positions, then the options are
            // chained: each one narrows the rows left by the one before. With ten rows of which
            // four have a PDI package, an unchecked PDI passes on the other six and a checked PDI
            // the four.
            AddCircuitOptionsIfNeeded();
            var filteredRows = new List<DataRow>(rows);
            foreach (SelectionInput circuitOption in m_circuitOptions)
            {
                filteredRows = FilterOutRowsForThisSelectionInput(filteredRows, circuitOption);
            }
            // An empty table leaves this flag true, which is why the removal below also requires
            // at least one row.
            bool shouldHideUnselectedDisabledOptions = true;
            foreach (DataRow row in m_instrumentListForCurrentProductItem.Rows)
            {
                var productFamilyID = Convert.ToInt32(row["PRODUCTFAMILY"], CultureInfo.InvariantCulture);
                if (!ShouldHideUnselectedDisabledOptions(productFamilyID))
                {
                    shouldHideUnselectedDisabledOptions = false;
                }
            }
            if (m_instrumentListForCurrentProductItem.Rows.Count > 0 & shouldHideUnselectedDisabledOptions)
            {
                RemoveCircuitOptionIfDisabledAndNotChecked("PDI");
                RemoveCircuitOptionIfDisabledAndNotChecked("IndCoil");
                RemoveCircuitOptionIfDisabledAndNotChecked("ATR");
            }
            OnCircuitOptionsListChanged();
            RaisePropertyChanged(() => CircuitOptions);
            // Volume controls removed by an earlier run are appended again so that all six are
            // judged afresh on each run; an appended control goes to the end of the list.
            if (m_volumeControls["NoVC"] == null)
                AddNoVolumeControl();
            if (m_volumeControls["VC"] == null)
                AddStdVolumeControl();
            if (m_volumeControls["DigVC"] == null)
                AddDigVolumeControl();
            if (m_volumeControls["CapVC"] == null)
                AddCapVolumeControl();
            if (m_volumeControls["TouchVC"] == null)
                AddTouchVolumeControl();
            if (m_volumeControls["RockerVC"] == null)
                AddRockerVolumeControl();

            // Volume controls are not chained: each control is judged against the same rows left
            // by the circuit options, and only the checked control narrows the result. The first
            // call is made for its effect on the control's Enabled and Checked state.
            List<DataRow> filteredRowsBeforeVolumeControls = filteredRows;
            SelectionInput foundSelectedVolumeControl = null;
            foreach (SelectionInput volumeControl in m_volumeControls)
            {
                FilterOutRowsForThisSelectionInput(filteredRowsBeforeVolumeControls, volumeControl);
                if (volumeControl.Checked)
                {
                    filteredRows = FilterOutRowsForThisSelectionInput(filteredRowsBeforeVolumeControls, volumeControl);
                    foundSelectedVolumeControl = volumeControl;
                }
            }

            // If no control ended up checked, the first one left after removal is checked and its
            // rows used. With an empty table this step is skipped.
            if (m_instrumentListForCurrentProductItem.Rows.Count > 0)
            {
                RemoveVolumeControlIfDisabledAndNotChecked("NoVC");
                RemoveVolumeControlIfDisabledAndNotChecked("VC");
                RemoveVolumeControlIfDisabledAndNotChecked("DigVC");
                RemoveVolumeControlIfDisabledAndNotChecked("CapVC");
                RemoveVolumeControlIfDisabledAndNotChecked("TouchVC");
                RemoveVolumeControlIfDisabledAndNotChecked("RockerVC");

                if (foundSelectedVolumeControl == null)
                {
                    foreach (SelectionInput volumeControl in m_volumeControls)
                    {
                        volumeControl.Checked = true;
                        filteredRows = FilterOutRowsForThisSelectionInput(filteredRowsBeforeVolumeControls, volumeControl);
                        break;
                    }
                }
            }

            // Missing memory options are re-added at their fixed positions, then each is judged
            // against the same rows left by the volume controls. rows3 takes the rows of the
            // checked memory, and filteredRows ends holding the result for the last memory in the
            // list.
            List<DataRow> filteredRows2 = filteredRows;
            List<DataRow> rows3 = null;
            ResetMemoryOptions();
            foreach (SelectionInput input in m_memories)
            {
                filteredRows = FilterOutRowsForThisSelectionInput(filteredRows2, input);
                if (input.Checked)
                    rows3 = filteredRows;
            }

            // With no memory checked, the first enabled one is checked and supplies the rows.
            if (rows3 == null)
            {
                SelectionInput enabled = m_memories.FirstOrDefault(memory => memory.Enabled);
                if (enabled != null)
                {
                    enabled.Checked = true;
                    rows3 = FilterOutRowsForThisSelectionInput(filteredRows2, enabled);
                }
            }

            bool shouldHideUnselectedDisabledOptions2 = true;
            foreach (DataRow row in m_instrumentListForCurrentProductItem.Rows)
            {
                var productFamilyID = Convert.ToInt32(row["PRODUCTFAMILY"], CultureInfo.InvariantCulture);
                if (!ShouldHideUnselectedDisabledOptions(productFamilyID))
                {
                    shouldHideUnselectedDisabledOptions2 = false;
                }
            }
            if (m_instrumentListForCurrentProductItem.Rows.Count > 0 & shouldHideUnselectedDisabledOptions2)
            {
                RemoveDisabledAndUncheckedMemoryOptions();
            }

            // For catalog 18, when activating memory options, if 4T2 is enabled and 4M as well
            // we need to make sure that 4T2 is checked only and not 4M as well that was default checked for other catalogs.
            if (m_styleWasJustSet && m_parent.m_catalogID == 18 && m_chosenProductItemID != 38) // != IIC product group
            {
                // This runs only in style-change cascades, whose callers suppress input events, so
                // the other memories have to be unchecked here explicitly.
                if (m_memories["4T2"] != null && m_memories["4T2"].Enabled)
                {
                    m_memories["4T2"].Checked = true;
                    rows3 = FilterOutRowsForThisSelectionInput(filteredRows2, m_memories["4T2"]);
                    foreach (SelectionInput input in m_memories.Where(item => item.Key != "4T2"))
                    {
                        input.Checked = false;
                    }
                }
                else if (m_memories["4M"] != null && m_memories["4M"].Enabled)
                {
                    m_memories["4M"].Checked = true;
                    rows3 = FilterOutRowsForThisSelectionInput(filteredRows2, m_memories["4M"]);
                    foreach (SelectionInput input in m_memories.Where(item => item.Key != "4M"))
                    {
                        input.Checked = false;
                    }
                }
            }

            OnMemoryOptionsListChanged();
            RaisePropertyChanged(() => Memories);

            // The receiver step starts from the memory result if there was one, otherwise from the
            // last list the memory loop produced.
            List<DataRow> lastFilteredRowsWhereTheyStillMatter = rows3 ?? filteredRows;
            // The visible receiver list is rebuilt on every run; the three reused input objects
            // keep their Checked state across rebuilds.
            m_ricRcvrType.Clear();
            if (lastFilteredRowsWhereTheyStillMatter.Count > 0)
            {
                bool shouldEnableRICRecieverTypeOptions = false;
                // Only the first row's STYLE decides whether receiver options apply, for styles
                // 34, 35 and 36, and the direct cast requires that column to hold Int32 values. A
                // type is listed only if some row survives its filter, and rows with a null
                // RECEIVERTYPE count for both Stock (1) and Custom (2).
                if ((int)lastFilteredRowsWhereTheyStillMatter[0][lastFilteredRowsWhereTheyStillMatter[0].Table.Columns["STYLE"].Ordinal] == 34 ||
                    (int)lastFilteredRowsWhereTheyStillMatter[0][lastFilteredRowsWhereTheyStillMatter[0].Table.Columns["STYLE"].Ordinal] == 35 ||
                    (int)lastFilteredRowsWhereTheyStillMatter[0][lastFilteredRowsWhereTheyStillMatter[0].Table.Columns["STYLE"].Ordinal] == 36)
                {
                    shouldEnableRICRecieverTypeOptions = true;
                    if (FilterOutRowsForRICReceiverTypeSelectionInput(lastFilteredRowsWhereTheyStillMatter, 1).Count > 0)
                    {
                        m_ricRcvrType.Add(m_ricRcvrTypeStock);
                    }
                    if (FilterOutRowsForRICReceiverTypeSelectionInput(lastFilteredRowsWhereTheyStillMatter, 2).Count > 0)
                    {
                        m_ricRcvrType.Add(m_ricRcvrTypeCustom);
                    }
                   
                    // The default type is computed only when the caller asked for it; otherwise
                    // the current receiver choice is kept.
                    if (chooseDefaultReceiver) 
                    {
                        DetermineDefaultRICReceiverType(lastFilteredRowsWhereTheyStillMatter);
                    }

                    // Stock keeps type-1 and untyped rows; Custom or the heart-rate type keeps
                    // type-2 and untyped rows; with no type checked, the rows are reduced to one
                    // per gain and peak output pair.
                    if (m_ricRcvrType["Stock"] != null && m_ricRcvrType["Stock"].Checked)
                    {
                        rows3 = FilterOutRowsForRICReceiverTypeSelectionInput(lastFilteredRowsWhereTheyStillMatter, 1);
                    }
                    else if ((m_ricRcvrType["Custom"] != null && m_ricRcvrType["Custom"].Checked) || (m_ricRcvrType["CustomHR"] != null && m_ricRcvrType["CustomHR"].Checked))
                    {
                        rows3 = FilterOutRowsForRICReceiverTypeSelectionInput(lastFilteredRowsWhereTheyStillMatter, 2);
                    }
                    else
                    {
                        rows3 = FilterOutRowsForDuplicateMatrices(lastFilteredRowsWhereTheyStillMatter);
                    }
                }
                // Reached only when rows remain. For styles without receiver options the list was
                // left empty, so this loop only ever enables inputs.
                foreach (SelectionInput input in m_ricRcvrType)
                {
                    input.SetEnabled(shouldEnableRICRecieverTypeOptions);
                }
            }
            // Raised on every run, even when the list is unchanged.
            OnReceiverTypeListChanged();

            // Update matrix menu
            SelectionMatrices newList = new SelectionMatrices();
            // A null rows3 yields an empty matrix list.
            if (rows3 != null)
            {
                foreach (DataRow row in rows3)
                {
                    SelectionMatrix2 newSelectionMatrix = new SelectionMatrix2(this, row);
                    newList.Add(newSelectionMatrix);
                }
            }

            // The public list is rebuilt only when the new rows differ, so an unchanged outcome
            // keeps the user's selected matrix. A change in count always refreshes; for RIC styles
            // a receiver choice that no longer matches the selected configuration refreshes;
            // otherwise rows are compared pairwise, in order, by HEARINGINSTRUMENTID and
            // CIRCUITFEATUREPACKAGE. Old [A, B] against new [A, C] refreshes, old [A, B] against
            // new [A, B] does not.
            bool refreshMatrices = m_matricesToUseForRanking.Count != newList.Count;
            if (!refreshMatrices && (SelectedInstrumentConfig.Style == Zenrovio.Hia.Audiology.Definition.Style.RIC10 ||
                SelectedInstrumentConfig.Style == Zenrovio.Hia.Audiology.Definition.Style.RIC312 ||
                SelectedInstrumentConfig.Style == Zenrovio.Hia.Audiology.Definition.Style.RIC13))
            {
                // Metric receivers updating
                var selectedStock = m_ricRcvrTypeStock.Checked ?
                    Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum.StockReceiver : Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum.CustomReceiver;
                var healthSensorCapable = m_ricRcvrTypeCustomHR.Checked;
                if (m_selectedInstrumentConfig.RICReceiverType != selectedStock || m_selectedInstrumentConfig.IsCustomHeartRateReceiver != healthSensorCapable)
                    refreshMatrices = true;
            }

            if (!refreshMatrices) {
                for (int i = 0; i < m_matricesToUseForRanking.Count; i++) {
                    int hearingInstrumentID1 = Convert.ToInt32(m_matricesToUseForRanking[i].InstrumentDataThisMatrixRepresents["HEARINGINSTRUMENTID"], CultureInfo.InvariantCulture);
                    int hearingInstrumentID2 = Convert.ToInt32(newList[i].InstrumentDataThisMatrixRepresents["HEARINGINSTRUMENTID"], CultureInfo.InvariantCulture);
                    
                    int circuitFeature1 = Convert.ToInt32(m_matricesToUseForRanking[i].InstrumentDataThisMatrixRepresents["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                    int circuitFeature2 = Convert.ToInt32(newList[i].InstrumentDataThisMatrixRepresents["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);

                    if (hearingInstrumentID1 != hearingInstrumentID2 || circuitFeature1 != circuitFeature2) {
                        refreshMatrices = true;
                        break;
                    }
                }
            }

            // The new rows become the ranking list and get a fresh recommendation, and the public
            // list is rebuilt with the recommended matrix selected.
            if (refreshMatrices) {
                m_matricesToUseForRanking = newList;
                RankMatricesAndSetRecommended();
                ReloadPublicMatricesListFromPrivateMatricesList(null);
            }
        }

        private static string GetDataTableSelectionClauseForStyleKey(string styleKey, bool supportMicroRIC, bool supportMicroRICt,
            bool supportsRICRechargeable, bool supportsBTERechargeable, bool supportsCustomRechargeable)
        {
            // Builds a DataTable.Select expression. Keys with two style IDs give "Style = a or
            // Style = b"; every key that can get an extra and-clause maps to a single style ID, so
            // no parentheses are needed around the or.
            string uniqueKeyAsString = "";
            int[] styleIDs = LookupStyleIDsPerStyleKey(styleKey);
            foreach (int n in styleIDs)
            {
                if (uniqueKeyAsString.Length > 0)
                    uniqueKeyAsString += " or ";
                {
                    uniqueKeyAsString += "Style = " + Convert.ToString(n, CultureInfo.InvariantCulture);
                }
            }
            // When BTE rechargeable is offered, BTE 312 rows are split by family: "BTE R" keeps
            // the rechargeable families and "BTE 312" excludes them, so the two keys never share a
            // row. The family list is appended straight after IN and so has to come back already
            // in parentheses.
            if (IsBTEStyleKey(styleKey))
            {
                if (supportsBTERechargeable)
                {
                    var productFamilies = Naming.GetCommaSeparatedListOfIDs(Naming.ProductFamiliesThatSupportBTERechargeable);
                    if (styleKey != "BTE R")
                    {
                        uniqueKeyAsString += " and not PRODUCTFAMILY IN " + productFamilies;
                    }
                    else if (styleKey == "BTE R")
                    {
                        uniqueKeyAsString += " and PRODUCTFAMILY IN " + productFamilies;
                    }
                }
            }
            else if (ProductSelectionSide.IsRICStyleKey(styleKey))
            {
                if (supportsRICRechargeable)
                {
                    var productFamilies = Naming.GetCommaSeparatedListOfIDs(Naming.ProductFamiliesThatSupportRICRechargeable);
                    if (styleKey != "RIC R")
                    {
                        uniqueKeyAsString += " and not PRODUCTFAMILY IN " + productFamilies;
                    }
                    else if (styleKey == "RIC R")
                    {
                        uniqueKeyAsString += " and PRODUCTFAMILY IN " + productFamilies;
                    }
                }
                if (supportMicroRIC)
                {
                    if (styleKey != "microRIC 312")
                    {
                        uniqueKeyAsString += " and not CIRCUITFEATUREPACKAGE IN (312, 318)";
                    }
                    else if (styleKey == "microRIC 312")
                    {
                        uniqueKeyAsString += " and CIRCUITFEATUREPACKAGE IN (312, 318)";
                    }
                }
                if (supportMicroRICt)
                {
                    if (styleKey != "micro RIC 312t")
                    {
                        uniqueKeyAsString += " and not CIRCUITFEATUREPACKAGE IN (320)";
                    }
                    else if (styleKey == "micro RIC 312t")
                    {
                        uniqueKeyAsString += " and CIRCUITFEATUREPACKAGE IN (320)";
                    }
                }
            }
            else if (ProductSelectionSide.IsCustomStyleKey(styleKey))
            {
                if (supportsCustomRechargeable)
                {
                    var productFamilies = Naming.GetCommaSeparatedListOfIDs(Naming.ProductFamiliesThatSupportCustomRechargeable);
                    if (styleKey != "ITE R" && styleKey != "ITC R" && styleKey != "HalfShell R")
                    {
                        uniqueKeyAsString += " and not PRODUCTFAMILY IN " + productFamilies;
                    }
                    else if (styleKey == "ITE R" || styleKey == "ITC R" || styleKey == "HalfShell R")
                    {
                        uniqueKeyAsString += " and PRODUCTFAMILY IN " + productFamilies;
                    }
                }
            }
            return uniqueKeyAsString;
        }

        private static bool IsRICStyleKey(string styleKey)
        {
            // These match the exact key strings produced by GetAllStyleKeysPerStyleGroup; RIC 10
            // and RIC 13 are not RIC keys here, so their rows are never partitioned.
            return styleKey == "RIC R" || styleKey == "micro RIC 312t" || styleKey == "microRIC 312" || styleKey == "RIC 312" || styleKey == "RIC 312t";
        }
        private static bool IsBTEStyleKey(string styleKey)
        {
            return styleKey == "BTE R" || styleKey == "BTE 312";
        }

        private static bool IsCustomStyleKey(string styleKey)
        {
            return styleKey == "ITC R" || styleKey == "ITE R" || styleKey == "HalfShell R" || styleKey == "ITC" || styleKey == "ITE" || styleKey == "Half Shell";
        }

        private bool ShouldHideUnselectedDisabledOptions(int productFamilyID)
        {
            return _hideOptionsProductFamilies.Contains(productFamilyID);
        }

        private string[] GetAllStyleKeysPerStyleGroup(out string defaultKey, out string backupDefaultKey)
        {
            // The default style is RIC 312t when any RIC 312 row supports it, otherwise RIC 312;
            // the backup default starts equal to it.
            string precoreStyleKey = NeedToShowRICt() ? "RIC 312t" : "RIC 312";
            string ricStyleKey = string.Empty;
            string chargeableRICKey = NeedToShowRicRechargeable() ? "RIC R" : string.Empty;
            string chargeableBTEKey = NeedToShowBTERechargeable() ? "BTE R" : string.Empty;
            
            string chargeableITEKey = NeedToShowCustomRechargeable() ? "ITE R" : string.Empty;
            string chargeableITCKey = NeedToShowCustomRechargeable() ? "ITC R" : string.Empty;
            string chargeableHalfShellKey = NeedToShowCustomRechargeable() ? "HalfShell R" : string.Empty;

            defaultKey = precoreStyleKey;
            backupDefaultKey = precoreStyleKey;

            // Only one micro key is offered; microRIC 312 wins when both are supported.
            if (NeedToShowMicroRIC())
            {
                ricStyleKey = "microRIC 312";
            }
            else if (NeedToShowMicroRICt())
            {
                ricStyleKey = "micro RIC 312t";
            }

            var allStyles = new List<string>() {
														"RIC 10",
														"RIC 13",
														"OTE 10",
														"OTE 312",
														"BTE 312",
														"BTE 13",
														"BTE 675",
														"CIC",
														"Mini ITC",
														"ITC",
														"Half Shell",
														"Low Profile",
														"ITE",
														"IIC"
                                             };
            // The three insertions at index 1 each push the earlier one to the right, so with all
            // present the order is RIC 10, micro key, RIC 312 or RIC 312t, RIC R, RIC 13, then the
            // rest of the list.
            if (!string.IsNullOrWhiteSpace(chargeableRICKey))
            {
                allStyles.Insert(1, chargeableRICKey);
            }
            allStyles.Insert(1, precoreStyleKey);
            if (!string.IsNullOrWhiteSpace(ricStyleKey))
            {
                // A shown micro key becomes the backup default.
                backupDefaultKey = ricStyleKey;
                allStyles.Insert(1, ricStyleKey);
            }
            // BTE R is placed just before BTE 312 and, when shown, replaces any micro key as the
            // backup default.
            if (!string.IsNullOrWhiteSpace(chargeableBTEKey))
            {
                backupDefaultKey = chargeableBTEKey;
                allStyles.Insert(allStyles.IndexOf("BTE 312"), chargeableBTEKey);
            }

            // The custom rechargeable keys are appended in the order ITC R, HalfShell R, ITE R.
            if (!string.IsNullOrWhiteSpace(chargeableITCKey))
            {
                allStyles.Insert(allStyles.Count(), chargeableITCKey);
            }
            if (!string.IsNullOrWhiteSpace(chargeableHalfShellKey))
            {
                allStyles.Insert(allStyles.Count(), chargeableHalfShellKey);
            }
            if (!string.IsNullOrWhiteSpace(chargeableITEKey))
            {
                allStyles.Insert(allStyles.Count(), chargeableITEKey);
            }
            return allStyles.ToArray();
        }

        private SelectionInput CreateStyleSelectionInputObject(string styleKey, bool checkedState, bool enabledState)
        {
            // Every key produced by GetAllStyleKeysPerStyleGroup has a case here; an unknown key
            // throws AudiologyException. The t variants reuse the tooltips of their plain
            // counterparts.
            switch (styleKey)
            {
                case "IIC":
                    return new SelectionInput(this, "IIC",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.IIC),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.IIC_toolTip));
                case "CIC":
                    return new SelectionInput(this, "CIC",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.CIC),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.CIC_toolTip));
                case "Mini ITC":
                    return new SelectionInput(this, "Mini ITC",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.mini_ITC), checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.mini_ITC_toolTip));
                case "ITC":
                    return new SelectionInput(this, "ITC",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.ITC),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.ITC_toolTip));
                case "Half Shell":
                    return new SelectionInput(this, "Half Shell",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.half_shell),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.half_shell_toolTip));
                case "Low Profile":
                    return new SelectionInput(this, "Low Profile",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.low_profile), checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.low_profile_toolTip));
                case "ITE":
                    return new SelectionInput(this, "ITE",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.ITE),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.ITE_toolTip));
                case "BTE 312":
                    return new SelectionInput(this, "BTE 312",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.smallBTE), checkedState, enabledState,
                                              AudiologyTranslator.GetString(AudiologyStringKeys.smallBTE_toolTip));
                case "BTE 13":
                    return new SelectionInput(this, "BTE 13",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.mediumBTE), checkedState, enabledState,
                                              AudiologyTranslator.GetString(AudiologyStringKeys.mediumBTE_toolTip));
                case "BTE 675":
                    return new SelectionInput(this, "BTE 675",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.largeBTE), checkedState, enabledState,
                                              AudiologyTranslator.GetString(AudiologyStringKeys.largeBTE_toolTip));
                case "OTE 10":
                    return new SelectionInput(this, "OTE 10",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.capitalOTE),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.capitalOTE_toolTip));
                case "OTE 312":
                    return new SelectionInput(this, "OTE 312",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.OTE_312),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.OTE_312_toolTip));
                case "RIC 10":
                    return new SelectionInput(this, "RIC 10",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.RICprecore),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.RICprecore_toolTip));
                case "RIC 312":
                    return new SelectionInput(this, "RIC 312",
                        AudiologyTranslator.GetString(AudiologyStringKeys.RIC), checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.RIC_toolTip));
                case "RIC 312t":
                    return new SelectionInput(this, "RIC 312t",
                        AudiologyTranslator.GetString(AudiologyStringKeys.RIC312t), checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.RIC_toolTip));
                case "microRIC 312":
                    return new SelectionInput(this, "microRIC 312",
                        AudiologyTranslator.GetString(AudiologyStringKeys.microRIC), checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.microRIC_toolTip));
                case "micro RIC 312t":
                    return new SelectionInput(this, "micro RIC 312t",
                        AudiologyTranslator.GetString(AudiologyStringKeys.microRIC312t), checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.microRIC_toolTip));
                case "RIC 13":
                    return new SelectionInput(this, "RIC 13",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.RICmain),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.RICmain_toolTip));
                case "RIC R":
                    return new SelectionInput(this, "RIC R",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.RICchargeable),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.RICchargeable_toolTip));
                case "BTE R":
                    return new SelectionInput(this, "BTE R",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.BTEchargeable),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.BTEchargeable_toolTip));
                case "ITC R":
                    return new SelectionInput(this, "ITC R",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.ITCchargeable),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.ITCchargeable_toolTip));
                case "ITE R":
                    return new SelectionInput(this, "ITE R",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.ITEchargeable),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.ITEchargeable_toolTip));
                case "HalfShell R":
                    return new SelectionInput(this, "HalfShell R",
                                              AudiologyTranslator.GetString(AudiologyStringKeys.half_shellchargeable),
                                              checkedState, enabledState, AudiologyTranslator.GetString(AudiologyStringKeys.half_shellchargeable_toolTip));
                default:
                    throw new AudiologyException("Style of '" + styleKey + "' is invalid.  Style object cannot be created.");
            }
        }

        private static int[] LookupStyleIDsPerStyleKey(string styleKey)
        {
            // Several keys share a style ID, such as the five RIC 312 keys, which is why filters
            // add partition clauses and why SetStyleIfFound picks among the RIC keys by support
            // checks before falling back here. An unknown key throws AudiologyException.
            switch (styleKey)
            {
                case "IIC":
                    return new int[] { (int)Style.IIC };
                case "CIC":
                    return new int[] { (int)Style.CIC };
                case "Mini ITC":
                    return new int[] { (int)Style.MiniITC };
                case "ITC":
                    return new int[] { (int)Style.ITC };
                case "Half Shell":
                    return new int[] { (int)Style.HalfShell };
                case "Low Profile":
                    return new int[] { (int)Style.LowProfile };
                case "ITE":
                    return new int[] { (int)Style.ITE };
                case "BTE 13":
                    // 15 is traditional BTE. 18 is Earmold BTE.
                    return new int[] { (int)Style.BTE13, (int)Style.Davinci13 };
                case "BTE 312":
                case "BTE R":
                    // BTE R is also BTE 312
                    return new int[] { (int)Style.BTE312 };
                case "BTE 675":
                    // 13 is BTE675. 17 is Earmold BTE675.
                    return new int[] { (int)Style.BTE675, (int)Style.Davinci675 };
                case "OTE 10":
                    return new int[] { (int)Style.OTE10 };
                case "OTE 312":
                    return new int[] { (int)Style.OTE312 };
                case "RIC 10":
                    return new int[] { (int)Style.RIC10 };
                case "RIC 312":
                case "RIC 312t":
                case "microRIC 312":
                case "micro RIC 312t":
                case "RIC R":
                    return new int[] { (int)Style.RIC312 };
                case "ITC R":
                    return new int[] { (int)Style.ITC };
                case "ITE R":
                    return new int[] { (int)Style.ITE };
                case "HalfShell R":
                    return new int[] { (int)Style.HalfShell };
                case "RIC 13":
                    return new int[] { (int)Style.RIC13 };
                default:
                    throw new AudiologyException("Do not know how to filter Styles based on the key of '" + styleKey + "'.");
            }
        }

        private bool NeedToShowMicroRIC()
        {
            // One fixed product item in one catalog always shows micro RIC, even on an empty
            // table.
            if(this.m_chosenProductItemID == 140 && m_parent.CatalogID == 712)
            {
                return true;
            }

            // Otherwise any RIC 312 row whose product line include supports micro RIC is enough.
            DataRow[] microRIC = m_instrumentListForCurrentProductItem.Select("STYLE = " + (int)Style.RIC312);
            foreach (DataRow item in microRIC)
            {
                if (Naming.SupportsMicroRic312(
                    Convert.ToInt32(item["PRODUCTLINEINCLUDE"], CultureInfo.InvariantCulture))) return true;
            }

            // For the product items listed, a RIC 312 row with package 318 is enough; for other
            // items a row with 318 and a row with 341 are both required.
            DataRow[] microCIC = m_instrumentListForCurrentProductItem.Select("STYLE = " + (int)Style.RIC312 + " and CIRCUITFEATUREPACKAGE = 318");
            var productLineGroupIDswithSupportForMicroCIC = new List<int> { 138, 139, 140, 141, 142 };
            if (productLineGroupIDswithSupportForMicroCIC.Contains(m_chosenProductItemID))
                return microCIC.Length >= 1;

            // microReceiver circuit feature package 341
            DataRow[] microReceiver = m_instrumentListForCurrentProductItem.Select("STYLE = " + (int)Style.RIC312 + " and CIRCUITFEATUREPACKAGE = 341");
            return microCIC.Length >= 1 && microReceiver.Length >= 1;
        }
        private bool NeedToShowMicroRICt()
        {
            // True when any RIC 312 row's include and package pass the micro-t check, false on an
            // empty table. Like the other NeedToShow checks it scans the whole table, not the rows
            // filtered so far.
            DataRow[] microRIC = m_instrumentListForCurrentProductItem.Select("STYLE = " + (int)Style.RIC312);
            foreach (DataRow item in microRIC)
            {
                if (Naming.SupportsMicroRic312t(
                    Convert.ToInt32(item["PRODUCTLINEINCLUDE"], CultureInfo.InvariantCulture),
                    Convert.ToInt32(item["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture))) return true;
            }
            return false;
        }
        private bool NeedToShowRICt()
        {
            // Decides whether RIC 312t replaces RIC 312 as the plain RIC key and default style.
            DataRow[] microRIC = m_instrumentListForCurrentProductItem.Select("STYLE = " + (int)Style.RIC312);
            foreach (DataRow item in microRIC)
            {
                if (Naming.SupportsRic312t(
                    Convert.ToInt32(item["PRODUCTLINEINCLUDE"], CultureInfo.InvariantCulture),
                    Convert.ToInt32(item["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture))) return true;
            }
            return false;
        }
        private bool NeedToShowRicRechargeable()
        {
            // Any RIC 312 row passing the rechargeable check adds the RIC R key and its family
            // split.
            DataRow[] ricTypes = m_instrumentListForCurrentProductItem.Select("STYLE = " + (int)Style.RIC312);
            foreach (DataRow item in ricTypes)
            {
                if (Naming.SupportsRicRechargeable(
                    Convert.ToInt32(item["PRODUCTLINEINCLUDE"], CultureInfo.InvariantCulture),
                    Convert.ToInt32(item["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture))) return true;
            }
            return false;
        }
        private bool NeedToShowBTERechargeable()
        {
            // Any BTE 312 row passing the rechargeable check adds the BTE R key and its family
            // split.
            DataRow[] styles = m_instrumentListForCurrentProductItem.Select("STYLE = " + (int)Style.BTE312);
            foreach (DataRow item in styles)
            {
                if (Naming.SupportsBTERechargeable(
                    Convert.ToInt32(item["PRODUCTLINEINCLUDE"], CultureInfo.InvariantCulture),
                    Convert.ToInt32(item["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture))) return true;
            }
            return false;
        }

        private bool NeedToShowCustomRechargeable()
        {
            // Checks rows of the three custom style IDs listed; one supporting row adds all three
            // rechargeable custom keys.
            DataRow[] rows = m_instrumentListForCurrentProductItem.Select("STYLE IN (1, 2, 7)");
            foreach (DataRow item in rows)
            {
                if (Naming.SupportsCustomRechargeable(
                    Convert.ToInt32(item["PRODUCTLINEINCLUDE"], CultureInfo.InvariantCulture),
                    Convert.ToInt32(item["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture))) return true;
            }
            return false;
        }

        private List<DataRow> FilterOutRowsForRICReceiverTypeSelectionInput(List<DataRow> startingList, int type)
        {
            // Keeps rows whose RECEIVERTYPE is null or equals type, in their original order, so an
            // untyped row appears under both types. The cast needs the column to hold Int32
            // values.
            List<DataRow> filteredRows = new List<DataRow>();
            foreach (DataRow row in startingList)
            {
                if (row["RECEIVERTYPE"] is DBNull || (int)row["RECEIVERTYPE"] == type)
                {
                    filteredRows.Add(row);
                }
            }
            return filteredRows;
        }

        private List<DataRow> FilterOutRowsForDuplicateMatrices(List<DataRow> startingList)
        {
            // Keeps the first row for each gain and peak output pair, in order. Rows (gain 45,
            // output 110, stock), (45, 110, custom) and (55, 118) leave the first and the third.
            List<DataRow> filteredRows = new List<DataRow>();
            foreach (DataRow row in startingList)
            {
                bool found = false;
                foreach (DataRow foundRow in filteredRows)
                {
                    if (Convert.ToInt32(foundRow["GAIN"], CultureInfo.InvariantCulture) ==
                        Convert.ToInt32(row["GAIN"], CultureInfo.InvariantCulture) &&
                        Convert.ToInt32(foundRow["PEAKOUTPUT"], CultureInfo.InvariantCulture) ==
                        Convert.ToInt32(row["PEAKOUTPUT"], CultureInfo.InvariantCulture))
                        found = true;
                }
                if (!found)
                    filteredRows.Add(row);
            }
            return filteredRows;
        }

        private List<DataRow> FilterOutRowsForThisSelectionInput(ICollection startingList, SelectionInput si)
        {
            // Splits the rows by whether their package is in this input's set and sets the input's
            // state from the split. No match: disabled and unchecked, all rows pass. All match:
            // disabled but forced checked, all rows pass. Mixed: enabled, and Checked picks the
            // half. With six rows of which two have a VC package, VC is enabled and passes two
            // rows when checked, four when not. An empty list disables and unchecks the input.
            var acceptedMatches = new List<DataRow>();
            var nonMatchingRows = new List<DataRow>();
            var circuitFeaturePackages = (Hashtable)m_circuitFeaturePackagesPerSelectionInput[si.Key];
            foreach (DataRow row in startingList)
            {
                int circuitFeaturePackage = Convert.ToInt32(row["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);
                if (circuitFeaturePackages.Contains(circuitFeaturePackage))
                    acceptedMatches.Add(row);
                else
                    nonMatchingRows.Add(row);
            }

            if (acceptedMatches.Count == 0)
            {
                si.SetEnabled(false);
                si.Checked = false;
            }
            else if (nonMatchingRows.Count == 0)
            {
                si.SetEnabled(false);
                si.Checked = true;
            }
            else
            {
                si.SetEnabled(true);

                // Defaults are applied only in style-change runs and only in the mixed case, where
                // the input is enabled.
                if (m_styleWasJustSet)
                {
                    if (m_volumeControls.Contains(si))
                    { // This is a volume control.
                        // The family comes from the first row of the list being filtered, or from
                        // the selected configuration when the list is empty.
                        ProductFamily productFamily = GetProductFamilyFromList(startingList);
                        bool isTopaz3 = productFamily.IsTopazThreeProductFamily() || productFamily.IsTopazFourOrHawkProductFamily() || productFamily.IsTeslaBasedWiredProductFamily();

                        // VC defaults by rule in families outside the family test above; DigVC or
                        // RockerVC do so when VC is present but disabled and unchecked or the
                        // family test holds, except in one excluded catalog. If the rule turns the
                        // control on, every other volume control is unchecked so only one stays
                        // chosen.
                        if (((si.Key == "VC" && !isTopaz3)
                        || ((si.Key == "DigVC" || si.Key == "RockerVC")
                        && ((m_volumeControls["VC"] != null && !m_volumeControls["VC"].Checked && !m_volumeControls["VC"].Enabled)
                        || isTopaz3)
                        && m_parent.CatalogID != VELRADEX_CATALOG_ID)))
                        {
                            si.Checked = VCShouldBeDefaultedOnForCurrentSituation(productFamily);
                            if (si.Checked)
                            {
                                foreach (SelectionInput other in m_volumeControls.Where(item => item.Key != si.Key))
                                {
                                    other.Checked = false;
                                }
                            }
                        }
                    }
                    else if (si.Key == "PDI")
                    {
                        // PDI is checked by default for BTE 312 and for the custom styles IIC,
                        // CIC, ITC, Half Shell and ITE; for other styles it keeps its state.
                        SelectionInput foundStyle = null;
                        foreach (SelectionInput style in m_styles)
                            if (style.Checked)
                            {
                                foundStyle = style;
                                break;
                            }
                        if (foundStyle != null)
                        {
                            if (foundStyle.Key == "BTE 312")
                                si.Checked = true;
                            else if (foundStyle.Key == "IIC" || foundStyle.Key == "CIC" || foundStyle.Key == "ITC"
                                     || foundStyle.Key == "Half Shell" || foundStyle.Key == "ITE")
                                if (si.Enabled)
                                {
                                    si.Checked = true;
                                };
                        }
                    }
                    else if (si.Key == "IndCoil")
                    {
                        // Induction coil is unchecked by default for the same custom styles and
                        // left alone for the others.
                        SelectionInput foundStyle = null;
                        foreach (SelectionInput style in m_styles)
                            if (style.Checked)
                            {
                                foundStyle = style;
                                break;
                            }
                        if (foundStyle != null)
                        {
                            if (foundStyle.Key == "IIC" || foundStyle.Key == "CIC" || foundStyle.Key == "ITC"
                                || foundStyle.Key == "Half Shell" || foundStyle.Key == "ITE")
                            {
                                if (si.Enabled)
                                {
                                    si.Checked = false;
                                };
                            }
                        }
                    }
                }
            }

            // The checked state decides which half flows on to the next input.
            return si.Checked ? acceptedMatches : nonMatchingRows;
        }

        private ProductFamily GetProductFamilyFromList(ICollection startingList)
        {
            // The first row in the collection supplies the family; an empty collection falls back
            // to the selected configuration.
            if (startingList.Count > 0)
            {
                DataRow row = startingList.OfType<DataRow>().First();
                return (ProductFamily)Convert.ToInt32(row["PRODUCTFAMILY"], CultureInfo.InvariantCulture);
            }
            return m_selectedInstrumentConfig.ProductFamily;
        }

        /// <summary>
        /// The list of exceptions to "all volume controls default on" should ultimately be an enum or table in the database. Instead
        /// of implementing it in code from DataObject.
        /// </summary>
        /// <param name="pf"></param>
        /// <returns></returns>
        private bool VCShouldBeDefaultedOnForCurrentSituation(ProductFamily pf)
        {
             // Rule order matters: product item 8 and catalogs 20 and 660 default off regardless
             // of style; then one family group turns it off for ITC, Half Shell and ITE; then the
             // catalog switch decides by style.
             if (m_chosenProductItemID == 8
                 || m_parent.m_catalogID == 20
                 || m_parent.m_catalogID == 660
                 )
                return false; // it needs to default to off.

            // get chosen style
            var styleInput = FigureOutSelectedStyle();

            // Topaz Lynx exception. default this to off
            if (pf.GetProductFamilyGroup()== ProductFamilyGroup.ThreeLynx )
            {
                if (styleInput.Key == "ITC" || styleInput.Key =="Half Shell" || styleInput.Key == "ITE" ) return false;
            }

            // When no style is checked this block is skipped and the result is false.
            if (styleInput != null)
            {
                switch (m_parent.m_catalogID)
                {
                    // For these catalogs CIC, Mini ITC, ITC and ITE default off, and Half Shell
                    // defaults off when the selected configuration's firmware is at or above the
                    // level compared; every other style defaults on. Other catalogs turn it off
                    // only for CIC.
                    case 18:
                    case 33:
                    case 715:
                    case 720:
                    case 728:
                        if (styleInput.Key == "CIC"
                           || styleInput.Key == "Mini ITC"
                           || styleInput.Key == "ITC"
                           || styleInput.Key == "ITE"
                           || (styleInput.Key == "Half Shell" && m_selectedInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Aurora))) // firmware
                            return false;
                            return true;
                    default:
                        if (styleInput.Key == "CIC") return false;
                        return true;
                }
            }
            
            return false;
        }
        private SelectionInput FigureOutSelectedStyle()
        {
            // Returns the first checked style in list order, or null.
            SelectionInput styleInput = null;
            foreach (SelectionInput style in m_styles)
                if (style.Checked)
                {
                    styleInput = style;
                    break;
                }
            return styleInput;
        }

        /// <summary>
        /// If selecting a private matrix through this technique, this method only loads the public list
        /// with something if the privatePotentialMatrixToSelect is NOT null and it is among the list
        /// of potential matrices.
        /// </summary>
        /// <param name="privateMatrixToSelectOrNullToUseRecommended">If not null and one is found to
        /// match this passed list, the public matrix will in turn be selected for the client.  If it
        /// is null, the recommended matrix will be used possibly overriding the user's selection.</param>
        /// <remarks>call this method after setting the styles list.</remarks>
        private void ReloadPublicMatricesListFromPrivateMatricesList(SelectionMatrix2 privateMatrixToSelectOrNullToUseRecommended)
        {
            // Handlers are detached from the old public matrices before they are discarded.
            foreach (SelectionMatrix2 matrix in m_matrices)
                matrix.SelectedChanged -= Matrix_SelectedChanged;
            m_matrices.Clear();
            if (m_matricesToUseForRanking.Count > 0)
            {
                // Public matrices are new objects over the same rows, so a public Selected flag
                // and a private Recommended flag never sit on one object; the two lists are
                // matched later by their matrix values.
                foreach (SelectionMatrix2 matrix in m_matricesToUseForRanking)
                    m_matrices.Add(new SelectionMatrix2(this, matrix.InstrumentDataThisMatrixRepresents));
                foreach (SelectionMatrix2 matrix in m_matrices)
                    matrix.SelectedChanged += Matrix_SelectedChanged;
            }

            // With a matrix to keep, the recommended mark is copied without selecting it and the
            // given matrix is reselected by output, gain and slope. Without one, the recommended
            // matrix is selected, which builds the configuration through Matrix_SelectedChanged.
            if (privateMatrixToSelectOrNullToUseRecommended != null)
            {
                TransferRecommendedMatrixFromPrivateToPublicList(false);
                SelectSpecificPublicMatrix(privateMatrixToSelectOrNullToUseRecommended);
            }
            else
            {
                TransferRecommendedMatrixFromPrivateToPublicList(true);
            }

            // If nothing ended selected, for example because the list is empty or the matrix to
            // keep is gone, the selected instrument is cleared.
            bool selectedOneMatrix = false;
            foreach (SelectionMatrix2 matrix in m_matrices)
            {
                if (matrix.Selected)
                {
                    selectedOneMatrix = true;
                    break;
                }
            }
            if (!selectedOneMatrix)
                ClearSelectedInstrumentVariables();
            OnMatricesListChanged();
        }

        private void TransferRecommendedMatrixFromPrivateToPublicList(bool selectTheRecommendedMatrix)
        {
            // Public marks are reset first. Only the first recommended private matrix is
            // considered: its public twin is found by MatrixFull, marked, and selected if asked.
            // If it has no twin nothing is marked, and at most one public matrix is ever marked.
            foreach (var m in m_matrices)
            {
                m.SetRecommended(false);
            }

            // Are we recommended?
            foreach (SelectionMatrix2 privateMatrix in m_matricesToUseForRanking)
            {
                if (privateMatrix.Recommended)
                {
                    foreach (SelectionMatrix2 publicMatrix in m_matrices)
                    {
                        if (publicMatrix.MatrixFull == privateMatrix.MatrixFull)
                        {
                            publicMatrix.SetRecommended(true);
                            if (selectTheRecommendedMatrix)
                            {
                                publicMatrix.Selected = true;
                                return;
                            }
                            break;
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Allows the selection of a matrix from the list.
        /// </summary>
        public void SelectMatrix(Matrix matrix)
        {
            // Matches the private list by peak output and gain only, and the first hit wins; the
            // public matrix is then found by output, gain and slope. A matrix with no match
            // changes nothing.
            foreach (SelectionMatrix2 privateMatrix in m_matricesToUseForRanking)
            {
                if (privateMatrix.PeakOutput == matrix.Output && privateMatrix.Gain == matrix.Gain)
                {
                    SelectSpecificPublicMatrix(privateMatrix);
                    return;
                }
            }
        }

        private void SelectSpecificPublicMatrix(SelectionMatrix2 privateMatrixToMatch)
        {
            // Selects the first public matrix with the same peak output, gain and slope; with no
            // match nothing is selected.
            foreach (SelectionMatrix2 m in m_matrices)
            {
                if (m.PeakOutput == privateMatrixToMatch.PeakOutput && m.Gain == privateMatrixToMatch.Gain && m.Slope == privateMatrixToMatch.Slope)
                {
                    m.Selected = true;
                    return;
                }
            }
        }

        internal override void RefreshMatrixListDueToPreferenceChange()
        {
            // This case is a little simpler, since we do not have to do rerank all the matrices.  However,
            // we need to keep the currently SELECTED matrix selected throughout the process, which has to
            // be handled separately.
            if (HasSelectedInstrument)
            {
                // First figure out the matrix that is selected.
                SelectionMatrix2 alreadySelectedMatrix = null;
                foreach (SelectionMatrix2 privateMatrix in m_matricesToUseForRanking)
                {
                    // The selected matrix is found by comparing MatrixFull with the
                    // configuration's matrix text. If none matches, null is passed below and the
                    // recommended matrix is selected instead.
                    if (privateMatrix.MatrixFull == m_selectedInstrumentConfig.Matrix.ToString())
                    {
                        alreadySelectedMatrix = privateMatrix;
                        break;
                    }
                }
                // Now refresh the list, while keeping the selected instrument selected.
                m_requestCountToChangeState++;
                // The counter is raised and lowered directly rather than through OkayToChangeState
                // and DoneChangingState, so no StateChanging handler can cancel this refresh and
                // no StateChanged is raised for it.
                try
                {
                    ReloadPublicMatricesListFromPrivateMatricesList(alreadySelectedMatrix);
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
            // If the user has said he wants a custom matrix, we need to always preserve that.
            SelectionMatrix2 alreadyRecommendedMatrix = null;
            // The old recommendation is remembered by object. Ranking resets and reassigns the
            // flags, so if the same object is still recommended afterwards the user's selected
            // matrix is kept even when selectTheRecommended was true. The public list is not
            // rebuilt; only its recommended mark moves.
            foreach (SelectionMatrix2 privateMatrix in m_matricesToUseForRanking)
            {
                if (privateMatrix.Recommended)
                {
                    alreadyRecommendedMatrix = privateMatrix;
                    break;
                }
            }

            RankMatricesAndSetRecommended();

            if (alreadyRecommendedMatrix != null && alreadyRecommendedMatrix.Recommended)
                // if recommended matrix is unchanged keep user selected matrix, dont switch to new recommended
                selectTheRecommended = false;

            TransferRecommendedMatrixFromPrivateToPublicList(selectTheRecommended);
            // DoneChangingState() is not called here since we are simply
            // refreshing the matrix list and not the instrument list.

        }

        private void DetermineDefaultRICReceiverType(List<DataRow> possibleRows)
        {
            // The rows of every receiver type come in together, so stock and custom matrices
            // compete in one ranking.
            if (possibleRows.Count == 0)
            {
                return;
            }

            var matrices = possibleRows.Select(x => new SelectionMatrix2(this, x)).ToList();

            // The ranking uses this side's ATL curve, or null when no audiogram is loaded.
            AudiogramCurve atl = null;
            if (m_parent.m_targetManager.Audiogram != null)
            {
                atl = m_parent.m_targetManager.Audiogram.GetATLCurve(m_side);
            }

            Style style = (Style)matrices[0].InstrumentDataThisMatrixRepresents["STYLE"];
            string[] possibleMatrixStrings = matrices.Select(fm => fm.MatrixFull).ToArray();
            int index; bool shouldTransposeOrdinals;
            MatrixRank.Rank(atl, possibleMatrixStrings, style, out index, out shouldTransposeOrdinals);

            // The recommended matrix is the first whose text equals the ranked string.
            SelectionMatrix2 recommendedMatrix = matrices.Where(x => x.MatrixFull == possibleMatrixStrings[index]).First();

            // With no stock or untyped row, int.MinValue is used.
            int highestStdGain = matrices.Where(m => m.InstrumentDataThisMatrixRepresents.IsNull("RECEIVERTYPE") || (int)m.InstrumentDataThisMatrixRepresents["RECEIVERTYPE"] == 1).OrderByDescending(m => m.Gain).Select(m => (int)m.Gain).DefaultIfEmpty(int.MinValue).First();
            //Available  matrices, within the 25dB ranking threshold
            var matricesWithinTolerance = possibleMatrixStrings.Where(matrixstring => ((possibleMatrixStrings.OrderBy(m => Convert.ToDouble(m.Split(',')[0])).First().Split(',')[0]) == matrixstring.Split(',')[0])).ToArray();
            // With no typed, non-stock row among those strings, int.MinValue is used.
            var highestAdaptiveGain = matrices.Where(m => matricesWithinTolerance.Contains(m.MatrixFull) && (!m.InstrumentDataThisMatrixRepresents.IsNull("RECEIVERTYPE") && (int)m.InstrumentDataThisMatrixRepresents["RECEIVERTYPE"] != 1)).OrderByDescending(m => m.Gain).Select(m => (int)m.Gain).DefaultIfEmpty(int.MinValue).First();

            // Custom is chosen only when the recommended matrix is among those kept strings, has a
            // non-null, non-stock receiver type, and the best adaptive gain beats the best stock
            // gain: stock gains 40 and 50 against an adaptive 55 choose Custom, against an
            // adaptive 50 Stock. The heart-rate type is never chosen here, and both callers that
            // ask for a default run with input events suppressed.
            if (matricesWithinTolerance.Contains(recommendedMatrix.MatrixFull) && !recommendedMatrix.InstrumentDataThisMatrixRepresents.IsNull("RECEIVERTYPE") && (int)recommendedMatrix.InstrumentDataThisMatrixRepresents["RECEIVERTYPE"] != 1 && highestAdaptiveGain > highestStdGain)
            {
                m_ricRcvrTypeStock.Checked = false;
                m_ricRcvrTypeCustom.Checked = true;
                m_ricRcvrTypeCustomHR.Checked = false;
            }
            else
            {
                m_ricRcvrTypeStock.Checked = true;
                m_ricRcvrTypeCustom.Checked = false;
                m_ricRcvrTypeCustomHR.Checked = false;
            }

 
        }

        private void RankMatricesAndSetRecommended()
        {
            // With no matrices the flags are left as they are; a single matrix is recommended
            // outright.
            if (m_matricesToUseForRanking.Count > 0)
            {
                if (m_matricesToUseForRanking.Count == 1)
                {
                    m_matricesToUseForRanking[0].SetRecommended(true);
                    return;
                }

                // Only rows flagged AUTOSELECTMATRIX = "Y" take part in ranking; with none the
                // first matrix is recommended, and with exactly one that matrix is.
                var autoSelectMatrices = new List<SelectionMatrix2>();
                foreach (SelectionMatrix2 selectionMatrix in m_matricesToUseForRanking)
                {
                    selectionMatrix.SetRecommended(false);
                    if (selectionMatrix.InstrumentDataThisMatrixRepresents["AUTOSELECTMATRIX"].ToString() == "Y")
                        autoSelectMatrices.Add(selectionMatrix);
                }

                if (autoSelectMatrices.Count == 0)
                {
                    m_matricesToUseForRanking[0].SetRecommended(true);
                    return;
                }
                
                if (autoSelectMatrices.Count == 1)
                {
                    autoSelectMatrices[0].SetRecommended(true);
                    return;
                }
                
                List<string> matrixTable = new List<string>();

                
                // Stock rows with peak output 107 and gain 40 are left out of the ranking; any
                // other autoselect row, including an untyped one with those values, is ranked.
                foreach (SelectionMatrix2 row in autoSelectMatrices)
                {
                    if (row.PeakOutput != 107 || row.Gain != 40 || row.InstrumentDataThisMatrixRepresents.IsNull("RECEIVERTYPE")
                        || (int)row.InstrumentDataThisMatrixRepresents["RECEIVERTYPE"] != 1)
                        matrixTable.Add(row.MatrixFull);
                }

                // More than one checked volume control other than NoVC throws a plain Exception.
                int numberOfExclusiveSpecialModesSelected = m_volumeControls.Where(item => item.Key != "NoVC").Where(item => item.Checked).ToList().Count;
                if (numberOfExclusiveSpecialModesSelected > 1)
                    throw new Exception("Volume Controls are mutually exclusive; cannot have more than one selected volume control.");

                // The style of the first private matrix is passed to the ranking for all of them.
                Style chosenStyle = (Style)m_matricesToUseForRanking[0].InstrumentDataThisMatrixRepresents["STYLE"];

                AudiogramCurve atl = null;
                if (m_parent.m_targetManager.Audiogram != null)
                {
                    atl = m_parent.m_targetManager.Audiogram.GetATLCurve(m_side);
                }

                int recommendedPossibility;
                bool shouldTransposeOrdinals;
                MatrixRank.Rank(atl, matrixTable.ToArray(), chosenStyle, out recommendedPossibility, out shouldTransposeOrdinals);

                // The ranked index points into matrixTable; the first private matrix with that
                // text becomes the recommendation.
                foreach (SelectionMatrix2 chosenSelectionMatrix in m_matricesToUseForRanking)
                {
                    if (chosenSelectionMatrix.MatrixFull == matrixTable[recommendedPossibility])
                    {
                        chosenSelectionMatrix.SetRecommended(true);
                        break;
                    }
                }
            }
        }

        private SelectionMatrix2 GetCorrectMatrixObjectRepresentingPublicSelectedMatrix()
        {
            SelectionMatrix2 answer = null;
            SelectionMatrix2 selected = null;
            SelectionMatrix2 recommended = null;
	        // Returns the last public matrix with Selected set, or null when none is.
	        foreach (SelectionMatrix2 matrix in m_matrices)
	        {
		        if (matrix.Selected) selected = matrix;
		        if (matrix.Recommended) recommended = matrix;
	        }
	        if (selected != null) answer = selected;
	        return answer;
        }
        
        /// <summary>
        /// This method handles the logic when a style group is selected and the show all button is pressed
        /// since you cannot have subsets of our styles in each style group, as of Toolbox 8 this is valid.
        /// </summary>
        private void SelectionInput_StyleGroup_CheckedChanged(object sender, EventArgs e)
        {
            // A checked group unchecks the other groups and rebuilds the style list with the
            // default style checked; an unchecked group does nothing, so the nested events from
            // those unchecks are ignored.
            if (!m_suppressSelectionInputCheckedChangedEvents)
            {
                SelectionInput input = (SelectionInput)sender;
                if (input.Checked)
                {
                    foreach (SelectionInput otherInput in m_styleGroups)
                    {
                        if (!ReferenceEquals(otherInput, input))
                            otherInput.Checked = false;
                    }

                    SetSelectedStyleGroup(true);
                }
            }
        }
        /// <summary>
        /// This method handles logic when the user selects a style.
        /// </summary>
        private void SelectionInput_Style_CheckedChanged(object sender, EventArgs e)
        {
            // Styles are exclusive: the others are unchecked, their own events doing nothing
            // because they now report unchecked, and the cascade reruns as a style change so the
            // defaults are chosen again.
            if (!m_suppressSelectionInputCheckedChangedEvents)
            {
                SelectionInput input = (SelectionInput)sender;
                if (input.Checked)
                {
                    foreach (SelectionInput otherInput in m_styles)
                    {
                        if (!ReferenceEquals(otherInput, input))
                            otherInput.Checked = false;
                    }
                    SetSelectedVolumeControl(styleChanged: true);
                }
            }
        }

        private void SetSelectedVolumeControl(bool styleChanged)
        {
            // Volume controls are recreated first, so every call discards the previous volume
            // control choice.
            InitializeVolumeControls();
            m_suppressSelectionInputCheckedChangedEvents = true;
            // Only a style change switches on the defaulting rules; the flag is lowered again in
            // finally.
            if (styleChanged)
            {
                m_styleWasJustSet = true;
            }
            
            try
            {
                // Every caller of this method gets a freshly chosen default receiver type.
                SetEnabledStatesOfAllSelectionInputs(chooseDefaultReceiver: true);
            }
            finally
            {
                m_suppressSelectionInputCheckedChangedEvents = false;
                if (styleChanged)
                {
                    m_styleWasJustSet = false;
                }
            }
            OnVolumeControlsListChanged();
            RaisePropertyChanged(() => VolumeControls);
        }
        private void InitializeVolumeControls()
        {
            // Controls come back in the fixed order NoVC, VC, DigVC, CapVC, TouchVC, RockerVC, all
            // unchecked and disabled, each with the volume-control handler attached once.
            foreach (SelectionInput input in m_volumeControls)
                input.CheckedChanged -= SelectionInput_VolumeControl_CheckedChanged;
            m_volumeControls.Clear();
            AddVolumeControls();
            OnVolumeControlsListChanged();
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
            // Each of these methods appends without testing for an existing key; the cascade tests
            // first, and AddVolumeControls is only called on a list just cleared.
            m_volumeControls.Add(new SelectionInput(this, "NoVC", AudiologyTranslator.GetString(AudiologyStringKeys.no_VC), false, false, string.Empty));
            m_volumeControls["NoVC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }
        private void AddStdVolumeControl()
        {
            m_volumeControls.Add(new SelectionInput(this, "VC", AudiologyTranslator.GetString(AudiologyStringKeys.VC), false, false, string.Empty));
            m_volumeControls["VC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }
        private void AddDigVolumeControl()
        {
            m_volumeControls.Add(new SelectionInput(this, "DigVC", AudiologyTranslator.GetString(AudiologyStringKeys.digVC), false, false, string.Empty));
            m_volumeControls["DigVC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }
        private void AddCapVolumeControl()
        {
            m_volumeControls.Add(new SelectionInput(this, "CapVC", AudiologyTranslator.GetString(AudiologyStringKeys.CapVC), false, false, string.Empty));
            m_volumeControls["CapVC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }
        private void AddTouchVolumeControl()
        {
            m_volumeControls.Add(new SelectionInput(this, "TouchVC", AudiologyTranslator.GetString(AudiologyStringKeys.Touch_VC), false, false, string.Empty));
            m_volumeControls["TouchVC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }
        private void AddRockerVolumeControl()
        {
            m_volumeControls.Add(new SelectionInput(this, "RockerVC", AudiologyTranslator.GetString(AudiologyStringKeys.rockerVC), false, false, string.Empty));
            m_volumeControls["RockerVC"].CheckedChanged += SelectionInput_VolumeControl_CheckedChanged;
        }

        private void RemoveVolumeControlIfDisabledAndNotChecked(string volumeControlKey)
        {
            // A control is removed only when it is disabled and unchecked; a disabled but checked
            // control, which every row has, stays visible.
            SelectionInput volumeControl = m_volumeControls[volumeControlKey];
            if (volumeControl != null && !volumeControl.Enabled && !volumeControl.Checked)
                RemoveVolumeControl(volumeControl);
        }

        private void RemoveVolumeControl(SelectionInput volumeControl)
        {
            volumeControl.CheckedChanged -= SelectionInput_VolumeControl_CheckedChanged;

            m_volumeControls.Remove(volumeControl);
        }

        private void AddCircuitOptionsIfNeeded()
        {
            AddPDICircuitOption();
            AddInductionCoilCircuitOption();
            AddATRCircuitOption();
        }

        private void AddPDICircuitOption()
        {
            string key = "PDI";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.PDI);
            AddCircuitOption(key, text, 0);
        }
        private void AddInductionCoilCircuitOption()
        {
            string key = "IndCoil";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.inductionCoil);
            AddCircuitOption(key, text, 1);
        }
        private void AddATRCircuitOption()
        {
            string key = "ATR";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.ATR);
            AddCircuitOption(key, text, 2);
        }

        private void AddCircuitOption(string key, string text, int index)
        {
            // Adds the option only if its key is missing, inserting it at its fixed position, so
            // calling in the order 0, 1, 2 restores the order. With only ATR left, PDI goes to 0
            // and induction coil to 1, giving PDI, IndCoil, ATR.
            bool exists = m_circuitOptions.Any(circuitOption => circuitOption.Key == key);

            if (!exists)
            {
                SelectionInput circuitOption = new SelectionInput(this, key, text, false, false, string.Empty);
                circuitOption.CheckedChanged += SelectionInput_CircuitOption_CheckedChanged;
                m_circuitOptions.Insert(index, circuitOption);
            }
        }

        private void RemoveCircuitOptionIfDisabledAndNotChecked(string circuitOptionKey)
        {
            // Same rule as for volume controls: only a disabled and unchecked option leaves the
            // list.
            SelectionInput circuitOption = m_circuitOptions[circuitOptionKey];
            if (circuitOption != null && !circuitOption.Enabled && !circuitOption.Checked)
                RemoveCircuitOption(circuitOption);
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
            string key = "Custom";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.custom);
            string toolTip = string.Empty;
            AddStyleGroup(key, text: text, toolTip: toolTip, index: 0);
        }
        private void AddBTEStyleGroup()
        {
            string key = "BTE";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.BTE);
            string toolTip = AudiologyTranslator.GetString(AudiologyStringKeys.BTE_toolTip);
            AddStyleGroup(key, text:text, toolTip:toolTip, index: 1);
        }

        private void AddOTEStyleGroup()
        {
            string key = "OTE";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.OTE);
            string toolTip = AudiologyTranslator.GetString(AudiologyStringKeys.OTE_toolTip);
            AddStyleGroup(key, text:text, toolTip:toolTip, index: 2);
        }
        private void AddRICStyleGroup()
        {
            string key = "RIC";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.RIC_style_group);
            string toolTip = AudiologyTranslator.GetString(AudiologyStringKeys.RIC_style_group_toolTip);
            AddStyleGroup(key, text, toolTip, index: 3);
        }

        private void AddStyleGroup(string key, string text, string toolTip, int index)
        {
            // Adds the group only if its key is missing, so the repeated call from SetStyleIfFound
            // leaves the four groups in their fixed order Custom, BTE, OTE, RIC.
            bool exists = m_styleGroups.Any(styleGroup => styleGroup.Key == key);

            if (!exists)
            {
                SelectionInput styleGroup = new SelectionInput(this, key, text, false, false, toolTip);
                styleGroup.CheckedChanged += SelectionInput_StyleGroup_CheckedChanged;
                m_styleGroups.Insert(index, styleGroup);
            }
        }
        private void ResetMemoryOptions()
        {
            // Resetting only re-adds missing memory options; those still present keep their
            // Checked state for the next cascade step.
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
            string key = "1M";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.single_memory);
            AddMemoryOption(key, text, 0);
        }
        private void AddSwitchless2MemoryOption()
        {
            string key = "2M";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.switchless_2_memory);
            AddMemoryOption(key, text, 1);
        }
        private void Add4MemoryOption()
        {
            string key = "4M";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.four_memory);
            AddMemoryOption(key, text, 2);
        }
        private void AddSwitchless4MemoryOption()
        {
            string key = "4T2";
            string text = AudiologyTranslator.GetString(AudiologyStringKeys.switchless_4_memory);
            AddMemoryOption(key, text, 3);
        }

        private void AddMemoryOption(string key, string text, int index)
        {
            // Memory options use fixed positions 0 to 3 for 1M, 2M, 4M and 4T2 and are skipped
            // when already present.
            bool exists = m_memories.Any(si => si.Key == key);

            if (!exists)
            {
                SelectionInput memoryInput = new SelectionInput(this, key, text, false, false, string.Empty);
                memoryInput.CheckedChanged += SelectionInput_Memory_CheckedChanged;
                m_memories.Insert(index, memoryInput);
            }
        }

        private void RemoveDisabledAndUncheckedMemoryOptions()
        {
            RemoveMemoryOptionIfDisabledAndNotChecked("1M");
            RemoveMemoryOptionIfDisabledAndNotChecked("2M");
            RemoveMemoryOptionIfDisabledAndNotChecked("4M");
            RemoveMemoryOptionIfDisabledAndNotChecked("4T2");
        }

        private void RemoveMemoryOptionIfDisabledAndNotChecked(string key)
        {
            // Only a disabled and unchecked memory option leaves the list, so a forced-checked one
            // stays visible.
            SelectionInput memoryOption = m_memories[key];
            if (memoryOption != null && !memoryOption.Enabled && !memoryOption.Checked)
                RemoveMemoryOption(memoryOption);
        }

        private void RemoveMemoryOption(SelectionInput selectionInput)
        {
            selectionInput.CheckedChanged -= SelectionInput_Memory_CheckedChanged;

            m_memories.Remove(selectionInput);
        }

        private void SelectionInput_CircuitOption_CheckedChanged(object sender, EventArgs e)
        {
            // Circuit options are not exclusive, so no others are unchecked; the cascade runs
            // without default choices, and CircuitOptionsCheckedChanged follows once suppression
            // is lifted.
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
                OnCircuitOptionsCheckedChanged();
            }
        }
        private void SelectionInput_VolumeControl_CheckedChanged(object sender, EventArgs e)
        {
            // Volume controls are exclusive; once the others are unchecked the cascade reruns
            // without default choices, so the user's pick is kept.
            if (!m_suppressSelectionInputCheckedChangedEvents)
            {
                SelectionInput input = (SelectionInput)sender;
                if (input.Checked)
                {
                    foreach (SelectionInput otherInput in m_volumeControls)
                    {
                        if (!ReferenceEquals(otherInput, input))
                            otherInput.Checked = false;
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
            // Memories follow the same exclusive pattern; the nested events from unchecking the
            // others report false and are ignored.
            SelectionInput input = (SelectionInput)sender;
            if (!m_suppressSelectionInputCheckedChangedEvents && input.Checked)
            {
                foreach (SelectionInput otherInput in m_memories)
                {
                    if (!ReferenceEquals(otherInput, input))
                        otherInput.Checked = false;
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

        private void SelectionInput_RICRcvrType_CheckedChanged(object sender, EventArgs e)
        {
            SelectionInput input = (SelectionInput)sender;
            // Only react when an input becomes checked; unchecking the others raises this event again with false.
            if (!m_suppressSelectionInputCheckedChangedEvents && input.Checked) {
                foreach (SelectionInput otherInput in m_ricRcvrType) {
                    if (!ReferenceEquals(otherInput, input))
                        otherInput.Checked = false;
                }
                // The cascade runs without choosing a default receiver, so the user's pick stands.
                m_suppressSelectionInputCheckedChangedEvents = true;
                try {
                    SetEnabledStatesOfAllSelectionInputs();
                }
                finally {
                    m_suppressSelectionInputCheckedChangedEvents = false;
                }
            }
        }

        private void Matrix_SelectedChanged(object sender, EventArgs e)
        {
            var selectedMatrix = (SelectionMatrix2)sender;
            // Only a matrix becoming selected is acted on; the events raised by unselecting the
            // others report false and do nothing.
            if (selectedMatrix.Selected)
            {
                foreach (SelectionMatrix2 matrix in m_matrices)
                {
                    if (!ReferenceEquals(selectedMatrix, matrix))
                        matrix.Selected = false;
                }

                // The selected public matrix's row supplies the style, family, include and package
                // used to find its design group.
                SelectionMatrix2 correctedMatrixObjectPublic = GetCorrectMatrixObjectRepresentingPublicSelectedMatrix();
                DataRow row = correctedMatrixObjectPublic.InstrumentDataThisMatrixRepresents;
                int newStyleID = Convert.ToInt32(row["STYLE"], CultureInfo.InvariantCulture);
                int newProductFamilyID = Convert.ToInt32(row["PRODUCTFAMILY"], CultureInfo.InvariantCulture);
                int newProductLineIncludeID = Convert.ToInt32(row["PRODUCTLINEINCLUDE"], CultureInfo.InvariantCulture);
                int newCircuitFeaturePackageID = Convert.ToInt32(row["CIRCUITFEATUREPACKAGE"], CultureInfo.InvariantCulture);

                IDataReader reader = m_parent.m_dataObject.GetDesignGroupsPerSingleConfiguration(newProductLineIncludeID, newProductFamilyID, newStyleID,
                    correctedMatrixObjectPublic.PeakOutput, correctedMatrixObjectPublic.Gain, correctedMatrixObjectPublic.Slope, newCircuitFeaturePackageID);
                try
                {
                    // Exactly one design group must match; none or several throw
                    // AudiologyException, and the reader is closed in finally either way.
                    if (!reader.Read())
                        throw new AudiologyException(string.Format(CultureInfo.InvariantCulture,
                            "Could not find DesignGroup to go with ProductLineInclude={0}, ProductFamily={1}, Style={2}, Matrix={3}, CircuitFeaturePackage={4}",
                            newProductLineIncludeID, newProductFamilyID, newStyleID, correctedMatrixObjectPublic.MatrixFull, newCircuitFeaturePackageID));
                    int newDesignGroupID = reader.GetInt32(0);
                    if (reader.Read())
                        throw new AudiologyException(string.Format(CultureInfo.InvariantCulture,
                            "Multiple DesignGroups were found to go with ProductLineInclude={0}, ProductFamily={1}, Style={2}, Matrix={3}, CircuitFeaturePackage={4}."
                            + "\r\n\r\n" + "This code has not been updated to handle multiple DesignGroups.",
                            newProductLineIncludeID, newProductFamilyID, newStyleID, correctedMatrixObjectPublic.MatrixFull, newCircuitFeaturePackageID));

                    // Receiver fields are filled only for the three RIC styles: Stock checked
                    // gives StockReceiver, anything else CustomReceiver, and the heart-rate input
                    // sets IsCustomHeartRateReceiver. Other styles keep None and false.
                    var ricReceiverType = Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum.None;
                    var customReceiver = false;
                    switch (newStyleID)
                    {
                        case (int)Zenrovio.Hia.Audiology.Definition.Style.RIC10:
                        case (int)Zenrovio.Hia.Audiology.Definition.Style.RIC13:
                        case (int)Zenrovio.Hia.Audiology.Definition.Style.RIC312:
                            ricReceiverType = m_ricRcvrTypeStock.Checked ?
                                Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum.StockReceiver : Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum.CustomReceiver;
                            if (m_ricRcvrTypeCustomHR.Checked)
                                customReceiver = true;
                            break;
                    }

                    AudiologyInstrumentConfig newConfig = new AudiologyInstrumentConfig
                    {
                        ProductLineIncludeID = newProductLineIncludeID,
                        ProductFamilyID = newProductFamilyID,
                        StyleID = newStyleID,
                        RICReceiverType = ricReceiverType,
                        IsCustomHeartRateReceiver = customReceiver,
                        Matrix = new Matrix(correctedMatrixObjectPublic.MatrixFull),
                        CircuitFeaturePackageID = newCircuitFeaturePackageID,
                        DesignGroupID = newDesignGroupID,
                    };
                    // Don't fire an unnecessary event.
                    if (m_selectedInstrumentConfig != newConfig)
                    {
                        // The other side is refreshed only on the step from no instrument to an
                        // instrument.
                        bool needToRecalculateOppositeSideMatrices = m_selectedInstrumentConfig == AudiologyInstrumentConfig.Empty && newConfig != AudiologyInstrumentConfig.Empty;

                        m_selectedInstrumentConfig = newConfig;
                        SelectedInstrumentProductName = Naming.GetMasterProductLineName_FromProductLineIncludeID(
                            newProductLineIncludeID,
                            newConfig.Style // style bypass for ProductLines for TOOLBOX-11774
                            );
                        m_selectedInstrumentCircuitDescription = Naming.GetProductLine_Style_CircuitFeaturePackage(newConfig);
                        SelectedAudiologyInstrumentID = Convert.ToInt32(row["AUDIOLOGYINSTRUMENTID"], CultureInfo.InvariantCulture);
                        int hearingInstrumentID = Convert.ToInt32(row["HEARINGINSTRUMENTID"], CultureInfo.InvariantCulture);

                        // The fitting range and image follow the new configuration; a heart-rate
                        // receiver uses the configuration-based image overload, any other
                        // configuration the overload that reuses this side's stream and writer.
                        m_selectedInstrumentFittingRange = GetFittingRange(newConfig);
                        if (newConfig.IsCustomHeartRateReceiver)
                        {
                            SelectedInstrumentImage = Pictures.GetInstrumentImageSmall
                                (newConfig, m_side);
                        }
                        else
                        {
                            SelectedInstrumentImage = Pictures.GetInstrumentImageSmall
                                (hearingInstrumentID, newProductLineIncludeID, newCircuitFeaturePackageID, m_side, ref instrumentImageStream, ref instrumentImageWriter);
                        }
                        FireSelectedInstrumentChangedEvent(dueToMatrixChange: true);

                        // When a new instrument is selected that was not selected before, the opposite side ranking and recommended matrix should be recalculated.
                        if (needToRecalculateOppositeSideMatrices)
                        {
                            // The other side reranks only if it has an instrument, and during a
                            // load it keeps its current matrix instead of jumping to the new
                            // recommendation.
                            ProductSelectionSideBase oppositeSide = m_parent.GetSide(m_oppositeSide);
                            if (oppositeSide.HasSelectedInstrument)
                                oppositeSide.RefreshMatrixListDueToTargetChange(!m_currentlyLoadingConfig);
                        }
                    }
                }
                finally
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Wraps the data object's lookup of the audiology instrument ID
        /// to make the call and have the parameters simpler from the consumer's perspective.
        /// </summary>
        public static int ConvertAudiologyInstrumentConfigToAutomationID(AudiologyInstrumentConfig config)
        {
            // Static, using the manager's static data object, so no side instance is needed.
            return ProductSelectionManager.m_staticDataObject.GetAudiologyInstrumentIDFromConfig(config);
        }
        /// <summary>
        /// Converts an Audiology Automation ID to an AudiologyInstrumentConfig object.  This is used to convert the
        /// Begin Fit Instrument ID (Audiology Automation ID) from Assistant to give to SDK with Zeus.  Zeus needs an
        /// AudiologyInstrumentConfig object to be in sync with Assistant and Venus.
        /// </summary>
        public static AudiologyInstrumentConfig ConvertAutomationIDToAudiologyInstrumentConfig(int automationID, int catalogID)
        {
            // Static as well; the catalog ID is passed through to the lookup unchanged.
            return ProductSelectionManager.m_staticDataObject.GetAudiologyInstrumentConfigFromAudiologyInstrumentID(automationID, catalogID);
        }

        private WarrantyRanges GetWarrantyDurations(int chosenProductLineIncludeID)
        {
            var ret = new WarrantyRanges();
            IDataReader reader = m_parent.m_dataObject.GetWarrantyDurations(chosenProductLineIncludeID);
            try
            {
                // Each row overwrites the previous values, so several rows leave the last and no
                // rows leave the defaults of a new WarrantyRanges. Values pass through short
                // before the enum cast.
                while (reader.Read())
                {
                    ret.MinimumWarranty = (WarrantyDuration)(short)Convert.ToInt32(reader["MINIMUMWARRANTY"], CultureInfo.InvariantCulture);
                    ret.MaximumWarranty = (WarrantyDuration)(short)Convert.ToInt32(reader["MAXIMUMWARRANTY"], CultureInfo.InvariantCulture);
                    ret.DefaultWarranty = (WarrantyDuration)(short)Convert.ToInt32(reader["DEFAULTWARRANTY"], CultureInfo.InvariantCulture);
                }
            }
            finally
            {
                reader.Close();
            }
            return ret;
        }

        private void FireSelectedInstrumentChangedEvent(bool dueToMatrixChange = false)
        {
            // While suppressed, neither the event nor the dirty mark happens; otherwise the side
            // is marked dirty after the handlers have run.
            if (m_suppressSelectedInstrumentChangedEvent)
                return;
            OnSelectedInstrumentChanged(new InstrumentChangedEventArgs() { DueToMatrixChange = dueToMatrixChange });
            m_isDirty = true;
        }

        /// <summary>
        /// Clears the current selection.
        /// </summary>
        public override void ClearSelection()
        {
            ClearSelection(true);
        }

        internal override void ClearSelection(bool affectOppositeSideMatrix)
        {
            // Nothing happens without a selected instrument, and then OkayToChangeState is not
            // even called. Otherwise an empty table and a rebuild without defaults leave no rows
            // for matrices.
            if (HasSelectedInstrument && OkayToChangeState())
            {
                try
                {
                    SetInstrumentListToEmptyDataTable();
                    SetSelectedStyleGroup(false);
                }
                finally
                {
                    DoneChangingState();
                }

                // The other side is refreshed after this side's state change is closed;
                // affectOppositeSideMatrix decides whether it jumps to its new recommended matrix.
                ProductSelectionSideBase oppositeSide = m_parent.GetSide(m_oppositeSide);
                if (oppositeSide.HasSelectedInstrument)
                    oppositeSide.RefreshMatrixListDueToTargetChange(affectOppositeSideMatrix);
            }
        }

        private void SetInstrumentListToEmptyDataTable()
        {
            // Only STYLE and CIRCUITFEATUREPACKAGE exist. With no rows, the only NeedToShow check
            // that can be true is the fixed product item case, which adds a package clause, so
            // every filter built against this table names only these two columns.
            m_instrumentListForCurrentProductItem = new DataTable();
            m_instrumentListForCurrentProductItem.Columns.Add("STYLE", typeof(int));
            m_instrumentListForCurrentProductItem.Columns.Add("CIRCUITFEATUREPACKAGE", typeof(int));
        }

        private void ClearSelectedInstrumentVariables()
        {
            // Resets every selected-instrument field; the configuration goes back to Empty so
            // HasSelectedInstrument becomes false, and the event fired at the end marks the side
            // dirty unless suppressed.
            SelectedInstrumentImage = null;
            if (instrumentImageStream != null)
            {
                instrumentImageStream.Close();
                instrumentImageStream.Dispose();
            }
            if (instrumentImageWriter != null) instrumentImageWriter.Close();
            m_selectedInstrumentFittingRange = null;
            m_selectedInstrumentCircuitDescription = "";
            m_selectedInstrumentConfig = AudiologyInstrumentConfig.Empty;
            SelectedInstrumentProductName = "";
            FireSelectedInstrumentChangedEvent();
        }

        /// <summary>
        /// Call this method when you are done using the objects from this class.
        /// </summary>
        public override void Dispose()
        {
            // Event fields are nulled so the side stops holding subscribers, then each list and
            // resource is cleared or closed and its field set to null; the side must not be used
            // afterwards.
            StylesListChanged = null;
            VolumeControlsListChanged = null;
            MatricesListChanged = null;
            ReceiverTypeListChanged = null;
            SelectedInstrumentChanged = null;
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
            if (SelectedInstrumentImage != null)
            {
                SelectedInstrumentImage.Dispose();
                SelectedInstrumentImage = null;
            }
            if (instrumentImageStream != null)
            {
                instrumentImageStream.Close();
                instrumentImageStream = null;
            }
            if (instrumentImageWriter != null)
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

        #region IXmlSerializable<IModeCommandObject> Members
        /// <summary>
        /// This method is not meant for direct use.  It is called internally to .Net in order to support
        /// serialization.  To serialize this class, pass it to XmlSerializer.Serialize( Stream, Object )
        /// </summary>
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			// Elements are written in a fixed order with the version first, so a reader sees the
			// version before the product item ID it may remap. The instrument values come from the
			// selected configuration, which is Empty when nothing is selected.
			writer.WriteStartElement(TAG_SERIALIZATIONVERSION);
			writer.WriteAttributeString(TAG_VALUE, "2");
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
			// A receiver type is written only when the RIC style group is checked: Stock if
			// checked, else Custom if checked, else the heart-rate type. Any other group writes
			// None.
			if (m_styleGroups["RIC"] != null && m_styleGroups["RIC"].Checked)
			{
				if (m_ricRcvrTypeStock.Checked)
					writer.WriteAttributeString(TAG_RECEIVERTYPE, XmlConvert.ToString((int)Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum.StockReceiver));
				else
				{
					Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum rrt = m_ricRcvrTypeCustom.Checked ? Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum.CustomReceiver : Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum.CustomHeartRateReceiver;
					writer.WriteAttributeString(TAG_RECEIVERTYPE, XmlConvert.ToString((int)rrt));
				}
			}
			else
			{
				writer.WriteAttributeString(TAG_RECEIVERTYPE, XmlConvert.ToString((int)Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum.None));
			}
			writer.WriteEndElement();

			writer.WriteStartElement(TAG_MATRIX);
			// A null matrix is written as an empty string, which ReadXmlElement turns back into a
			// default Matrix.
			if (m_selectedInstrumentConfig.Matrix == null)
				writer.WriteAttributeString(TAG_VALUE, string.Empty);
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
        /// <summary>
        /// This method is not meant for direct use.  It is called internally to .Net in order to support 
        /// serialization.  To deserialize this class, call XmlSerializer.Deserialize( Stream ) and cast the
        /// object returned to the proper type.
        /// </summary>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            // The reader must sit on an element named with this type's full name; anything else
            // throws SerializationException before any state changes.
            AudiologyInstrumentConfig config = AudiologyInstrumentConfig.Empty;
            string myNameAsTheyExpectedToFindMe = this.GetType().FullName;

            if (reader.Name != myNameAsTheyExpectedToFindMe)
                throw new SerializationException("This object cannot be deserialized from the XML provided.");
            // Child elements are handed to ReadXmlElement until the matching end element, which is
            // consumed; unknown elements are ignored. Values accumulate in config, and the
            // selection is replayed once at the end.
            while (!reader.EOF)
            {
                reader.Read();
                if (reader.Name == myNameAsTheyExpectedToFindMe && reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.Read();
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                    ReadXmlElement(reader, ref config);
            }
            LoadInstrumentConfig(config);
        }

        private bool ReadXmlElement(XmlReader reader, ref AudiologyInstrumentConfig configToPopulate)
        {
            // Each branch reads the Value attribute, except the receiver branch, which reads the
            // attribute named like its element. The return value reports whether the element was
            // recognised.
            if (reader.Name == TAG_SERIALIZATIONVERSION)
            {
                reader.MoveToAttribute(TAG_VALUE);
                m_versionOfLastDeserialization = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            if (reader.Name == TAG_PRODUCTSELECTIONGROUPITEMID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                m_chosenProductItemID = XmlConvert.ToInt32(reader.Value);
                // Only files whose version element said 1 are remapped, so for example 5 becomes
                // 2.
                if (m_versionOfLastDeserialization == 1)
                {
                    // These are called "pq", "pa", "ps", "epq", "eps", "ppq", "pps" sometimes in
                    // ProductSelectionManager.
                    if (m_chosenProductItemID == 4 || m_chosenProductItemID == 5 || m_chosenProductItemID == 6)
                        m_chosenProductItemID = m_chosenProductItemID - 3; // Transform "eps", "epq", and "ppq" into their "2.4" equivalents.
                }
                return true;
            }
            // Fills the same include ID as the next tag, so whichever of the two elements comes
            // later wins.
            if (reader.Name == TAG_PRODUCTLINEID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.ProductLineIncludeID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            if (reader.Name == TAG_PRODUCTLINEINCLUDEID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.ProductLineIncludeID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            if (reader.Name == TAG_PRODUCTFAMILYID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.ProductFamilyID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            if (reader.Name == TAG_STYLEID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.StyleID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            if (reader.Name == TAG_RECEIVERTYPE)
            {
                reader.MoveToAttribute(TAG_RECEIVERTYPE);
                int receiverType = XmlConvert.ToInt32(reader.Value);
                configToPopulate.RICReceiverType = (Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum)receiverType;
                return true;
            }
            if (reader.Name == TAG_MATRIX)
            {
                reader.MoveToAttribute(TAG_VALUE);
                var matrixValue = reader.Value;
                if (string.IsNullOrEmpty(matrixValue))
                {
                    configToPopulate.Matrix = new Matrix();
                }
                else
                {
                    configToPopulate.Matrix = new Matrix(matrixValue);
                }
                return true;
            }
            if (reader.Name == TAG_DESIGNGROUPID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.DesignGroupID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            if (reader.Name == TAG_CIRCUITFEATUREPACKAGEID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                configToPopulate.CircuitFeaturePackageID = XmlConvert.ToInt32(reader.Value);
                return true;
            }
            return false;
        }

        private void LoadInstrumentConfig(AudiologyInstrumentConfig config)
        {
            // The instrument's catalog is found from its product line include; unless it equals
            // the parent's catalog or is compatible with it, the load is marked failed and nothing
            // else changes.
            var dataFactory = new AudiologyDataFactory();
            var iGeneralData = (IAudiologyGeneralData) dataFactory.Create("IAudiologyGeneralData");

            int instrumentCatalogID = iGeneralData.GetCatalogEditionFromProductLineInclude(config.ProductLineIncludeID);
            if (m_parent.m_catalogID != instrumentCatalogID && !CatalogCanBeReadByParent(instrumentCatalogID))
            {
                m_attemptedDeserializationSuccessful = false;
                return;
            }

            m_attemptedDeserializationInstrumentConfig = config;

            // Generally, we should have read the catalog that matches the instrument already.  This method will keep
            // track of all that, and not let you switch to a catalog later, etc.
            ProductSelectionManager.RegisterInstrumentBeingReadOrOpened(config, m_parent.m_catalogID, null);

            // Instrument-changed events are suppressed for the whole replay, and the loading flag
            // tells the other side not to jump to its recommended matrix; both are reset in
            // finally.
            m_suppressSelectedInstrumentChangedEvent = true;
            m_currentlyLoadingConfig = true;
            try
            {
                // The saved item ID is tried first if it exists, then its negated form, which
                // ChooseProductItem treats as an include-everything request. If neither yields the
                // saved style, the not-found exception is thrown and caught below as a failed
                // load.
                bool styleFound = false;
                if (CheckIfProductItemExists(m_chosenProductItemID))
                {
                    ChooseProductItem(m_chosenProductItemID);
                    styleFound = SetStyleIfFound(config);
                }
                if (!styleFound)
                {
                    ChooseProductItem(m_chosenProductItemID * -1);
                    styleFound = SetStyleIfFound(config);
                }

                if (!styleFound)
                    throw new ProductSelectionDeserializedProductNotFoundException(string.Format(
                      "You cannot find the product under the ProductItem with ID of {0} because it does not exist.", m_chosenProductItemID));

                // Each option still enabled after the style was set is checked exactly when the
                // saved package is in its set; disabled options keep the state the cascade gave
                // them. The writes follow the cascade's order: circuit options, volume controls,
                // memories, then receiver type.
                Hashtable table;
                if (m_circuitOptions["PDI"] != null && m_circuitOptions["PDI"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["PDI"];
                    m_circuitOptions["PDI"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }
                if (m_circuitOptions["IndCoil"] != null && m_circuitOptions["IndCoil"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["IndCoil"];
                    m_circuitOptions["IndCoil"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }
                if (m_circuitOptions["ATR"] != null && m_circuitOptions["ATR"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["ATR"];
                    m_circuitOptions["ATR"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }

                if (m_volumeControls["NoVC"] != null && m_volumeControls["NoVC"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["NoVC"];
                    m_volumeControls["NoVC"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }
                if (m_volumeControls["VC"] != null && m_volumeControls["VC"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["VC"];
                    m_volumeControls["VC"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }
                if (m_volumeControls["DigVC"] != null && m_volumeControls["DigVC"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["DigVC"];
                    m_volumeControls["DigVC"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }
                if (m_volumeControls["CapVC"] != null && m_volumeControls["CapVC"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["CapVC"];
                    m_volumeControls["CapVC"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }
                if (m_volumeControls["TouchVC"] != null && m_volumeControls["TouchVC"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["TouchVC"];
                    m_volumeControls["TouchVC"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }
                if (m_volumeControls["RockerVC"] != null && m_volumeControls["RockerVC"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["RockerVC"];
                    m_volumeControls["RockerVC"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }

                if (m_memories["1M"] != null && m_memories["1M"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["1M"];
                    m_memories["1M"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }
                if (m_memories["2M"] != null && m_memories["2M"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["2M"];
                    m_memories["2M"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }
                if (m_memories["4M"] != null && m_memories["4M"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["4M"];
                    m_memories["4M"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }
                if (m_memories["4T2"] != null && m_memories["4T2"].Enabled)
                {
                    table = (Hashtable)m_circuitFeaturePackagesPerSelectionInput["4T2"];
                    m_memories["4T2"].Checked = (table.Contains(config.CircuitFeaturePackageID));
                }

                // For RIC, the receiver list is rebuilt as Custom then Stock and the saved type is
                // checked; a saved None falls back to the type derived from the saved matrix.
                if (m_styleGroups["RIC"] != null && m_styleGroups["RIC"].Checked)
                {
                    m_ricRcvrType.Clear();
                    m_ricRcvrType.Add(m_ricRcvrTypeCustom);
                    m_ricRcvrType.Add(m_ricRcvrTypeStock);
                    if (config.RICReceiverType == RICReceiverTypeEnum.CustomReceiver)
                    {
                        m_ricRcvrTypeCustom.Checked = true;
                    }
                    else if (config.RICReceiverType == RICReceiverTypeEnum.StockReceiver)
                    {
                        m_ricRcvrTypeStock.Checked = true;
                    }
                    else if (config.RICReceiverType == RICReceiverTypeEnum.CustomHeartRateReceiver)
                    {
                        m_ricRcvrTypeCustomHR.Checked = true;
                    }
                    else
                    {
                        if (Corrections.GetReceiverTypeFromMatrix(config.Matrix) == RICReceiverTypeEnum.StockReceiver)
                        {
                            m_ricRcvrTypeStock.Checked = true;
                        }
                        else
                        {
                            m_ricRcvrTypeCustom.Checked = true;
                            m_ricRcvrTypeCustomHR.Checked = false;
                        }
                    }
                }

                // The saved matrix is found in the ranking list by its text and its public twin
                // selected, which rebuilds the configuration; if it is not found the current
                // selection stays.
                SelectionMatrix2 matrixFound = null;
                foreach (SelectionMatrix2 m in m_matricesToUseForRanking)
                {
                    if (m.MatrixFull == config.Matrix.ToString())
                    {
                        matrixFound = m;
                        break;
                    }
                }

                if (matrixFound != null)
                {
                    SelectSpecificPublicMatrix(matrixFound);
                }

                // The load counts as successful only if the rebuilt configuration matches the
                // saved package, design group, matrix text, family and style; the include ID and
                // receiver type are not compared.
                if ((m_selectedInstrumentConfig.CircuitFeaturePackageID == config.CircuitFeaturePackageID)
                    && (m_selectedInstrumentConfig.DesignGroupID == config.DesignGroupID)
                    && (m_selectedInstrumentConfig.Matrix.ToString() == config.Matrix.ToString())
                    && (m_selectedInstrumentConfig.ProductFamilyID == config.ProductFamilyID)
                    && (m_selectedInstrumentConfig.StyleID == config.StyleID))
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
                // Only the not-found exception becomes a failed load; any other exception
                // propagates after the finally block has reset both flags.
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
            return ProductSelectionManager.AreInstrumentAndCatalogCompatible(configCatalogID, m_parent.CatalogID, null);
        }

        private bool CheckIfProductItemExists(int productItemID)
        {
            // Same two-level search as ChooseProductItem, but for the exact ID given, with no
            // special treatment of negative IDs.
            foreach (ProductGroup productGroup in m_parent.ProductGroups)
            {
                foreach (IGroupItem product in productGroup.ProductItems)
                {
                    if (product.ID == productItemID) return true;
                    if (product.SubItems != null && product.SubItems.Count > 0)
                    {
                        foreach (IGroupItem product2 in product.SubItems)
                        {
                            if (product2.ID == productItemID) return true;
                        }
                    }
                }
            }
            return false;
        }

        private bool SetStyleIfFound(AudiologyInstrumentConfig config)
        {
            bool styleFound = false;
            // Groups are added only if missing. The loop walks a snapshot of the groups so changes
            // to the list during the checks cannot break enumeration, and the Contains test skips
            // any group no longer present.
            AddStyleGroups();
            foreach (SelectionInput styleGroup in m_styleGroups.ToList())
            {
                if (m_styleGroups.Contains(styleGroup))
                {
                    // Checking a group goes through SelectionInput_StyleGroup_CheckedChanged when
                    // its event fires, which rebuilds the style list before the styles are tested.
                    styleGroup.Checked = true;

                    // Special support for RIC "hack"
                    if (config.StyleID == (int)Style.RIC312)
                    {
                        // RIC 312 is shared by five keys, so the most specific listed key wins,
                        // tried in the order RIC R, micro RIC 312t, RIC 312t, microRIC 312, RIC
                        // 312. A saved RIC 312 instrument whose include and package pass the
                        // micro-t check selects micro RIC 312t when that style is listed.
                        if (Naming.SupportsRicRechargeable(config.ProductLineIncludeID, config.CircuitFeaturePackageID)
                            && m_styles.Any(x => x.Key == "RIC R"))
                        {
                            m_styleGroups["RIC"].Checked = true;
                            m_styles["RIC R"].Checked = true;
                            styleFound = true;
                        }
                        else if (Naming.SupportsMicroRic312t(config.ProductLineIncludeID, config.CircuitFeaturePackageID)
                            && m_styles.Any(x => x.Key == "micro RIC 312t"))
                        {
                            m_styleGroups["RIC"].Checked = true;
                            m_styles["micro RIC 312t"].Checked = true;
                            styleFound = true;
                        }
                        else if (Naming.SupportsRic312t(config.ProductLineIncludeID, config.CircuitFeaturePackageID)
                            && m_styles.Any(x => x.Key == "RIC 312t"))
                        {
                            m_styleGroups["RIC"].Checked = true;
                            m_styles["RIC 312t"].Checked = true;
                            styleFound = true;
                        }
                        else if ((Naming.SupportsMicroRic312(config.ProductLineIncludeID) || Naming.SupportsMicroRic312FromProductFamily(config.ProductFamily))
                            && m_styles.Any(x => x.Key == "microRIC 312"))
                        {
                            m_styleGroups["RIC"].Checked = true;
                            m_styles["microRIC 312"].Checked = true;
                            styleFound = true;
                        }
                        else if (m_styles.Any(x => x.Key == "RIC 312"))
                        {
                            m_styleGroups["RIC"].Checked = true;
                            m_styles["RIC 312"].Checked = true;
                            styleFound = true;
                        }
                    }
                    if (!styleFound)
                    {
                        // Otherwise the first listed style whose ID list contains the saved style
                        // ID is checked.
                        foreach (SelectionInput si in m_styles)
                        {
                            foreach (int i in LookupStyleIDsPerStyleKey(si.Key))
                            {
                                if (i == config.StyleID)
                                {
                                    si.Checked = true;
                                    styleFound = true;
                                    break;
                                }
                            }
                            if (styleFound) break;
                        }
                    }
                    // The search stops at the first group where a style was found, and that group
                    // stays checked.
                    if (styleFound)
                        break;
                }
            }
            return styleFound;
        }

        #endregion

        public int GetChosenProductItemID()
        {
            return m_chosenProductItemID;
        }

        public override bool OkayToChangeState()
        {
            // Only the outermost request raises StateChanging, and a cancel returns false without
            // touching the counter. Every true result must be paired with one DoneChangingState.
            // ChooseProductItem takes the counter from 0 to 1 with the event, its ClearSelection
            // takes it to 2 silently and back to 1, and the final DoneChangingState reaching 0
            // raises StateChanged.
            if (m_requestCountToChangeState == 0)
            {
                CancelEventArgs e = new CancelEventArgs();
                OnStateChanging(e);
                if (e.Cancel)
                    return false;
                m_requestCountToChangeState++;
                return true;
            }
            m_requestCountToChangeState++;
            return true;
        }

        public override void DoneChangingState()
        {
            // StateChanged fires only when the count returns to zero and RaiseStateChangedEvent is
            // true; that property defaults to true, and turning it off suppresses StateChanged
            // alone.
            m_requestCountToChangeState--;
            if (m_requestCountToChangeState == 0 && RaiseStateChangedEvent)
                OnStateChanged();
        }
        public override bool RaiseStateChangedEvent { get; set; } = true;
    }
}
