using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Windows.Input;
using SDKAppSettings = Zenrovio.Hia.Audiology.SDKAppSettings;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Defines an aid discovered through wireless communications
    /// </summary>
    public class WirelessDetectedAid : DetectedAidBase
    {
        #region private members

        private ICommunicationsServiceProvider _CommService;
        private ICommuncationsFittingProxy _FittingProxy;
        private WirelessDetectedDevicesViewModel _DetectedDevicesViewModel;
        private DateTime _LastDetected;
        private HAFirmwareFieldUpgradeInfo _firmwareUpgradeInfo;
        private WirelessAidDiscoveryInfo _wirelessDiscovery;
        private IAsyncResult _presentToneResult;

        private int _ToneLevelIndex;
        private ICommand _PresentToneCommand;

        private int _signalStrengthPaired = -1; // Used when both aids are picked up by the same barbada probe daughterboard

        #endregion private members

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public WirelessDetectedAid(WirelessAidDiscoveryInfo discovery, WirelessDetectedDevicesViewModel ddvm, ICommunicationsServiceProvider commService, ICommuncationsFittingProxy fittingProxy)
            : base(ddvm)
        {
            // Piccolo status is set before anything else because the WirelessDiscovery setter
            // below reads IsPiccoloAid to decide whether to query firmware update info.
            IsPiccoloAid = PiccoloApplicationIdCheck.GetIsPiccoloApplicationId(discovery.AppId);
            _DetectedDevicesViewModel = ddvm;
            _CommService = commService;
            // Assigning through the property, not the field, sets Side, IsConnected and
            // AudiologyInstrumentConfig and loads firmware upgrade info as side effects.
            WirelessDiscovery = discovery;
            // The programmer type comes from the comm manager's current programmer handle, so a
            // comm manager must already be available when an aid is constructed.
            ProgrammerType = ProgrammerHandleParser.ParseHandle(_CommService.GetCommMgr().ProgrammerHandle).ProgrammerType;
            LastDetected = DateTime.Now;
            WasDiscoveredMostRecent = true; // because current device is always most recent

            LogDebugInfo(string.Format(CultureInfo.CurrentCulture, "Adding {0} with signal strength {1}, battery pct {2} and battery voltage {3}.", SerialNumber, SignalStrength.ToString(CultureInfo.CurrentCulture), WirelessDiscovery.BatteryPercent.ToString(CultureInfo.CurrentCulture), WirelessDiscovery.BatteryVoltage.ToString(CultureInfo.CurrentCulture)));
            
            // Piccolo aids never get a fitting proxy or a tone command, so PresentToneCommand
            // stays null and members that use _FittingProxy must not be reached for them.
            if (!IsPiccoloAid)
            {
                _FittingProxy = fittingProxy;
                _PresentToneCommand = new DelegateCommand(delegate(object obj) { SendNotifyTone(); });
            }

            CrosType = discovery.CrosBiCrosDeviceType;
            IsResetSettingsInProgress = discovery.IsResetSettingsInProgress;
            IsBleNonvolatileMemoryCorrupted = discovery.IsBleNonvolatileMemoryCorrupted;
            if (IsBleNonvolatileMemoryCorrupted)
            {
                LogDebugInfo("BLE_NVM corruption detected - HA_ID = " + discovery.NodeAddress);
            }
            IsBrandedBySuite = discovery.IsBrandedBySuite;
            IsDemoUnit = discovery.IsDemoUnit;            
        }

        #endregion constructor

        #region public overrides - methods

        /// <summary>
        /// Returns true only for a non-Piccolo aid whose config supports the wireless charger
        /// feature; with excludeCompatible set, an aid already compatible with the given identity
        /// and firmware is not offered a swap.
        /// </summary>
        public override bool CanSwapFit(IAudiologyIdentityMda identityMda, IFirmwareConfiguration firmwareConfig,
            bool excludeCompatible = true)
        {
            if (identityMda == null || firmwareConfig == null)
                return false;

            if (IsPiccoloAid)
            {
                return false;
            }
                

            // Reads the backing field directly; it is always set by the constructor before this
            // can run.
            if (excludeCompatible && _wirelessDiscovery.IsCompatibleWith(identityMda, firmwareConfig))
                return false;

            return AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(AudiologyInstrumentConfig, null,
                AudiologyFeature.WirelessChargerConfig);
        }

        #endregion public overrides - methods

        #region public overrides - properties

        public override bool IsWired {
            get { return false; }
        }

        /// <summary>
        /// Use this to determine styling or animations when the most recent HA was discovered
        /// </summary>
        public override bool WasDiscoveredMostRecent { get; set; }
        /// <summary>
        /// Discovered device last detected
        /// </summary>
        public override DateTime LastDetected
        {
            get { return _LastDetected; }
            set { _LastDetected = value; }
        }

        /// <summary>
        /// Firmware upgrade information
        /// </summary>
        protected HAFirmwareFieldUpgradeInfo FirmwareUpgradeInfo
        {
            get { return _firmwareUpgradeInfo; }
            set
            {
                _firmwareUpgradeInfo = value;
                OnPropertyChanged("FirmwareUpdateAvailable");
            }
        }

        /// <summary>
        ///     determine the target version for hearing instument firmware
        /// </summary>
        public override Version FirmwareUpgradeTargetVersion
        {
            // Null when no upgrade info has been loaded yet.
            get { return FirmwareUpgradeInfo?.TargetVersionInfo; }
        }

        /// <summary>
        /// Device information for Wireless device on Home screen
        /// </summary>
        public override WirelessAidDiscoveryInfo WirelessDiscovery
        {
            get { return _wirelessDiscovery; }
            set
            {
                _wirelessDiscovery = value;
                // when a command set V5 aid is left hand, then it switches right, the wirelessDiscovery.Side is incorrect momentarily. The aid view will set the correct side
                // and once true then set wirelessDiscovery.Side = this.Side
                if (Side != Side.Left && Side != Side.Right)
                {
                    Side = WirelessDiscovery.Side;
                }
                IsConnected = true;
                AudiologyInstrumentConfig = _wirelessDiscovery.AudiologyInstrumentConfig;
                if (!IsPiccoloAid)
                {
                    UpdateFirmwareInfo();
                }

                OnPropertyChanged("UsingDSLv5FittingFormula");
            }
        }

        /// <summary>
        /// Builds upgrade info for the reported firmware version; if the programming service
        /// throws, it falls back to info holding only that source version, so FirmwareUpgradeInfo
        /// is never left null after a non-Piccolo discovery.
        /// </summary>
        private void UpdateFirmwareInfo()
        {
            if (IsPiccoloAid)
            {
                return;
            }
            // Fallback value, used only if the service call below fails.
            var retInfo = new HAFirmwareFieldUpgradeInfo();
            var version = new Version(WirelessDiscovery.FirmwareVersionMajor, WirelessDiscovery.FirmwareVersionMinor, WirelessDiscovery.FirmwareVersionBuild, WirelessDiscovery.FirmwareVersionRevision);
            retInfo.SourceVersionInfo = version;
            try
            {
                var commManager = _CommService.GetCommMgr();
                FirmwareUpgradeInfo = commManager.GetProgrammingService().GetWirelessDiscoveryFFUInfo(version,
                    WirelessDiscovery.AudiologyInstrumentConfig, WirelessDiscovery.MustConnectUnsecure, WirelessDiscovery.IsDemoUnit, WirelessDiscovery.CrosBiCrosDeviceType);
            }
            catch
            {
                FirmwareUpgradeInfo = retInfo;
            }
        }

        public override string PatientName
        {
            get
            {
                if (IsPiccoloAid)
                {
                    return string.Empty;
                }
                var fMda = FittingMda as IFittingMdaV2;
                // Inside a fitting the name comes from the fitting data; otherwise from the
                // discovery. Trim makes whitespace-only names count as empty for HasPatientName.
                return (IsAlreadyInFitting && fMda != null ? fMda.PatientName : WirelessDiscovery.CustomerName).Trim();
            }
        }

        public override bool HasPatientName
        {
            get { return PatientName.Length > 0; }
        }

        public override string HearingAidMatrix
        {
            get { return WirelessDiscovery.PeakOutput + "/" + WirelessDiscovery.MatrixGain; }
        }

        public override string SerialNumber
        {
            get { return WirelessDiscovery.SerialNumber; }
        }

        public override string WirelessFrequencyText
        {
            get
            {
                // The band is a static setting shared by all discoveries, not a value per aid.
                switch (WirelessAidDiscoveryInfo.RequiredFrequencyBand)
                {
                    case FrequencyBand.UnitedStates: return "US";
                    case FrequencyBand.Europe: return "EU";
                    default: return string.Empty;
                }
            }
        }

        public override bool ShouldShowWirelessFrequencyText
        {
            get
            {
                bool? showWirelessFrequency = SDKAppSettings.GetAppSettingBool("ShowWirelessFrequencyForMultiFrequencyDiscovery");
                // A missing setting (null) means the text is hidden.
                return showWirelessFrequency != null && showWirelessFrequency.GetValueOrDefault();            
            }
        }

        /// <summary>
        /// device firmware version for Wireless device on Home screen
        /// </summary>
        public override string FirmwareVersion
        {
            get
            {
                if (WirelessDiscovery.FFUInProgress)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FIRMWARE_UPDATE_REBOOT_TITLE);
                }
                else
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_HOME_DEVICE_FIRMWARE_SEMICOLON) + 
                        " " + WirelessDiscovery.FirmwareVersion;
                }
            }
        }

        public override string FirmwareVersionShort
        {
            get
            {
                if (WirelessDiscovery.FFUInProgress)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FIRMWARE_UPDATE_REBOOT_TITLE);
                }
                else
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_HOME_DEVICE_FIRMWARE_SEMICOLON) +
                        " " + WirelessDiscovery.FirmwareVersionShort;
                }
            }
        }

        public override Version FWVersion
        {
            get { return new Version(WirelessDiscovery.FirmwareVersionMajor, WirelessDiscovery.FirmwareVersionMinor, WirelessDiscovery.FirmwareVersionBuild, WirelessDiscovery.FirmwareVersionRevision); }
        }

        public override IFirmwareConfiguration FWConfig
        {
            get { return WirelessDiscovery.FirmwareConfig; }
        }

        private void LogDebugInfo(string text)
        {
            var logger = BasicLogManager.GetLogger(GetType());
            logger.Info(string.Format(CultureInfo.InvariantCulture, "CommunicationsViewModel->WirelessDetectedAid: {0}", text));
        }

        /// <summary>
        /// Command to send notify tone to a detected device from discovery panel
        /// </summary>
        public override void SendNotifyTone()
        {
            LogDebugInfo("SendNotifyTone().");
            if (IsPiccoloAid)
            {
                return;
            }
            // The same command toggles: a second press cancels the tone in progress instead of
            // starting another one.
            if (IsPresentTonePlaying)
            {
                _DetectedDevicesViewModel.CancelPresentTone(_presentToneResult, WirelessDiscovery);
                IsPresentTonePlaying = false;
                _presentToneResult = null;
            }
            else
            {
                IsPresentTonePlaying = true;
                // Each index step is 5 dB, so index 3 plays at 15 dB.
                var levelDB = 5 * ToneLevelIndex;
                _presentToneResult = _DetectedDevicesViewModel.PresentTone(WirelessDiscovery, levelDB, AudiogramManager.Instance.CurrentAudiogram);
            }
        }

        /// <summary>
        /// Override for when the preset tone is completed
        /// </summary>
        public override void OnPresentToneComplete()
        {
            _presentToneResult = null;
            IsPresentTonePlaying = false;
        }

        /// <summary>
        /// Assign which aid is on which side
        /// </summary>
        /// <param name="side">new side for detected aid</param>
        public override void AssignSide(Side side)
        {
            if (IsPiccoloAid)
            {
                return;
            }
            // The view model is given the side opposite to the one chosen, so that ResetAidSide
            // can reassign the paired aid.
            _DetectedDevicesViewModel.ResetAidSide(this, side.GetOppositeSide());
        }

        /// <summary>
        /// aid type for Device
        /// </summary>
        public override int ProductFamilyID
        {
            get { return WirelessDiscovery.ProductFamilyID; }
        }

        /// <summary>
        /// determine whether connection can be made
        /// </summary>
        public override bool CanQuickConnect
        {
            get { return !IsAlreadyInFitting && !IsResetSettingsInProgress; }
        }

        /// <summary>
        /// Determines whether to allow the hearing instrument to connect
        /// </summary>
        public override bool CanSessionConnect
        {
            get { return !IsResetSettingsInProgress; }
        }

        /// <summary>
        /// Connection data is not held for wireless aids
        /// </summary>
        public override IInstrumentConnectionData ConnectionData
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// battery level for Wireless device on Home screen
        /// </summary>
        public override int BatteryLevel
        {
            get
            {
                // -1 marks the level as unknown during a firmware update; BatteryState maps any
                // negative value to NA.
                if (WirelessDiscovery.FFUInProgress)
                {
                    return -1;
                }
                return (int) WirelessDiscovery.BatteryPercent;
            }
        }

        /// <summary>
        /// Hides battery percentage, if device firmware upgrade(FFU) is in progress.
        /// </summary>
        public override double BatteryVoltage
        {
            get
            {
                if (WirelessDiscovery.FFUInProgress)
                {
                    return -1;
                }
                return WirelessDiscovery.BatteryVoltage;
            }
        }

        /// <summary>
        /// Overrides IsBatteryLevelCritical to always display low for a value 
        /// less than the critical threshold
        /// </summary>
        public override bool IsBatteryLevelCritical
        {
            get { return WirelessDiscovery.FFUInProgress ? false : WirelessDiscovery.IsBatteryLevelCritical; }
        }

        /// <summary>
        /// Battery state for Wireless device on Home screen
        /// </summary>
        public override BatteryState BatteryState
        {
            get
            {
                // if the battery level is unknown, just return NA. This is for 2.4Ghz devices on the first discovery
                if (BatteryLevel < 0)
                {
                    return BatteryState.NA;
                }

                if (AudiologyInstrumentConfig.ProductFamily.IsOtterProductFamily())
                {
                    // This family is judged by voltage alone: 1.15 V reads as Low and 1.16 V as
                    // Normal.
                    return BatteryVoltage < 1.16
                        ? BatteryState.Low
                        : BatteryState.Decent;
                }

                if (AudiologyInstrumentConfig.ProductFamily.IsQuebecOrNewer2_4GHz())
                {
                    // When IgnoreBatteryState is true, Low is never reported for these families;
                    // when it is missing or false, the critical flag decides.
                    var ignoreBatteryState = SDKAppSettings.GetAppSettingBool("IgnoreBatteryState");
                    if (ignoreBatteryState != null)
                    {
                        if (ignoreBatteryState.Value) return BatteryState.Decent;
                    }
                    return !IsBatteryLevelCritical ? BatteryState.Decent : BatteryState.Low;
                }

                // Families not matched above use the percentage: 25 reads as Low and 26 as Normal.
                return BatteryLevel > 25 ? BatteryState.Decent : BatteryState.Low;
            }
        }

        /// <summary>
        /// text to display battery level with percentage for Wireless device on Home screen
        /// </summary>
        public override string BatteryLevelText
        {
            get
            {
                if (WirelessDiscovery.FFUInProgress)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_FIRMWARE_UPDATE_WAIT);
                }

                return BatteryLevel.ToString(CultureInfo.CurrentCulture) + "%";
            }
        }

      /// <summary>
        /// Property to determine whether to show the battery voltage on 
        /// wireless aids with batteries
        /// </summary>
        public override bool ShowBatteryVoltage
        {
            get
            {
                var setting = ConfigurationManager.AppSettings["ShowWirelessBatteryVoltage"];
                // Only the value "true", in any letter case, turns the voltage display on; a
                // missing or other value hides it.
                return setting != null && setting.ToLowerInvariant() == "true";
            }
        }

        /// <summary>
        /// indicates whether wireless device or not
        /// </summary>
        public override bool SupportsWirelessConfiguration
        {
            get { return true; }
        }

        /// <summary>
        /// address for Wireless device on Home screen
        /// </summary>
        public override string InstrumentAddress
        {
            get { return WirelessDiscovery.ConnectionAddress; }
        }

        /// <summary>
        /// paired instrument address for Wireless device on Home screen
        /// </summary>
        public override string PairedInstrumentAddress
        {
            get
            {
                var fMda = FittingMda as IFittingMdaV2;
                if (IsAlreadyInFitting && fMda != null)
                {
                    // The fitting's pair address is shown as uppercase hex, so 255 shows as "FF".
                    return fMda.DisplayPair.ToString("X", CultureInfo.InvariantCulture);
                }
                // A lookup that throws falls back to "0" so that binding to the view does not
                // fail.
                try
                {
                    return WirelessDiscovery.PairedInstrumentAddress;
                }
                catch
                {
                    return "0";
                }
            }
        }

        public override int NFMIInstrumentAddress
        {
            get { return WirelessDiscovery.NFMIInstrumentAddress; }
        }

        public override int PairedNFMIInstrumentAddress
        {
            get { return WirelessDiscovery.PairedNFMIInstrumentAddress; }
        }

        public override bool MustConnectUnsecured
        {
            get { return WirelessDiscovery.MustConnectUnsecure; }
        }

        public override bool IsPublicAddress
        {
            get { return WirelessDiscovery.IsPublicAddress; }
        }

        /// <summary>
        /// signal strength for Wireless device on Home screen
        /// </summary>
        public override int SignalStrength
        {
            get
            {
                return (int)
                    CommunicationsViewModel.DetermineSignalStrength(WirelessDiscovery.SignalLevel, WirelessDiscovery.NoiseLevel);
            }
        }

        /// <summary>
        /// signal strength tooltip to be displayed in home screen for each discovery
        /// </summary>
        public override string SignalStrengthToolTip
        {
            get
            {
                // Levels run 0 to 5; any value not listed, such as a negative one, gets the very
                // poor tooltip.
                switch (SignalStrength)
                {
                    case 5:
                        {
                            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_HOME_SIGNAL_STRENGTH_EXCELLENT_TT);
                        }
                    case 4:
                        {
                            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_HOME_SIGNAL_STRENGTH_GOOD_TT);
                        }
                    case 3:
                        {
                            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_HOME_SIGNAL_STRENGTH_FAIR_TT);
                        }
                    case 2:
                        {
                            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_HOME_SIGNAL_STRENGTH_POOR_TT);
                        }
                    case 1:
                    case 0:
                    default:
                        {
                            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IDS_HOME_SIGNAL_STRENGTH_VERY_POOR_TT);
                        }
                }
            }
        }

        /// <summary>
        /// Barbada both side - desk check - signal strength paired for Wireless device on Home screen
        /// </summary>
        public override int SignalStrengthPaired
        {
            get
            {
                // -1 means no paired strength has been set, so the aid's own strength is shown
                // instead.
                if (_signalStrengthPaired == -1)
                {
                    return SignalStrength;
                }

                return _signalStrengthPaired;
            }
            set { _signalStrengthPaired = value; }
        }

        /// <summary>
        /// Update this detected aid's connection data
        /// </summary>
        /// <param name="data">New connection data that we should get updated to</param>
        public override void UpdateConnectionData(IInstrumentConnectionData data)
        {
        }

     
        /// <summary>
        /// Update this wireless detected device with more data
        /// </summary>
        /// <param name="info">info to update from</param>
        public override void UpdateWirelessDiscovery(WirelessAidDiscoveryInfo info)
        {
            WirelessDiscovery = info;
            LastDetected = DateTime.Now;
            WasDiscoveredMostRecent = true; // because this was the most recent
            // Unlike the setter above, this always takes the side from the new discovery, even
            // when a side was already assigned.
            Side = info.Side;
            // Passing null raises change notification for every property, because almost all of
            // them read from the replaced discovery.
            OnPropertyChanged(null);
        }

        /// <summary>
        /// Determine if this device is already in a fitting in progress
        /// </summary>
        public override bool IsAlreadyInFitting
        {
            get { return WasFittingStarted; }
        }

        /// <summary>
        /// Check for compatibility
        /// </summary>
        /// <param name="firmwareConfig">Hearing aid firmware configuration to check against</param>
        /// <param name="identity">Hearing aid identity mda to check against</param>
        /// <returns>Is compatible?</returns>
        public override bool IsCompatibleWith(IAudiologyIdentityMda identity, IFirmwareConfiguration firmwareConfig)
        {
            return WirelessDiscovery.IsCompatibleWith(identity, firmwareConfig);
        }

        /// <summary>
        /// Checks if current aid (live connection) is compatible with aid in serialized fitting.
        /// Whether device is connected or not, if there's a serialized fitting, compare against it.
        /// </summary>
        /// <returns>Is the live connection compatible with the serialized fittings?</returns>
        public override bool AreLiveAndSerializedFittingsCompatible(IOfficeSystemFitting fitting)
        {
            return _FittingProxy.AreLiveAndSerializedFittingsCompatible(this, fitting);
        }

        /// <summary>
        /// checks if it's allowed to start fitting with current view
        /// </summary>
        /// <returns>true/false</returns>
        public override bool CanFitWithCurrentView
        {
            get
            {
                if (WasFittingStarted) return false;

                // No fitting instrument on this aid's side means it cannot be fitted with the
                // current view.
                var currentInstrument = _FittingProxy.GetFittingInstrumentForSide(Side);
                if (currentInstrument == null) return false;

                return WirelessDiscovery.IsCompatibleWith(currentInstrument.IdentityMDA, currentInstrument.FirmwareConfig);
            }
        }

        /// <summary>
        /// serialize DSL v5 support only
        /// </summary>
        public override bool UsingDSLv5FittingFormula
        {
            get { return WirelessDiscovery.FittingFormula == Hia.Audiology.FittingFormula.DSL5; }
        }

        /// <summary>
        /// Is firmware required?
        /// </summary>
        public override bool IsFirmwareUpdateAvailable
        {
            get
            {
                if (FirmwareUpgradeInfo == null)
                    return false;

                // An update in progress counts as an available update even when the service
                // reported none.
                return FirmwareUpgradeInfo.UpdateAvailable || IsFirmwareUpdateRequired;
            }
        }

        /// <summary>
        /// Is set tier update available during FFU screen display
        /// </summary>
        public override bool IsTierUpdateAvailable
        {
            get
            {
                return FirmwareUpgradeInfo != null && FirmwareUpgradeInfo.TierUpdateAvailable;
            }
        }
        /// <summary>
        /// Is product upgrade update available during FFU screen display
        /// </summary>
        public override bool IsProductUpgradeAvailable
        {
            get { return FirmwareUpgradeInfo?.ProductUpgradeAvailable ?? false; }
        }

        public override bool IsFirmwareUpdateRequired
        {
            get
            {
                return WirelessDiscovery.FFUInProgress;
            }
        }

        /// <summary>
        /// determine whether required firmware is available, if not then exiting firmware is okay to proceed
        /// when in IAT mode
        /// </summary>
        public override bool IsCriticalFirmwareUpdateAvailable
        {
            get { return FirmwareUpgradeInfo?.CriticalUpdate ?? false; }
        }

        /// <summary>
        /// message to display to user
        /// </summary>
        public override string CriticalFirmwareUpdateMessage
        {
            get { return FirmwareUpgradeInfo?.CriticalUpdateMessage ?? string.Empty; }
        }

        /// <summary>
        /// Determines if this device is selected in the connect panel.
        /// This property is bound directly to the discovered devices table in the database.
        /// </summary>
        public override bool IsSelected
        {
            get { return base.IsSelected; }
            set
            {
                base.IsSelected = value;
                // Kept in step with the discovery so that selection is stored with the
                // discovered-device record.
                WirelessDiscovery.Selected = value;
            }
        }

        public override IFittingMdaV1 FittingMda
        {
            // Looked up on every read through the side connection for the current Side, so a
            // change of side changes the fitting data returned.
            get { return _CommService.GetSideInterface<ISideConnectionServices>(Side).InstrumentConnectionData.FittingMda; }
        }

        public int ToneLevelIndex
        {
            get { return _ToneLevelIndex; }
            set
            {
                // Change is raised only on a real change, to avoid needless rebinding.
                if (_ToneLevelIndex != value)
                {
                    _ToneLevelIndex = value;
                    OnPropertyChanged("ToneLevelIndex");
                }
            }
        }

        public ICommand PresentToneCommand
        {
            get { return _PresentToneCommand; }
        }

        public bool ResetAidSideForPair { get; set; }

        /// <summary>
        /// FW team uses only - allows us to get the bare minimum
        /// </summary>
        public override AudiologyInstrumentConfig InstrumentConfig
        {
            get
            {
                return WirelessDiscovery.AudiologyInstrumentConfig;
            }
        }

        /// <summary>
        /// Gets the BLE node address that allows communication 
        /// to this instrument.
        /// </summary>
        public override string InstrumentNodeAddress
        {
            get
            {
                return WirelessDiscovery.NodeAddress;
            }
        }

        #endregion public overrides - properties
    }
}
