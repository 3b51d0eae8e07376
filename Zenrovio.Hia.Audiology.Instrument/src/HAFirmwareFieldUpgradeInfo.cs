using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using System.Xml;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Contains all the pertinent information about a firmware field upgrade.
    /// </summary>
    public class HAFirmwareFieldUpgradeInfo
    {
        private List<String> _FeatureUpgradeList;
        private List<String> _AdditionalDescriptionList;
        private Version _SourceVersionInfo;
        private Version _TargetVersionInfo;
        /// <summary>
        /// Created empty in the constructor; the setter replaces it without copying.
        /// </summary>
        private Dictionary<string, Tuple<double, double>> _upgradeTimes;
        private bool _FFUAvailable;
        private bool _FFURequired;
        private bool _ProductUpgadeAvailable;
        private Dictionary<uint, string> _ProductUpgradeList;
        private List<String> _UpgradeWarningList;
        private uint _ProductUpgradeCodeIDInProgress;
        private bool _TargetAudienceSupportsProductUpgrade;
        /// <summary>
        /// Also left at the default false by the constructor.
        /// </summary>
        private bool _UpgradeBothFirmwareAndProduct;
        /// <summary>
        /// Not set in the constructor, so it starts false; PUInfoDef's matching field starts true
        /// instead.
        /// </summary>
        private bool _ChargeableUpgrade;
        private bool _TierUpdateRequiresActivationCode;
        private bool _TierUpdateAvailable;
        private Dictionary<uint, string> _TierUpdateList;
        private uint _TierUpdateCodeIDInProgress;
        private uint _TierUpdateSelected;
        private bool _CrossBiCrosTierUpdateAvailable;
        private Dictionary<int, uint> _CrosBiCrosTierUpdateDicationary;
        private bool _CriticalUpdate;
        private bool _ForceUpdate;
        private String _CriticalUpdateMessage;
        private bool _mustConnectUnsecured;
        /// <summary>
        /// Creates a new instance of the HAFirmwareFieldUpgradeInfo class.
        /// </summary>
        public HAFirmwareFieldUpgradeInfo()
        {
            // Every collection starts empty rather than null, so readers can enumerate them
            // without a null check unless a setter later assigns null.
            _FeatureUpgradeList = new List<string>();
            _AdditionalDescriptionList = new List<string>();
            _FFUAvailable = false;
            _FFURequired = false;
            _ProductUpgadeAvailable = false;
            _ProductUpgradeList = new Dictionary<uint, string>();
            _UpgradeWarningList = new List<string>();
            // Zero is the starting value for both code IDs and the selected tier; the client is
            // expected to set the real value.
            _ProductUpgradeCodeIDInProgress = 0;
            _TargetAudienceSupportsProductUpgrade = false;
            _TierUpdateRequiresActivationCode = false;
            _TierUpdateAvailable = false;
            _TierUpdateList = new Dictionary<uint, string>();
            _TierUpdateCodeIDInProgress = 0;
            _TierUpdateSelected = 0;
            _CrossBiCrosTierUpdateAvailable = false;
            _CrosBiCrosTierUpdateDicationary = new Dictionary<int, uint>();
            _upgradeTimes = new Dictionary<string, Tuple<double, double>>();
            _CriticalUpdate = false;
            _ForceUpdate = false;
            // Starts as an empty string, not null.
            _CriticalUpdateMessage = String.Empty;
            _mustConnectUnsecured = false; 
        }

        /// <summary>
        /// Contains a list of short descriptions of the key features of the currently available product upgrade.
        /// </summary>
        public List<String> Descriptions 
        { 
            get { return _FeatureUpgradeList; }
            // The list is stored as given, not copied, and null is accepted.
            set { _FeatureUpgradeList = value; }
        }

        /// <summary>
        /// Contains a list of additional description strings that should be used to provide more specific upgrade details.
        /// </summary>
        public List<String> AdditionalDescriptions
        {
            get { return _AdditionalDescriptionList; }
            set { _AdditionalDescriptionList = value; }
        }

        /// <summary>
        /// Contains a list of warning strings that should be presented to the user in relation to a particular upgrade.
        /// <remarks>
        /// This string list can be used to transmit pertinent warnings associated with a given upgrade to the client application.
        /// Possible uses include warnings on steps required to make an upgrade fully effective or issues in regards to previously set default programming parameters being overwritten.
        /// </remarks>
        /// </summary>
        public List<String> UpgradeWarningList
        {
            get { return _UpgradeWarningList; }
            set { _UpgradeWarningList = value; }
        }

        /// <summary>
        /// Contains a list of associated upgrade times for the various components of the instrument that require upgrading.
        /// <remarks>
        /// If the field upgrade requires multiple connections to the instrument the upgrade times are kept in this dictionary.
        /// </remarks>
        /// </summary>
        public Dictionary<string, Tuple<double, double>> UpgradeTimes
        {
            // The dictionary itself is returned and stored, not copied, so callers share and can
            // modify it.
            get { return _upgradeTimes; }
            set { _upgradeTimes = value; }
        }

        /// <summary>
        /// Contains the version information of the firmware residing on the instrument prior to the Field Up-grade.
        /// </summary>
        public Version SourceVersionInfo
        {
            get { return _SourceVersionInfo; }
            // Stores a clone so later changes to the caller's Version object cannot alter this
            // value. Setting null throws NullReferenceException from Clone, and the getter returns
            // null until a value has been set.
            set { _SourceVersionInfo = (Version) value.Clone(); }
        }

        /// <summary>
        /// Contains the version information of the new firmware on the instrument that will result from the 
        /// Field Up-grade if it succeeds.
        /// </summary>
        public Version TargetVersionInfo 
        { 
            get { return _TargetVersionInfo; }
            // Same cloning rule as SourceVersionInfo: a copy is stored, and null cannot be
            // assigned.
            set { _TargetVersionInfo = (Version) value.Clone(); }
        }

        /// <summary>
        /// Contains the Hearing instrument configuration of the new firmware on the instrument that will result from the 
        /// Field Up-grade if it succeeds.
        /// </summary>
        public FirmwareConfig TargetFirmwareConfig { get; set; }

        /// <summary>
        /// Contains the Wireless App ID of the new firmware on the instrument that will result from the 
        /// Field Up-grade if it succeeds.
        /// </summary>
        public Int32? TargetFirmwareWirelessAppId { get; set; }

        /// <summary>
        /// Contains True if the instrument is able to be upgraded and False if the instrument cannot be upgraded.
        /// </summary>
        public bool UpdateAvailable 
        {
          get { return _FFUAvailable; }
          set { _FFUAvailable = value; }
        }

        /// <summary>
        /// Contains True if the instrument needs to be upgraded and False if the instrument does not.
        /// </summary>
        public bool UpdateRequired 
        {
          get { return _FFURequired; }
          set { _FFURequired = value; }
        }

        /// <summary>
        /// Contains True if a critical Feature Update is required and False otherwise.
        /// </summary>
        public bool CriticalUpdate
        {
            get { return _CriticalUpdate; }
            set { _CriticalUpdate = value; }
        }

        /// <summary>
        /// Contains True if the only option is Update and False if the user may optionally Cancel.
        /// </summary>
        public bool ForceUpdate
        {
            get { return _ForceUpdate; }
            set { _ForceUpdate = value; }
        }

        /// <summary>
        /// Contains a message that must be presented to the user if CriticalUpdate = True
        /// </summary>
        public string CriticalUpdateMessage
        {
            get { return _CriticalUpdateMessage; }
            set { _CriticalUpdateMessage = value; }
        }

        /// <summary>
        /// Contains True if a new Product Upgrade is available and False otherwise.
        /// </summary>
        public bool ProductUpgradeAvailable 
        {
            get { return _ProductUpgadeAvailable; }
            set { _ProductUpgadeAvailable = value; }
        }

        /// <summary>
        /// If ProductUpgradeAvailable is True this indictes whether the upgrade is chargeable
        /// </summary>
        public bool IsChargeableUpgrade
        {
            get { return _ChargeableUpgrade; }
            set { _ChargeableUpgrade = value; }
        }

        /// <summary>
        /// Contains the a collection of Product Upgrades that are able to applied to the instrument.
        /// <remarks>
        /// This is a dictionary of the following format: ProductUpgradeID, ProductUpgradeDescriptionString
        /// </remarks>
        /// </summary>
        public Dictionary<uint, String> ProductUpgradeList
        {
            get { return _ProductUpgradeList; }
            set { _ProductUpgradeList = value; }
        }

        /// <summary>
        /// If the Product Upgrade requires an Upgrade Code entry, this property is used to identify the Upgrade Code that
        /// needs to be entered. The Upgrade Code needs to be provided externally an input to the product upgrade process. The
        /// Field upgrade engine initializes this value to zero. It is the responsibility of the client to enter the correct value.
        /// </summary>
        public uint ProductUpgradeCodeIDInProgress
        {
            get { return _ProductUpgradeCodeIDInProgress; }
            set { _ProductUpgradeCodeIDInProgress = value; }
        }

        /// <summary>
        /// Contains True if the target audience supports product upgrades and False otherwise
        /// </summary>
        public bool TargetAudienceSupportsProductUpgrade
        {
            get { return _TargetAudienceSupportsProductUpgrade; }
            set { _TargetAudienceSupportsProductUpgrade = value; }
        }

        /// <summary>
        /// Contains True if a new Tier Update is available and False otherwise.
        /// </summary>
        public bool TierUpdateAvailable
        {
            get { return _TierUpdateAvailable; }
            set { _TierUpdateAvailable = value; }
        }

        /// <summary>
        /// Contains the a collection of Tier Updates that are able to be applied to the instrument.
        /// <remarks>
        /// This is a dictionary of the following format: TierUpdateID, TierUpdateDescriptionString
        /// </remarks>
        /// </summary>
        public Dictionary<uint, String> TierUpdateList
        {
            get { return _TierUpdateList; }
            set { _TierUpdateList = value; }
        }


        /// <summary>
        /// If the Tier Update requires an Activation Code entry, this property is used to identify the ID of the Activation Code that needs to be entered
        /// needs to be provided externally an input to the tier update process. The field upgrade engine sets this value to zero. It is the responsibility of the client to enter the correct value.
        /// </summary>
        public uint TierUpdateCodeIDInProgress
        {
            get { return _TierUpdateCodeIDInProgress; }
            set { _TierUpdateCodeIDInProgress = value; }
        }

        /// <summary>
        /// If the Tier Update requires a Tier Update sellection, this property is used to identify the ID of the update that is selected
        /// for the Tier Upgrade process.  The field Upgrade Engine sets this value to zero.  It is the responsibility of the client to 
        /// enter the correct value.
        /// </summary>
        public uint TierUpdateSelected
        {
            get { return _TierUpdateSelected; }
            set { _TierUpdateSelected = value; }
        }

        /// <summary>
        /// If TierUpdateAvailable is set to true, this property identifies if the TierUpdate requires an ActivationCode to be inputed by the user
        /// </summary>
        public bool TierUpdateRequiresActivationCode
        {
            get { return _TierUpdateRequiresActivationCode; }
            set { _TierUpdateRequiresActivationCode = value; }
        }

        /// <summary>
        /// Contains True if a new Cross/Bi-Cross Tier Update is available and False otherwise.
        /// </summary>
        public bool CrosBiCrosTierUpdateAvailable
        {
            get { return _CrossBiCrosTierUpdateAvailable; }
            set { _CrossBiCrosTierUpdateAvailable = value; }
        }

        /// <summary>
        /// Contains the a dictionary of the Tier ID and the Cros/Bi-Cros activation code that is able to be applied to the instrument in order to activate the tier update.
        /// <remarks>
        /// This is a dictionary of the following format: TierUpdateID, ActivationCode
        /// </remarks>
        /// </summary>
        public Dictionary<int, uint> CrosBiCrosTierUpdateDictionary
        {
            get { return _CrosBiCrosTierUpdateDicationary; }
            set { _CrosBiCrosTierUpdateDicationary = value; }
        }

        /// <summary>
        /// Determines if the firmware and the product will be upgraded in the same transaction
        /// </summary>
        public bool UpgradeBothFirmwareAndProduct
        {
            get { return _UpgradeBothFirmwareAndProduct; }
            set { _UpgradeBothFirmwareAndProduct = value; }
        }

        /// <summary>
        /// Contains True if the instrument must be connected without a secured connection.
        /// </summary>
        public bool MustConnectUnsecured
        {
            get
            {
                return _mustConnectUnsecured;
            }
            set
            {
                _mustConnectUnsecured = value;
            }
        }
    }

    /// <summary>
    /// Contains all the pertinent information for a patient (product) upgrade.
    /// </summary>
    public class PUInfoDef
    {
        public PUInfoDef()
        {

        }

        private UInt32 m_ProductUpgradeID;
        private String m_ProductUpgradeFunction = String.Empty;
        private String m_ProductUpgradeAttribute1 = String.Empty;
        private String m_ProductUpgradeAttribute2 = String.Empty;
        private Dictionary<UInt32, String> m_AvailableProductUpgrades = new Dictionary<uint, string>();
        private Int32 m_ProductLineInclude = 0;
        private Int32 m_EngineeringInstrument = 0;
        private Int32 m_DesignGroup = 0;
        /// <summary>
        /// A new Matrix is created for every instance so instances never share one matrix.
        /// </summary>
        private Matrix m_UpgradedMatrix = new Matrix();
        private Boolean m_MatrixChange = false;
        private Boolean m_TargetAudienceSupportsProductUpgrade = false;
        /// <summary>
        /// Defaults to true, unlike the other flags here, so an upgrade counts as chargeable unless
        /// it is cleared.
        /// </summary>
        private bool m_IsChargeableUpgrade = true;
        private Int32 m_NewCircuitFeaturePackageId = 0;
        /// <summary>
        /// Has only a getter, so the list instance is fixed and callers add to or clear it in
        /// place.
        /// </summary>
        private List<Tuple<String, Int32?, Int32?, String, Boolean>> m_AdjustmentsToSave =
            new List<Tuple<String, Int32?, Int32?, String, Boolean>>();
        private bool m_UpgradeBothFirmwareAndProduct = false;

        /// <summary>
        /// Contains the ProductUpgrdeID that is currently being applied to the hearing instrument.
        /// </summary>
        public UInt32 ProductUpgradeID { get { return m_ProductUpgradeID; } set { m_ProductUpgradeID = value; } }

        /// <summary>
        /// Contains the Product Upgrade Adjustment String function (e.g. PWR, EXP, STD)
        /// </summary>
        public String ProductUpgradeFunction { get { return m_ProductUpgradeFunction; } set { m_ProductUpgradeFunction = value; } }

        /// <summary>
        /// Contains the Product Upgrade Adjustment attribute 1 parameter. 
        /// </summary>
        public String ProductUpgradeAttribute1 { get { return m_ProductUpgradeAttribute1; } set { m_ProductUpgradeAttribute1 = value; } }

        /// <summary>
        /// Contains the Product Upgrade Adjustment attribute 2 parameter.  
        /// </summary>
        public String ProductUpgradeAttribute2 { get { return m_ProductUpgradeAttribute2; } set { m_ProductUpgradeAttribute2 = value; } }

        /// <summary>
        /// Contains the Product Upgrade options available.
        /// </summary>
        public Dictionary<UInt32, String> AvailableProductUpgrades { get { return m_AvailableProductUpgrades; } set { m_AvailableProductUpgrades = value; } }

        /// <summary>
        /// Contains the current ProductLine for the currently connected instrument
        /// </summary>
        public Int32 ProductLineInclude { get { return m_ProductLineInclude; } set { m_ProductLineInclude = value; } }

        /// <summary>
        /// Contians the current EngineereingInstrument for the currently connected instrument
        /// </summary>
        public Int32 EngineeringInstrument { get { return m_EngineeringInstrument; } set { m_EngineeringInstrument = value; } }

        /// <summary>
        /// Contains the current DesignGroup for the currently connected instrument
        /// </summary>
        public Int32 DesignGroup { get { return m_DesignGroup; } set { m_DesignGroup = value; } }

        /// <summary>
        /// Contains the Matrix.Rules that need to be applied to the matrix as a result of this upgrade.
        /// </summary>
        public Matrix UpgradedMatrix { get { return m_UpgradedMatrix; } set { m_UpgradedMatrix = value; } }

        /// <summary>
        /// Returns True if the adjusmentString for this product upgrade requires a change of the Matrix's overall behavior.  For example,
        /// changing a 20K device from a 2-Chan config to a 3-chan config requires a matrix change.  Where as changing a PW2 to a PW3 does not require a matrix change.
        /// </summary>
        public Boolean MatrixChange { get { return m_MatrixChange; } set { m_MatrixChange = value; } }

        /// <summary>
        /// Returns True if the PUBrick States that this device supports product upgrades
        /// </summary>
        public Boolean TargetAudienceSupportsProductUpgrade { get { return m_TargetAudienceSupportsProductUpgrade; } set { m_TargetAudienceSupportsProductUpgrade = value; } }

        /// <summary>
        /// Returns True if the product upgrade being used in the operation will result in a chargeable upgrade
        /// </summary>
        public Boolean IsChargeableUpgrade { get { return m_IsChargeableUpgrade; } set { m_IsChargeableUpgrade = value; } }

        /// <summary>
        /// Contians the New CircuitFeaturePackage for the instrument
        /// </summary>
        public Int32 NewCircuitFeaturePackageId { get { return m_NewCircuitFeaturePackageId; } set { m_NewCircuitFeaturePackageId = value; } }

        /// <summary>
        /// Returns a list of Tuples in the event we have a Program to Program Upgrade and different
        /// Programs were using different circuits.
        /// Item1: Program to Save
        /// Item2: Existing Gain
        /// Item3: Existing MPO
        /// Item4: Ctrlline
        /// Item5: Abort program if we have an invalid Gain/MPO
        /// </summary>
        public List<Tuple<String, Int32?, Int32?, String, Boolean>> AdjustmentsToSave { get { return m_AdjustmentsToSave; } }

        /// <summary>
        /// contains information as to if the firmware and product will be upgraded in a single transaction
        /// </summary>
        public Boolean UpgradeBothFirmwareAndProduct { get { return m_UpgradeBothFirmwareAndProduct;} set { m_UpgradeBothFirmwareAndProduct = value;} }

    }

    /// <summary>
    /// Contains all the pertinent information for a Hearing Aid Tier Upgrade
    /// </summary>
    [Serializable]
    public class TUInfoDef
    {
        public TUInfoDef()
        {
            // Only this flag is set here; the other fields take their initializer values, so a new
            // instance starts with empty dictionaries and zero IDs.
            m_TierUpdateRequiresActivationCode = false;
        }

        private UInt32 m_TierUpgradeID;
        private Dictionary<UInt32, String> m_AvailableTierUpgrades = new Dictionary<uint, string>();
        /// <summary>
        /// Keyed by a channel select value with an activation code as the value, per the property
        /// summary.
        /// </summary>
        private Dictionary<int, uint> m_AvailableCrosBiCrosTierUpgrades = new Dictionary<int, uint>();
        private Int32 m_ProductLineInclude = 0;
        private Int32 m_EngineeringInstrument = 0;
        private Int32 m_DesignGroup = 0;
        private Boolean m_TargetAudienceSupportsTierUpgrade = false;
        private Int32 m_NewProductFamily = 0;
        private Int32 m_NewCFP = 0;
        /// <summary>
        /// Assigned false in the constructor, which is the same as the default.
        /// </summary>
        private Boolean m_TierUpdateRequiresActivationCode;

        /// <summary>
        /// Contains the TierUpgrdeID that is currently being applied to the hearing instrument.
        /// </summary>
        public UInt32 TierUpgradeID { get { return m_TierUpgradeID; } set { m_TierUpgradeID = value; } }

        /// <summary>
        /// Contains the available Tier Upgrade Options options available.
        /// </summary>
        public Dictionary<UInt32, String> AvailableTierUpgrades { get { return m_AvailableTierUpgrades; } set { m_AvailableTierUpgrades = value; } }

        /// <summary>
        /// Contains the available Tier Updates for the Cros and Bi-Cros.  The int is the channel select value that should be 
        /// associated with the CrosBiCros device.  uint32 is an activation code that we expect to update the instrument to the 
        /// Current CrosBiCros tier that has been defined.
        /// </summary>
        public Dictionary<int, uint> AvailableCrosBiCrosTierUpgrades { get { return m_AvailableCrosBiCrosTierUpgrades; }set { m_AvailableCrosBiCrosTierUpgrades = value; } }

        /// <summary>
        /// Contains the current ProductLine for the currently connected instrument
        /// </summary>
        public Int32 ProductLineInclude { get { return m_ProductLineInclude; } set { m_ProductLineInclude = value; } }

        /// <summary>
        /// Contians the current EngineereingInstrument for the currently connected instrument
        /// </summary>
        public Int32 EngineeringInstrument { get { return m_EngineeringInstrument; } set { m_EngineeringInstrument = value; } }

        /// <summary>
        /// Contains the current DesignGroup for the currently connected instrument
        /// </summary>
        public Int32 DesignGroup { get { return m_DesignGroup; } set { m_DesignGroup = value; } }

        /// <summary>
        /// Contains the New Product Family for the instrument to be Tier Upgraded to
        /// </summary>
        public Int32 NewProductFamily { get { return m_NewProductFamily; } set { m_NewProductFamily = value; } }

        /// <summary>
        /// Contians the New CircuitFeaturePackage for the instrument to be Tier Upgraded to
        /// </summary>
        public Int32 NewCFP { get { return m_NewCFP; } set { m_NewCFP = value; } }
        
        /// <summary>
        /// Returns True if the PUBrick States that this device that the instrument supports the current tier upgrades 
        /// </summary>
        public Boolean TargetAudienceSupportsTierUpgrade { get { return m_TargetAudienceSupportsTierUpgrade; } set { m_TargetAudienceSupportsTierUpgrade = value; } }

        /// <summary>
        /// Contains if the tier update requires an activation code
        /// </summary>
        public Boolean TierUpdateRequiresActivationCode { get { return m_TierUpdateRequiresActivationCode; } set { m_TierUpdateRequiresActivationCode = value; } }

        /// <summary>
        /// Produces an independent copy through an out parameter. Only the dictionaries are copied
        /// deeply; the other fields are value types.
        /// </summary>
        public void CloneInto(out TUInfoDef dest)
        {
            // MemberwiseClone copies value fields and shares references; the two dictionaries are
            // then replaced with new copies so edits to the clone's tables do not reach the
            // source. Their string and uint contents need no deeper copy.
            dest = (TUInfoDef)MemberwiseClone();
            // A null dictionary stays null in the copy instead of throwing from the Dictionary
            // copy constructor.
            dest.m_AvailableTierUpgrades = m_AvailableTierUpgrades == null ? null : new Dictionary<uint, string>(m_AvailableTierUpgrades);
            dest.m_AvailableCrosBiCrosTierUpgrades = m_AvailableCrosBiCrosTierUpgrades == null ? null : new Dictionary<int, uint>(m_AvailableCrosBiCrosTierUpgrades);
        }
    }/* End TUInfoDef */
    /// <summary>
    /// Maps each firmware input level to a number; always holds one entry per defined level after
    /// construction, and round-trips through WriteToXml and ReadFromXml.
    /// </summary>
    public class FirmwareInputLevelDoubleCollection : Dictionary<FirmwareInputLevel, double>
    {
        /// <summary>
        /// Name of the wrapping element; WriteToXml and ReadFromXml must use the same tag.
        /// </summary>
        const string FirmwareInputLevelDoubleCollectionTag = "FirmwareInputLevelDoubleCollection";

        /// <summary>
        /// Every enum value gets an entry up front, so the indexer never throws
        /// KeyNotFoundException for a defined level. If the enum has two members sharing one
        /// integer value, Enum.GetValues returns it twice and Add throws ArgumentException.
        /// </summary>
        public FirmwareInputLevelDoubleCollection() : base()
        {
            // Fill the dictionary with zero numbers for major speed benefit during all other operations
            foreach (var item in Enum.GetValues(typeof(FirmwareInputLevel)))
            {
                this.Add((FirmwareInputLevel)item, 0d);
            }            
        }

        public void WriteToXml(XmlWriter w)
        {
            // The output layout is a collection element holding item elements, each with a key
            // element followed by a value element.
            w.WriteStartElement(FirmwareInputLevelDoubleCollectionTag);

            foreach (FirmwareInputLevel k in Keys)
            {
                double v = this[k];

                w.WriteStartElement("item");
                // Keys are written as their integer values, not enum names, so renaming enum
                // members keeps old XML readable but renumbering them does not.
                w.WriteElementString("key", XmlConvert.ToString((int)k));
                // XmlConvert writes invariant-culture round-trippable text, for example 1.5
                // becomes "1.5" regardless of the machine's decimal separator, and ReadFromXml
                // parses it back the same way.
                w.WriteElementString("value", XmlConvert.ToString(v));
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
        public static FirmwareInputLevelDoubleCollection ReadFromXml(XmlReader r)
        {
            // Starts from the zero-filled collection, so levels absent from the XML keep the value
            // 0.
            FirmwareInputLevelDoubleCollection returnValue = new FirmwareInputLevelDoubleCollection();

            // Throws XmlException if the reader is not positioned on the collection's start
            // element.
            r.ReadStartElement(FirmwareInputLevelDoubleCollectionTag);

            // Loops until the closing tag of the collection, so an empty collection element reads
            // back as all zeros from the constructor. Any node other than an item or the end
            // element, such as a comment or whitespace, fails in ReadStartElement("item").
            while (r.NodeType != XmlNodeType.EndElement)
            {
                r.ReadStartElement("item");
                // The key element name is not checked; ReadElementString takes whatever element
                // comes first, so the writer's order of key then value must be kept.
                FirmwareInputLevel k = (FirmwareInputLevel)XmlConvert.ToInt32(r.ReadElementString());
                double v = XmlConvert.ToDouble(r.ReadElementString());
                r.ReadEndElement();
                // Skips whitespace after each item so the loop condition sees the next item or the
                // closing tag rather than a text node.
                r.MoveToContent();

                // Uses the indexer rather than Add, because the constructor already filled every
                // key; a duplicate item in the XML simply overwrites and the last value wins. An
                // integer with no matching enum member is still stored as a new key.
                returnValue[k] = v;
            }
            // Consumes the closing tag so the reader is left on the next node after the
            // collection.
            r.ReadEndElement();

            return returnValue;
        }
    }
}
