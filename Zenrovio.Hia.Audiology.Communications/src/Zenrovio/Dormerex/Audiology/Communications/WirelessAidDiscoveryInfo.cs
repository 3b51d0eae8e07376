/*
 * Holds what is learned about one wireless aid during discovery: link levels, battery state,
 * addresses, product identity and firmware numbers, filled in through the constructors and
 * property setters. A few values (battery voltage, signal and noise levels, the self-announced and
 * unsecured-connection flags) can only be set by the constructor used. Derived views are built
 * from the stored fields: the cached AudiologyInstrumentConfig, a new FirmwareConfig on each read,
 * version strings, and style and family names. IsCompatibleWith, CanBeFitTogether and
 * IsBleNonvolatileMemoryCorrupted all work from those views. Equality rests on NodeAddress,
 * SerialNumber and Protocol, and hashing on NodeAddress alone.
 */
using System;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Contains data about a wireless aid discovered by a WirelessCoordinator's
    /// discovery.
    /// </summary>
    public class WirelessAidDiscoveryInfo
    {
        #region class constructors
        /// <summary>
        /// Battery voltage, percent, signal and noise stay 0 here. Every constructor sets
        /// SerialNumber to an empty string and Side to Left, while NodeAddress and the other
        /// strings stay null until set.
        /// </summary>
        public WirelessAidDiscoveryInfo()
        {
            _SerialNumber = "";
            _selfAnnounced = false;
            _Side = Side.Left;
        }
        /// <summary>
        /// BatteryPercent, NoiseLevel, MustConnectUnsecure and IsPublicAddress keep their defaults
        /// of 0 or false with this overload.
        /// </summary>
        public WirelessAidDiscoveryInfo(double BatteryVoltage, byte SignalLevel, bool SelfAnnounced)
        {
            _batteryVoltage = BatteryVoltage;
            _signalLevel = SignalLevel;
            _selfAnnounced = SelfAnnounced;
            _SerialNumber = "";
            _Side = Side.Left;
        }
        /// <summary>
        /// NoiseLevel, MustConnectUnsecure and IsPublicAddress keep their defaults of 0 or false
        /// with this overload.
        /// </summary>
        public WirelessAidDiscoveryInfo(double BatteryVoltage, byte BatteryPrecent, byte SignalLevel, bool SelfAnnounced)
        {
            _batteryVoltage = BatteryVoltage;
            _batteryPercent = (byte)BatteryPrecent;
            _signalLevel = SignalLevel;
            _selfAnnounced = SelfAnnounced;
            _SerialNumber = "";
            _Side = Side.Left;
        }
        /// <summary>
        /// Only this overload and the one chaining to it set NoiseLevel and the
        /// unsecured-connection flag; IsPublicAddress can also be changed later through its setter.
        /// </summary>
        public WirelessAidDiscoveryInfo(double BatteryVoltage, byte BatteryPrecent, byte SignalLevel, byte NoiseLevel, bool SelfAnnounced, bool MustConnectUnsecured, bool isPublicAddress)
        {
            _batteryVoltage = BatteryVoltage;
            _batteryPercent = (byte)BatteryPrecent;
            _signalLevel = SignalLevel;
            _noiseLevel = NoiseLevel;
            _selfAnnounced = SelfAnnounced;
            _SerialNumber = "";
            _Side = Side.Left;
            _mustConnectUnsecured = MustConnectUnsecured;
            IsPublicAddress = isPublicAddress;

        }
        public WirelessAidDiscoveryInfo(double BatteryVoltage, byte BatteryPrecent, bool IsBatteryLevelCritical, byte SignalLevel, byte NoiseLevel, bool SelfAnnounced, bool MustConnectUnsecured, bool isPublicAddress, int? applicationId = null)
            :this(BatteryVoltage,  BatteryPrecent,  SignalLevel,  NoiseLevel,  SelfAnnounced,  MustConnectUnsecured,  isPublicAddress)
        {
            // Runs after the seven-argument constructor has set the shared fields; a null
            // applicationId becomes AppId 0.
            _isBatteryLevelCritical = IsBatteryLevelCritical;
            AppId = applicationId ?? 0;
        }
        #endregion
        #region class variables
        private string _SerialNumber;
        private Side _Side;
        private int _Style;
        private int _ProductLine;
        private int _PeakOutput;
        private int _MatrixGain;
        private string _MatrixSlope;
        private int _ProductFamilyID;
        private int _DesignGroupID;
        private int _CircuitFeaturePackageID;
        /// <summary>
        /// These five start at -1 rather than 0, so an aid whose firmware and platform numbers were
        /// never filled in passes -1 into FirmwareConfig.
        /// </summary>
        private int _firmwareID = -1;
        private int _fittingBreakingVersion = -1;
        private int _fittingCompatibleVersion = -1;
        private int _platformID = -1;
        private int _platformVersion = -1;
        private int _FirmwareVersionMajor;
        private int _FirmwareVersionMinor;
        private int _FirmwareVersionBuild;
        private int _FirmwareVersionRevision;
        private WirelessProtocol _WirelessProtocol;
        private string _NodeAddress;
        private string _ConnectionAddress;
        private bool _mustConnectUnsecured;
        private bool _Selected;

        private string _customerName;
        private string _pairedInstrumentAddress;
        private int _NFMIInstrumentAddress;
        private int _pairedNFMIInstrumentAddress;
        private double _batteryVoltage;
        private byte _batteryPercent;
        private bool _isBatteryLevelCritical;
        private byte _signalLevel;
        private byte _noiseLevel;
        private int _FittingFormula;
        private bool _showAutoPath;
        private bool _selfAnnounced;
        private bool _FFUInProgress;
        private bool _allowedToBeReadByAnyZenrovioInspire;
        private int _appId;
        private CrosBiCrosDeviceType _crosBiCrosDeviceType;
        private bool _isResetSettingsInProgress;
        private bool _isDemoUnit;
        private FrequencyBand _requiredFrequencyBand;
        private string _hybridCircuitCode;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the AudiologyInstrumentConfig.
        /// </summary>
        /// <value>Audiology Identity.</value>
        public AudiologyInstrumentConfig AudiologyInstrumentConfig
        {
            get
            {
                // The config is filled from the identity fields only while it still equals
                // AudiologyInstrumentConfig.Empty. Once it differs, later changes to Style,
                // ProductLine, the matrix values, the IDs or IsHeartRateReceiver are not copied
                // in, so set those before the first read.
                if (_AudiologyInstrumentConfig == AudiologyInstrumentConfig.Empty)
                {
                    _AudiologyInstrumentConfig.CircuitFeaturePackageID = _CircuitFeaturePackageID;
                    _AudiologyInstrumentConfig.DesignGroupID = _DesignGroupID;
                    _AudiologyInstrumentConfig.Matrix = new Matrix(_PeakOutput, _MatrixGain, _MatrixSlope);
                    _AudiologyInstrumentConfig.ProductFamilyID = _ProductFamilyID;
                    _AudiologyInstrumentConfig.ProductLineIncludeID = _ProductLine;
                    _AudiologyInstrumentConfig.StyleID = _Style;
                    _AudiologyInstrumentConfig.IsCustomHeartRateReceiver = this.IsHeartRateReceiver;
                }
                return _AudiologyInstrumentConfig;
            }
        }

        public bool ShowAutoPath
        {
            get { return _showAutoPath; }
            set { _showAutoPath = value; }
        }

        public FittingFormula FittingFormula
        {
            // The formula is kept as its integer value and cast back on every read, so a new
            // object reads back as the enum member whose value is 0.
            get { return (FittingFormula)_FittingFormula; }
            set { _FittingFormula = (int)value; }
        }

        public string SerialNumber
        {	// serial number is always 15 digits ASCII coded 
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }

        public Side Side
        {   // LEFT or RIGHT
            get { return _Side; }
            set { _Side = value; }
        }

        public int Style
        {
            get { return _Style; }
            set { _Style = value; }
        }

        public string StyleName
        {
            get
            {
                // Recomputed on every read from Style, ProductLine and CircuitFeaturePackageID.
                return Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(this.Style, this.ProductLine, this.CircuitFeaturePackageID);
            }
        }

        public WirelessProtocol Protocol
        {
            get { return _WirelessProtocol; }
            set { _WirelessProtocol = value; }
        }
        public string ConnectionAddress
        {	
            get { return _ConnectionAddress; }
            set { _ConnectionAddress = value; }
        }
        public string NodeAddress
        {	// unique number/string that identifies an aid for wireless communication purposes - equivalent to serial number for wired instruments
            get { return _NodeAddress; }
            set { _NodeAddress = value; }
        }
        public int ProductLine
        {	
            get { return _ProductLine; }
            set { _ProductLine = value; }
        }
        public int PeakOutput
        {	// value in dacs
            get { return _PeakOutput; }
            set { _PeakOutput = value; }
        }
        public int MatrixGain
        {	// value in dacs
            get { return _MatrixGain; }
            set { _MatrixGain = value; }
        }
        public string MatrixSlope
        {	
            get { return _MatrixSlope; }
            set { _MatrixSlope = value; }
        }
        public int ProductFamilyID
        {	// needed to obtain style name
            get { return _ProductFamilyID; }
            set { _ProductFamilyID = value; }
        }
        public string ProductFamily
        {
            // Recomputed on every read from ProductFamilyID.
            get { return Naming.GetProductFamilyName(ProductFamilyID); }
        }
        public int DesignGroupID
        {	
            get { return _DesignGroupID; }
            set { _DesignGroupID = value; }
        }
        public int CircuitFeaturePackageID
        {	
            get { return _CircuitFeaturePackageID; }
            set { _CircuitFeaturePackageID = value; }
        }

        public int FirmwareVersionMajor 
        {
            get { return _FirmwareVersionMajor; }
            set { _FirmwareVersionMajor = value; }
        }

        public int FirmwareVersionMinor 
        {
            get { return _FirmwareVersionMinor; }
            set { _FirmwareVersionMinor = value; }
        }

        public int FirmwareVersionBuild 
        {
            get { return _FirmwareVersionBuild; }
            set { _FirmwareVersionBuild = value; }
        }

        public int FirmwareVersionRevision
        {
            get { return _FirmwareVersionRevision; }
            set { _FirmwareVersionRevision = value; }
        }

        public bool MustConnectUnsecure
        {
            // Read-only; only the two longest constructors set it, so it is false for objects
            // built any other way.
            get { return _mustConnectUnsecured; }
        }

        public bool IsPublicAddress { get; set; }

        public string FirmwareVersion
        {
            get
            {
                return FirmwareVersionMajor.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                    FirmwareVersionMinor.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                    FirmwareVersionBuild.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                    FirmwareVersionRevision.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        public string FirmwareVersionShort
        {
            get
            {
                // Same as FirmwareVersion without the revision, so 1, 2, 3 and 4 give "1.2.3".
                return FirmwareVersionMajor.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                    FirmwareVersionMinor.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                    FirmwareVersionBuild.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        public Version FwVersion
        {
            get
            {
                // The revision is always 0 here, so two aids that differ only in
                // FirmwareVersionRevision give equal Version values. System.Version throws
                // ArgumentOutOfRangeException if any part is negative.
                return new Version(FirmwareVersionMajor, FirmwareVersionMinor, FirmwareVersionBuild, 0);
            }
        }


        public int FirmwareID
        {
            get { return _firmwareID; }
            set { _firmwareID = value; }
        }
        public int FittingBreakingVersion
        {
            get { return _fittingBreakingVersion; }
            set { _fittingBreakingVersion = value; }
        }
        public int FittingCompatibleVersion
        {
            get { return _fittingCompatibleVersion; }
            set { _fittingCompatibleVersion = value; }
        }

        public int PlatformID
        {
            get { return _platformID; }
            set { _platformID = value; }
        }
        public int PlatformVersion
        {
            get { return _platformVersion; }
            set { _platformVersion = value; }
        }

        public IFirmwareConfiguration FirmwareConfig
        {
            get
            {
                // A new configuration is built on every read, so callers that compare it more than
                // once should read it once and keep it, as CanBeFitTogether does. IDs never set
                // pass through as -1.
                FirmwareConfig fwCfg = new FirmwareConfig();
                fwCfg.PlatformID = PlatformID;
                fwCfg.PlatformVersion = PlatformVersion;
                fwCfg.FirmwareID = FirmwareID;
                fwCfg.FittingBreakingVersion = FittingBreakingVersion;
                fwCfg.FittingCompatibleVersion = FittingCompatibleVersion;
                return new HiaFirmwareConfiguration(fwCfg);
            }
        }

        public string OutputByGain
        {
            get
            {
                try
                {
                    // Formats output then gain, for example PeakOutput 40 and MatrixGain 30 give
                    // "40/30".
                    return PeakOutput.ToString(System.Globalization.CultureInfo.InvariantCulture) + "/" + MatrixGain.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (DivideByZeroException)
                {
                    return string.Empty;
                }
            }
        }

        public string CustomerName
        {
            get
            {
                // A null or empty name reads back as the placeholder, so the getter never returns
                // null or empty, even right after setting either.
                if (!String.IsNullOrEmpty(_customerName))
                {
                    return _customerName;
                }
                else
                {
                    return "<No Customer Name>";
                }
            }

            set { _customerName = value; }
        }

        public string PairedInstrumentAddress
        {
            get { return _pairedInstrumentAddress; }
            set { _pairedInstrumentAddress = value; }
        }

        public int NFMIInstrumentAddress
        {
            get { return _NFMIInstrumentAddress; }
            set { _NFMIInstrumentAddress = value; }
        }

        public int PairedNFMIInstrumentAddress
        {
            get { return _pairedNFMIInstrumentAddress; }
            set { _pairedNFMIInstrumentAddress = value; }
        }


        public bool FFUInProgress
        {
            get { return _FFUInProgress; }
            set { _FFUInProgress = value; }
        }

        public bool AllowedToBeReadByAnyZenrovioInspire
        {
            get { return _allowedToBeReadByAnyZenrovioInspire; }
            set { _allowedToBeReadByAnyZenrovioInspire = value; }
        }

        public int AppId
        {
            get { return _appId; }
            set { _appId = value; }
        }


        public CrosBiCrosDeviceType CrosBiCrosDeviceType
        {
            get { return _crosBiCrosDeviceType; }
            set { _crosBiCrosDeviceType = value; }
        }

        public bool IsResetSettingsInProgress
        {
            get { return _isResetSettingsInProgress; }
            set { _isResetSettingsInProgress = value; }
        }

        public bool IsBleNonvolatileMemoryCorrupted
        {
            get
            {
                // Only aids of a Paris-or-newer 2.4 GHz family that are not in FFU and whose
                // firmware config is not SaSSI get checked. The || chain stops at the first true
                // test, so FirmwareConfig is built only when the first two tests fail. Reading
                // AudiologyInstrumentConfig here may fill its cache from the current identity
                // fields.
                if (!AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer2_4GHz() || FFUInProgress || FirmwareConfig.IsSaSSI)
                {
                    return false;
                }

                // Reports corruption when NodeAddress holds any non-digit: "12345" gives false and
                // "12A45" gives true. An empty address gives false, and NodeAddress must not be
                // null by this point.
                return !NodeAddress.All(c => Char.IsDigit(c));
            }
        }

        public bool IsBrandedBySuite { get { return _isBrandedBySuite; } set { _isBrandedBySuite = value; } }

        public bool IsHeartRateReceiver { get; set; }

        public bool IsDemoUnit
        {
            get { return _isDemoUnit; }
            set { _isDemoUnit = value; }
        }

        /// <summary>
        /// Return battery voltage level.
        /// </summary>
        public double BatteryVoltage 
        {
            get { return _batteryVoltage; }
        }
        /// <summary>
        /// return values [0..100] percente full battery level
        /// </summary>
        public double BatteryPercent
        {
            get { return _batteryPercent; }
            // Stored as a byte, so the fractional part is dropped, for example 87.9 is kept as 87.
            set { _batteryPercent =(byte)value; }
        }

        public bool IsBatteryLevelCritical
        {
            get { return _isBatteryLevelCritical; }
            set { _isBatteryLevelCritical = value; }
        }

        /// <summary>
        /// values 00–15 or 01–16 if in 2.4G Mode only
        /// </summary>
        public double SignalLevel
        {
            // Read-only; only the constructors that take a signal level set it, and it is 0
            // otherwise.
            get { return _signalLevel; }
        }
        
        /// <summary>
        /// values 00–15 or 01–16 if in 2.4G Mode only
        /// </summary>
        public double NoiseLevel
        {
            get { return _noiseLevel; }
        }

        public bool SelfAnnounced
        {
            get { return _selfAnnounced; }
        }
        
        public FrequencyBand RequiredFrequencyBand
        {
            get { return _requiredFrequencyBand; }
            set { _requiredFrequencyBand = value; }
        }
        public string HybridCircuitCode
        {
            get { return _hybridCircuitCode; }
            set {
                _hybridCircuitCode = value;
            }
        }
        #endregion

        #region Public Methods

        private AudiologyInstrumentConfig _AudiologyInstrumentConfig;
        /// <summary>
        /// Starts true, unlike the other flags, so IsBrandedBySuite reads true until it is set.
        /// </summary>
        private bool _isBrandedBySuite = true;

        public override int GetHashCode()
        {
            int hash;
            // A NodeAddress that parses as an int is its own hash, for example "1234" gives 1234.
            // Otherwise the string hash is used, with null hashed as the empty string. Only
            // NodeAddress feeds the hash, which keeps it consistent with ==, because equal objects
            // always share NodeAddress.
            if (int.TryParse(NodeAddress, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out hash))
            {
                return hash;
            }
            return (NodeAddress ?? string.Empty).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Anything that is not a WirelessAidDiscoveryInfo, including null, is unequal;
            // otherwise the == operator decides.
            return (obj is WirelessAidDiscoveryInfo) && (this == (WirelessAidDiscoveryInfo)obj);
        }
        /// <summary>
        /// Two audiology instruments are considered to be compatible if
        /// - They look the same, and
        /// - They have compatible firmware
        /// </summary>
        public bool IsCompatibleWith(IAudiologyIdentityMda identityMda, IFirmwareConfiguration otherFirmwareConfig)
        {
            // Both tests must pass, and the firmware check is skipped when the identity check
            // fails. The identity comes from the AudiologyInstrumentConfig getter, so it reflects
            // whatever that cache holds.
            return AudiologyInstrumentBuilder.ConvertAudiologyInstrumentConfigToAudiologyInstrumentIdentity(AudiologyInstrumentConfig).IsIdentityCompatible(identityMda) &&
                this.FirmwareConfig.IsCompatibleWith(otherFirmwareConfig);
        }

        /// <summary>
        /// If two aids do not have similar formulas, they can't be fit together. We'll determine if this is the case, and if so
        /// can pass this information back to the calling method.
        /// </summary>
        /// <param name="otherInfo">the second instrument to check</param>
        /// <param name="inst1NeedsUpgrade">set to true if this instrument requires a FFU to be fit together with the other one.</param>
        /// <param name="inst2NeedsUpgrade">set to true if the other instrument requires a FFU to be fit together with this one.</param>
        public bool CanBeFitTogether(WirelessAidDiscoveryInfo otherInfo, out bool inst1NeedsUpgrade, out bool inst2NeedsUpgrade)
        {
            // Both flags start false and stay false whenever the configurations are not compatible
            // for fitting together.
            inst1NeedsUpgrade = false;
            inst2NeedsUpgrade = false;
            bool cantBeFitTogether = true;
            // Each FirmwareConfig read builds a new object, so both are captured once and reused
            // for the test and both comparisons.
            IFirmwareConfiguration thisFwCfg = FirmwareConfig;
            IFirmwareConfiguration otherFirmwareConfig = otherInfo.FirmwareConfig;
            if (thisFwCfg.IsCompatibleForFittingTogether(otherFirmwareConfig))
            {
                // need to ensure that the instrument needing FFU are determined correctly. We can use the IComparable interface
                // on the DormerexFirmwareConfiguration class to compare the two instruments.
                inst1NeedsUpgrade = ((IComparable)thisFwCfg).CompareTo(otherFirmwareConfig) < 0;
                // Computed separately from the first flag; when the configurations compare equal,
                // neither side is flagged. Both casts throw InvalidCastException if the
                // configuration type does not implement IComparable.
                inst2NeedsUpgrade = ((IComparable)otherFirmwareConfig).CompareTo(thisFwCfg) < 0;
                cantBeFitTogether = false;
            }

            // True means the aids can be fit together, false means they cannot.
            return !cantBeFitTogether;
        }
        public static bool operator ==(WirelessAidDiscoveryInfo x, WirelessAidDiscoveryInfo y)
        {
            // If both are null, or both are same instance, return true.
            if (Object.ReferenceEquals(x, null) && Object.ReferenceEquals(y, null))
            {
                return true;
            }

            // Two null references are equal, while a null and a non-null never are.
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
            {
                return false;
            }

            // Strings compare by value with ordinal, case-sensitive string ==, so two separately
            // built objects for the same aid are equal, but a null NodeAddress equals only another
            // null and not an empty string.
            return x.NodeAddress == y.NodeAddress &&
                x.SerialNumber == y.SerialNumber &&
                x.Protocol == y.Protocol;
        }
        /// <summary>
        /// Written out as the exact negation of == rather than calling it, so any change to the
        /// fields compared here must be mirrored in ==, and in GetHashCode if NodeAddress is
        /// affected.
        /// </summary>
        public static bool operator !=(WirelessAidDiscoveryInfo x, WirelessAidDiscoveryInfo y)
        {
            if (Object.ReferenceEquals(x, null) && Object.ReferenceEquals(y, null))
            {
                return false;
            }

            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
            {
                return true;
            }

            return x.NodeAddress != y.NodeAddress ||
                x.SerialNumber != y.SerialNumber ||
                (x.Protocol != y.Protocol);
        }
        
        public bool Selected { get { return _Selected; } set { _Selected = value;} }
        #endregion

    }
}
