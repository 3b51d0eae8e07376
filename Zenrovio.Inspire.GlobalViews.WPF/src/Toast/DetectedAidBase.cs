/*
 * Serves as the base view model for one detected hearing aid in the toast list. Subclasses supply
 * the device data (firmware, battery, addresses, fitting data) through abstract members. This base
 * keeps the selection, side, pairing, tone and fitting state, and it raises PropertyChanged for
 * every property that depends on a changed one. Selection is gated by IsSideValid, so an aid whose
 * side does not fit its connection data cannot stay selected. Display names come from a
 * product-line lookup that falls back to the product catalog when the instrument's own product
 * line is blank.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Communications.Services;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.Communications.CatalogOverride;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public abstract class DetectedAidBase : PropertyChangedViewModel, IDetectedAid
    {

        public abstract bool WasDiscoveredMostRecent { get; set; }
        public abstract string PatientName
        {
            get;
        }
        public abstract bool HasPatientName { get; }
        public abstract string HearingAidMatrix
        {
            get;
        }
        public abstract string SerialNumber
        {
            get;
        }
        public abstract string FirmwareVersion
        {
            get;
        }
        public abstract string FirmwareVersionShort
        {
            get;
        }
        public abstract Version FWVersion
        {
            get;
        }
        public abstract IFirmwareConfiguration FWConfig
        {
            get;
        }
        public abstract void SendNotifyTone();
        
        public abstract int ProductFamilyID
        {
            get;
        }

        public abstract bool CanQuickConnect
        {
            get;
        }
        public abstract bool CanSessionConnect
        {
            get;
        }

        public abstract IInstrumentConnectionData ConnectionData { get; set; }
        public abstract WirelessAidDiscoveryInfo WirelessDiscovery { get; set; }
        public abstract int BatteryLevel
        {
            get;
        }
        public abstract bool IsBatteryLevelCritical
        {
            get;
        }
        public abstract double BatteryVoltage
        {
            get;
        }
        public abstract BatteryState BatteryState
        {
            get;
        }
        public abstract string BatteryLevelText
        {
            get;
        }
        public abstract bool ShowBatteryVoltage
        {
            get;
        }
        public abstract string InstrumentAddress
        {
            get;
        }
        public abstract bool SupportsWirelessConfiguration
        {
            get;
        }
        public abstract string PairedInstrumentAddress
        {
            get;
        }
        public abstract int NFMIInstrumentAddress
        {
            get;
        }
        public abstract int PairedNFMIInstrumentAddress
        {
            get;
        }
        public abstract int SignalStrength
        {
            get;
        }
        public abstract string SignalStrengthToolTip
        {
            get;
        }

        /// <summary>
        /// Signal Strength for Other Side When Paired for this T/R.
        /// </summary>
        public abstract int SignalStrengthPaired
        {
            get;
            set;
        }
        public abstract bool IsAlreadyInFitting
        {
            get;
        }
        public abstract bool CanFitWithCurrentView
        {
            get;
        }

        /// <summary>
        /// Both flags start true, so CanResetSide and CanPresentTone depend only on their other
        /// conditions until a caller clears them.
        /// </summary>
        private bool _CanResetSide = true;
        private bool _CanPresentTone = true;

        public abstract bool UsingDSLv5FittingFormula { get; }

        public abstract bool IsTierUpdateAvailable
        {
            get;
        }
        public abstract bool IsProductUpgradeAvailable
        {
            get;
        }
        public abstract bool IsFirmwareUpdateAvailable
        {
            get;
        }
        public abstract bool IsFirmwareUpdateRequired { get; }
        public abstract bool IsCriticalFirmwareUpdateAvailable
        {
            get;
        }
        public abstract bool MustConnectUnsecured
        {
            get;
        }

        public abstract bool IsPublicAddress { get; }

        public abstract string CriticalFirmwareUpdateMessage
        {
            get;
        }
        public abstract IFittingMdaV1 FittingMda
        {
            get;
        }

        public abstract DateTime LastDetected
        {
            get; set;
        }

        public abstract AudiologyInstrumentConfig InstrumentConfig { get; }

        public abstract Version FirmwareUpgradeTargetVersion
        {
            get;
        }

        /// <summary>
        /// SetIsSelected raises this only when the effective selection actually changes. The event
        /// args carry whether a dialog should be shown.
        /// </summary>
        public event EventHandler<DetectedAidIsSelectedEventArgs> IsSelectedChanged;

        /// <summary>
        /// IsStandardProduct, InstrumentImage, ShowShortFirmwareVersion, IsRechargeable and
        /// IsDestinationAnESeries3 read this config. IsRIC, HearingAidName and the naming helpers
        /// read the abstract InstrumentConfig instead. A subclass must set this config before those
        /// properties are read.
        /// </summary>
        protected AudiologyInstrumentConfig AudiologyInstrumentConfig { get; set; }

        public ProgrammerType ProgrammerType { get; set; }

        public string DisplayName { get; set; }

        public abstract void UpdateConnectionData( IInstrumentConnectionData data );
        public abstract void UpdateWirelessDiscovery( WirelessAidDiscoveryInfo info );

        /// <summary>
        /// Exposes the same object as WirelessDiscovery under a read-only name.
        /// </summary>
        public WirelessAidDiscoveryInfo WirelessAidDiscoveryInfo
        {
            get
            {
                return WirelessDiscovery;
            }
        }

        private readonly DetectedDevicesViewModelBase _detectedDevicesViewModelBase;

        /// <summary>
        /// Keeps the devices view model so ProgrammerSerialNumber can read its programmer handle
        /// later. ShowName starts from the user preference for showing patient names in the toast.
        /// </summary>
        protected DetectedAidBase( DetectedDevicesViewModelBase ddvm )
        {
            _detectedDevicesViewModelBase = ddvm;

            var x = new GeneralTabUserPreferencesFacade();
            ShowName = x.ShowPatientNamesInToast;
        }



        /// <summary>
        /// Indicates whether the aid was discovered persistent over the physical interface (wired connection)
        /// </summary>
        public abstract bool IsWired
        {
            get;
        }

        private bool _isConnected;
        /// <summary>
        /// Setting the value to false also deselects the aid with showDialog false, so a disconnect
        /// never prompts. Setting the current value again does nothing.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                if (_isConnected == value)
                {
                    return;
                }
                _isConnected = value;
                if (_isConnected == false)
                {
                    SetIsSelected(false, false);
                }
                OnPropertyChanged("IsConnected");
            }
        }
        private bool _showName;
        /// <summary>
        /// Unlike the other setters, this raises a change notification even when the value is
        /// unchanged.
        /// </summary>
        public bool ShowName
        {
            get
            {
                return _showName;
            }
            set
            {
                _showName = value;
                RaisePropertyChanged(() => ShowName);
            }
        }


        private bool _isSelected;

        /// <summary>
        /// The requested value is stored first and then forced to false if IsSideValid is false.
        /// Example: a wired aid with no FittingMda has an invalid side, so a request for true
        /// becomes false. If it was already false, no IsSelectedChanged is raised. PropertyChanged
        /// for IsSelected is raised on every call, but the event fires only when the old and new
        /// values differ.
        /// </summary>
        public virtual void SetIsSelected(bool isSelected, bool showDialog = true)
        {
            bool oldValue = _isSelected;
            _isSelected = isSelected;
            if (IsSideValid == false)
            {
                _isSelected = false;
            }
            OnPropertyChanged( "IsSelected" );
            if (IsSelectedChanged != null && oldValue != _isSelected)
            {
                IsSelectedChanged( this, new DetectedAidIsSelectedEventArgs( showDialog ) );
            }
        }

        /// <summary>
        /// The setter ignores a value equal to the current one. Otherwise it always asks for the
        /// dialog (showDialog true), which is the path taken by user clicks.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (value != _isSelected)
                {
                    SetIsSelected( value, true );
                }
            }
        }

        public CrosBiCrosDeviceType CrosType { get; protected set; }

        public bool IsResetSettingsInProgress { get; set; }

        public bool IsBleNonvolatileMemoryCorrupted { get; set; }

        private Side _side;
        /// <summary>
        /// IsLeft, IsRight and InstrumentImage are computed from Side, so they are announced
        /// together with it.
        /// </summary>
        public Side Side
        {
            get
            {
                return _side;
            }
            set
            {
                if (_side == value)
                {
                    return;
                }
                _side = value;
                OnPropertyChanged( "Side" );
                OnPropertyChanged( "IsLeft" );
                OnPropertyChanged( "IsRight" );
                OnPropertyChanged( "InstrumentImage" );
            }
        }

        public bool IsLeft
        {
            get
            {
                return Side == Side.Left;
            }
            set
            {
                Side newSide = value ? Side.Left : Side.Right;
                if (Side == newSide)
                {
                    return;
                }
                AssignSide( Side );
                OnPropertyChanged( "IsLeft" );
            }
        }

        public bool IsRight
        {
            get
            {
                return Side == Side.Right;
            }
            set
            {
                Side newSide = value ? Side.Right : Side.Left;
                if (Side == newSide)
                {
                    return;
                }
                AssignSide( Side );
                OnPropertyChanged( "IsRight" );
            }
        }

        public bool IsBrandedBySuite { get; protected set; }
        public bool IsDemoUnit { get; protected set; }
        public bool IsPiccoloAid { get; protected set; }

        private bool _isPaired;
        /// <summary>
        /// IsLeftLinkedAid and IsRightLinkedAid combine IsPaired with Side, so both are refreshed
        /// when pairing changes.
        /// </summary>
        public virtual bool IsPaired
        {
            get
            {
                return _isPaired;
            }
            set
            {
                if (_isPaired == value)
                {
                    return;
                }
                _isPaired = value;
                OnPropertyChanged( "IsPaired" );
                OnPropertyChanged( "IsLeftLinkedAid" );
                OnPropertyChanged( "IsRightLinkedAid" );
            }
        }

        public bool IsStandardProduct
        {
            get
            {
                return AudiologyInstrumentConfig.ProductType == ProductType.Standard;
            }
        }

        public bool IsRIC
        {
            get
            {
                return InstrumentConfig.ShellCode == ShellCode.RIC_105dBPeSPL;
            }
        }

        /// <summary>
        /// Applies the same side-validity rule as SetIsSelected and raises PropertyChanged. It
        /// never raises IsSelectedChanged, so selection listeners are not triggered.
        /// </summary>
        public void SetSelectedNoEvents( bool selected )
        {
            _isSelected = selected;
            if (IsSideValid == false)
            {
                _isSelected = false;
            }
            OnPropertyChanged( "IsSelected" );
        }

        public bool IsLeftLinkedAid
        {
            get
            {
                return IsPaired && Side == Side.Left;
            }
        }

        public bool IsRightLinkedAid
        {
            get
            {
                return IsPaired && Side == Side.Right;
            }
        }

        /// <summary>
        /// Returns null while the config equals AudiologyInstrumentConfig.Empty. Otherwise it
        /// returns the small picture for this config and the current Side.
        /// </summary>
        public Image InstrumentImage
        {
            get
            {
                if (AudiologyInstrumentConfig != AudiologyInstrumentConfig.Empty)
                {
                    return Pictures.GetInstrumentImageSmall( AudiologyInstrumentConfig, Side );
                }
                else
                {
                    return null;
                }
            }
        }

        private bool _WasFittingStarted;
        public bool WasFittingStarted
        {
            get
            {
                return _WasFittingStarted;
            }
            set
            {
                if (_WasFittingStarted == value)
                {
                    return;
                }
                _WasFittingStarted = value;
                OnPropertyChanged( "WasFittingStarted" );
            }
        }


        /// <summary>
        /// The getter is true only for a standard product with no fitting started on this aid or
        /// its pair, and with the stored flag set. The setter changes only the stored flag and
        /// raises only CanResetSide.
        /// </summary>
        public bool CanResetSide
        {
            get
            {
                return IsStandardProduct && WasFittingStarted == false && IsPairInFitting == false && _CanResetSide;
            }
            set
            {
                if (_CanResetSide == value)
                {
                    return;
                }
                _CanResetSide = value;
                OnPropertyChanged( "CanResetSide" );
            }
        }

        /// <summary>
        /// Stays true while a tone is playing even if CanPresentTone has become false. This keeps
        /// the tone control active so playback can be seen through. A required firmware update
        /// always makes it false.
        /// </summary>
        public bool CanPresentToneOrInProgress
        {
            get
            {
                return (IsPresentTonePlaying || CanPresentTone) && IsFirmwareUpdateRequired == false;
            }
        }

        /// <summary>
        /// Becomes false as soon as a fitting has started, whatever the stored flag says.
        /// </summary>
        public bool CanPresentTone
        {
            get
            {
                return WasFittingStarted == false && _CanPresentTone;
            }
            set
            {
                if (_CanPresentTone == value)
                {
                    return;
                }
                _CanPresentTone = value;
                OnPropertyChanged( "CanPresentTone" );
                OnPropertyChanged( "CanPresentToneOrInProgress" );
            }
        }

        private bool _IsPresentTonePlaying;
        /// <summary>
        /// InProgress is updated before the stored value, so the InProgress notification comes
        /// before IsPresentTonePlaying and CanPresentToneOrInProgress.
        /// </summary>
        public bool IsPresentTonePlaying
        {
            get
            {
                return _IsPresentTonePlaying;
            }
            set
            {
                if (_IsPresentTonePlaying == value)
                {
                    return;
                }
                InProgress = value;
                _IsPresentTonePlaying = value;
                OnPropertyChanged( "IsPresentTonePlaying" );
                OnPropertyChanged( "CanPresentToneOrInProgress" );
            }
        }

        private bool _InProgress;
        public bool InProgress
        {
            get
            {
                return _InProgress;
            }
            set
            {
                if (_InProgress == value)
                {
                    return;
                }
                _InProgress = value;
                OnPropertyChanged( "InProgress" );
            }
        }
        public bool IsPairInFitting
        {
            get; set;
        }

        public abstract void AssignSide( Side side );

        /// <summary>
        /// Does nothing here. It is a virtual hook that subclasses can override to react when a
        /// presented tone ends.
        /// </summary>
        public virtual void OnPresentToneComplete()
        {

        }

        /// <summary>
        /// Converts the identity into an instrument config first, because the E-Series 3 check
        /// works on configs.
        /// </summary>
        protected bool IsSourceAnESeries3(IAudiologyIdentityMda identityMda)
        {
            if (AudiologyInstrumentBuilder.IsDeviceAnESeries3( AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig( identityMda ) ))
            {
                return true;
            }
            return false;
        }

        public abstract bool AreLiveAndSerializedFittingsCompatible( IOfficeSystemFitting fitting );
        public abstract bool IsCompatibleWith( IAudiologyIdentityMda identity, IFirmwareConfiguration firmwareConfig );
        public abstract bool CanSwapFit( IAudiologyIdentityMda identityMda, IFirmwareConfiguration firmwareConfig, bool excludeCompatible = true );

        /// <summary>
        /// Same check as IsSourceAnESeries3, but applied to this aid's own
        /// AudiologyInstrumentConfig.
        /// </summary>
        protected bool IsDestinationAnESeries3()
        {
            if (AudiologyInstrumentBuilder.IsDeviceAnESeries3( AudiologyInstrumentConfig))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The base name is the optional "*" prefix plus the master product-line name for the
        /// resolved product-line ID, firmware version and style. A receiver wraps the base name in
        /// the receiver format. A transmitter uses the tier-agnostic name for ProductFamilyID
        /// instead. A demo unit then replaces either result with the demo format around the base
        /// name. So a demo transmitter shows the base product-line name, not the transmitter name.
        /// </summary>
        public string HearingAidName
        {
            get
            {
                int productLineID = ConvertInspireCatalogIDToProductLineID();
                string productLineName = HearingAidNamePrefix
                    + Naming.GetMasterProductLineName_FromProductLineIncludeID( productLineID, FWVersion, InstrumentConfig.Style );
                string hearingAidName = productLineName;
                if (CrosType == CrosBiCrosDeviceType.Receiver)
                {
                    hearingAidName = string.Format( System.Globalization.CultureInfo.CurrentCulture,
                        UITranslator.GetString( InspireStringKeys.CrosBic_ReceiverNameFormatString ),
                        productLineName );
                }
                else if (CrosType == CrosBiCrosDeviceType.Transmitter)
                {
                    hearingAidName = string.Format( System.Globalization.CultureInfo.CurrentCulture,
                        UITranslator.GetString( InspireStringKeys.CrosBic_TransmitterNameFormatString ),
                        Naming.GetTierAgnosticProductLineNameForCrosTransmitter( ProductFamilyID ) );
                }
                if (IsDemoUnit)
                {
                    hearingAidName = string.Format( System.Globalization.CultureInfo.CurrentCulture,
                        AudiologyTranslator.GetString( AudiologyStringKeys.DemoModelFormat ),
                        productLineName );
                }

                return hearingAidName;
            }
        }



        /// <summary>
        /// The prefix is "*" only when the instrument's product line is blank and the
        /// ShowAsteriskForNoMFRDevices setting equals "true", ignoring case. A missing or empty
        /// setting, or any other value, gives an empty prefix.
        /// </summary>
        private string HearingAidNamePrefix
        {
            get
            {
                string prefix = string.Empty;
                if (ManufacturerUpdateServiceFactory.GetManufacturerUpdateService().IsProductLineBlank( InstrumentConfig.ProductLineIncludeID ))
                {
                    string useAsterisk = SDKAppSettings.GetAppSettingFromAnywhere( "ShowAsteriskForNoMFRDevices" );

                    if (!string.IsNullOrEmpty( useAsterisk ) && useAsterisk.ToLowerInvariant() == true.ToString().ToLowerInvariant())
                    {
                        prefix = "*";
                    }
                }
                return prefix;
            }
        }

        /// <summary>
        /// Uses the instrument's own product-line ID unless the manufacturer update service reports
        /// it as blank. In that case the ID is looked up in the product catalog using these inputs:
        /// the first catalog flagged as the Inspire catalog; the family, circuit feature package,
        /// design group and style; and the matrix output, gain and slope.
        /// </summary>
        private int ConvertInspireCatalogIDToProductLineID()
        {
            int productLineID = InstrumentConfig.ProductLineIncludeID;

            IManufacturerUpdateService manufacturerMock = ManufacturerUpdateServiceFactory.GetManufacturerUpdateService();

            if (manufacturerMock.IsProductLineBlank( productLineID ))
            {
                LookupDataForProductLineID lookupData = new LookupDataForProductLineID(
                    CatalogService.Default.CatalogList.FirstOrDefault( ( c ) => { return c.IsInspireCatalogID; } ).CatalogID,
                    InstrumentConfig.ProductFamilyID,
                    InstrumentConfig.CircuitFeaturePackageID,
                    InstrumentConfig.DesignGroupID,
                    (int)InstrumentConfig.Style,
                    InstrumentConfig.Matrix.Output,
                    InstrumentConfig.Matrix.Gain,
                    InstrumentConfig.Matrix.Slope );

                productLineID = manufacturerMock.GetProductLineIdFromProductCatalog( lookupData );
            }
            return productLineID;
        }

        /// <summary>
        /// Parses the programmer handle again on every read, so the result always follows the view
        /// model's current handle.
        /// </summary>
        public string ProgrammerSerialNumber
        {
            get
            {
                return ProgrammerHandleParser.ParseHandle( _detectedDevicesViewModelBase.ProgrammerHandle, false ).SerialNumber;
            }
        }

        public abstract string InstrumentNodeAddress
        {
            get;
        }

        public bool ShowShortFirmwareVersion
        {
            get
            {
                if (AudiologyInstrumentConfig.ProductFamily.ShouldShowShortFirmwareVersion())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Without connection data, a wireless aid counts as valid and a wired one does not. When
        /// ConnectionData has a FittingMda, that first answer is replaced for wired and wireless
        /// aids alike. The result then comes from Side.IsSideIncluded applied to the fitting data's
        /// side.
        /// </summary>
        public bool IsSideValid
        {
            get
            {
                bool isSideValid = false;
                if (IsWired == false)
                {
                    isSideValid = true;
                }

                if (ConnectionData != null && ConnectionData.FittingMda != null)
                {
                    isSideValid = Side.IsSideIncluded( ConnectionData.FittingMda.Side );
                }
                return isSideValid;
            }
        }

        /// <summary>
        /// Replaces every "{0}" in the message with a line break, so the tooltip shows the message
        /// on several lines.
        /// </summary>
        public string CriticalFirmwareUpdateTooltip
        {
            get
            {
                string newString = CriticalFirmwareUpdateMessage.Replace( "{0}", Environment.NewLine );
                return newString;
            }
        }

        public bool IsRechargeable
        {
            get
            {
                return AudiologyInstrumentConfig.ProductFamily.IsRechargeableProductFamily();
            }
        }

        /// <summary>
        /// True only for a Paris-or-newer 2.4 GHz product family whose family is not rechargeable.
        /// </summary>
        public bool IsParisOrNewerNonRechargeable
        {
            get
            {
                return AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer2_4GHz() && IsRechargeable == false;
            }
        }

        public abstract string WirelessFrequencyText { get; }
        public abstract bool ShouldShowWirelessFrequencyText { get; }
    }
}
