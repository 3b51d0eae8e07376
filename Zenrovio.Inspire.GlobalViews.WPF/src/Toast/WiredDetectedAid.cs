/*
 * Presents a hearing aid found over a wired connection through the DetectedAidBase interface used
 * by the toast views. The constructor stores the side, connection data, fitting proxy and
 * communications manager. It then reads optional newer fitting and identity interfaces, falling
 * back to fixed defaults when the data does not implement them. Most members forward to
 * ConnectionData or its FirmwareUpgradeInfo, while wireless, battery, pairing and signal members
 * return fixed values. AssignSide is the one member that writes to the instrument: it records the
 * switch, rewrites the fitting data with the new side and forces a disconnect.
 */
using System;
using System.Text;
using System.Globalization;

using Zenrovio.Inspire.Framework.Communications;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.DataTracking;

using Zenrovio.Inspire.OfficeSystem;

using Zenrovio.Framework;
using Zenrovio.Framework.Logging;

using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
	public class WiredDetectedAid : DetectedAidBase
	{
		private readonly ICommuncationsFittingProxy _FittingProxy;
		/// <summary>
		/// This is readonly and only ever empty, so PatientName is always empty and HasPatientName
		/// is always false.
		/// </summary>
		private readonly string _patientName = string.Empty;

		public WiredDetectedAid(Side side, IInstrumentConnectionData data, 
			WiredDetectedDevicesViewModel ddvm, ICommuncationsFittingProxy fittingProxy, 
			ICommunicationsMgr mgr)
			: base(ddvm)
		{
			_FittingProxy = fittingProxy;
			this.Side = side;
			// This goes through the ConnectionData setter, which dereferences data and raises
			// change notifications. A null data argument therefore throws here, and all later
			// reads of ConnectionData depend on this assignment.
			this.ConnectionData = data;
			this.CommsMgr = mgr;

			IFittingMdaV6 fittingMdaV6 = ConnectionData.FittingMda as IFittingMdaV6;
			// When the fitting data is not the V6 interface, the aid is treated as hearing-aid
			// only, not resetting and not a demo unit.
			CrosType = (fittingMdaV6 != null) ? fittingMdaV6.CrosBiCrosDeviceType : CrosBiCrosDeviceType.HearingAidOnly;

			IsResetSettingsInProgress = (fittingMdaV6 != null) ? fittingMdaV6.IsResetSettingsInProgress : false;
			IsDemoUnit = (fittingMdaV6 != null) ? fittingMdaV6.IsDemoUnit : false;

			IAudiologyIdentityMdaV3 audiologyIdentityV3 = ConnectionData.AudiologyIdentityMda as IAudiologyIdentityMdaV3;
			// Unlike the V6 defaults above, a missing V3 identity defaults IsBrandedBySuite to
			// true.
			IsBrandedBySuite = (audiologyIdentityV3 != null) ? audiologyIdentityV3.IsBrandedBySuite : true;
		}

		/// <summary>
		/// Null inputs return false. With excludeCompatible, a source identical to this aid is
		/// rejected. Otherwise, an ESeries3 destination accepts only an ESeries3 source, and any
		/// other destination depends only on whether its own config supports the Subwoofer feature.
		/// </summary>
		public override bool CanSwapFit(IAudiologyIdentityMda identityMda, 
			IFirmwareConfiguration firmwareConfig, bool excludeCompatible = true)
		{
			if(identityMda == null || firmwareConfig == null)
			{
				return false;
			}

			if (excludeCompatible)
			{
				if (AudiologyInstrumentBuilder.AreInstrumentsIdentical(identityMda, firmwareConfig,
					AudiologyInstrumentBuilder.ConvertAudiologyInstrumentConfigToAudiologyInstrumentIdentity(AudiologyInstrumentConfig), 
					this.ConnectionData.FirmwareConfig))
				{
					return false;
				}
			}

			if (IsDestinationAnESeries3())
			{
				return IsSourceAnESeries3(identityMda);
			}
			else
			{
				return AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(this.AudiologyInstrumentConfig, 
					null, AudiologyFeature.Subwoofer);
			}
		}

		#region DetectedAidBase Overrides

		public override bool IsWired { get { return true; } }

		public override IInstrumentConnectionData ConnectionData
		{
			get
			{
				return _connectionData;
			}   
			set
			{
				_connectionData = value;
				// The config is refreshed before notifying, so bindings re-reading the listed
				// properties see the new instrument.
				AudiologyInstrumentConfig = _connectionData.InstrumentConfig;
				OnPropertyChanged("PatientName");
				OnPropertyChanged("HasPatientName");
				OnPropertyChanged("HearingAidName");
				OnPropertyChanged("HearingAidMatrix");
				OnPropertyChanged("SerialNumber");
				OnPropertyChanged("FirmwareVersion");
				OnPropertyChanged("IsConnected");
				OnPropertyChanged("IsStandardProduct");
				OnPropertyChanged("IsPaired");
				OnPropertyChanged("IsRightLinkedAid");
				OnPropertyChanged("IsLeftLinkedAid");
			}
		}

		public override bool WasDiscoveredMostRecent
		{
			// Always the most recent
			get { return true; } 
			set { }
		}

		public override DateTime LastDetected
		{
			get
			{
				// Each read returns the current time, and the setter discards assigned values.
				return DateTime.Now;
			}

			set { }
		}

		public override string PatientName
		{
			get 
			{ 
				return _patientName; 
			}
		}

		public override bool HasPatientName
		{
			get
			{
				return PatientName.Length > 0;
			}
		}

		public override string HearingAidMatrix
		{
			get
			{
				// For example, Output 60 and Gain 40 produce "60/40" followed by whatever suffix
				// Naming returns, formatted with the current culture.
				return String.Format(CultureInfo.CurrentCulture, "{0}/{1}", AudiologyInstrumentConfig.Matrix.Output, AudiologyInstrumentConfig.Matrix.Gain) + Naming.GetMatrixSuffix(AudiologyInstrumentConfig);
			}
		}

		public override string SerialNumber
		{
			get
			{
				return  ConnectionData.SerialNumber;
			}
		}

		public override string FirmwareVersion
		{
			get
			{
				HAFirmwareFieldUpgradeInfo upgradeInfo = ConnectionData.FirmwareUpgradeInfo;
				if (upgradeInfo == null)
				{
					return null;
				}

				// When an update is required, the localized "upgrade required" text is shown
				// instead of a version number.
				if (upgradeInfo.UpdateRequired)
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FIRMWARE_UPGRADE_REQUIRED);
				}
				else
				{
					// FirmwareVersionShort below is identical, except that it passes 3 instead of
					// 4 here.
					return upgradeInfo.SourceVersionInfo.FormattedForDisplay(4);
				}
			}
		}

		public override string FirmwareVersionShort
		{
			get
			{
				HAFirmwareFieldUpgradeInfo upgradeInfo = ConnectionData.FirmwareUpgradeInfo;
				if (upgradeInfo == null)
				{
					return null;
				}

				if (upgradeInfo.UpdateRequired)
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FIRMWARE_UPGRADE_REQUIRED);
				}
				else
				{
					return upgradeInfo.SourceVersionInfo.FormattedForDisplay(3);
				}
			}
		}

		public override Version FirmwareUpgradeTargetVersion
		{
			get
			{
				HAFirmwareFieldUpgradeInfo upgradeInfo = ConnectionData.FirmwareUpgradeInfo;
				if (upgradeInfo == null)
				{
					return null;
				}

				return upgradeInfo.TargetVersionInfo;
			}
		}

		public override Version FWVersion
		{
			get
			{
				HAFirmwareFieldUpgradeInfo upgradeInfo = ConnectionData.FirmwareUpgradeInfo;
				if (upgradeInfo == null)
				{
					return null;
				}

				return upgradeInfo.SourceVersionInfo;
			}
		}

		public override IFirmwareConfiguration FWConfig
		{
			get
			{
				return ConnectionData.FirmwareConfig;
			}
		}

		public override void SendNotifyTone()
		{
		}

		public override int ProductFamilyID
		{
			get
			{
				return ConnectionData.InstrumentConfig.ProductFamilyID;
			}
		}

		public override bool CanQuickConnect
		{
			get
			{
				// Quick connect excludes an aid that is already in a fitting, while session
				// connect below accepts either state. Both are blocked during a settings reset.
				return ConnectionData.CanStartFitting && !ConnectionData.IsAlreadyInFitting && !IsResetSettingsInProgress;
			}
		}

		public override bool CanSessionConnect
		{
			get
			{
				return (ConnectionData.IsAlreadyInFitting || ConnectionData.CanStartFitting) && !IsResetSettingsInProgress;
			}
		}

		public override bool IsAlreadyInFitting
		{
			get
			{
				return ConnectionData.IsAlreadyInFitting;
			}
		}

		public override WirelessAidDiscoveryInfo WirelessDiscovery
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Wired aids report no battery data: level 0, voltage 0, state NA, and nothing critical or
		/// shown.
		/// </summary>
		public override int BatteryLevel
		{
			get { return 0; }
		}

		public override bool IsBatteryLevelCritical
		{
			get { return false; }
		}

		public override string BatteryLevelText
		{
			get { return string.Empty; }
		}

		public override double BatteryVoltage
		{
			get { return 0.0; }
		}

		public override BatteryState BatteryState
		{
			get { return BatteryState.NA; }
		}

		public override bool ShowBatteryVoltage
		{
			get { return false; }
		}

		public override string InstrumentAddress
		{
			get
			{
				return ConnectionData.InstrumentAddress;
			}
		}

		public override bool SupportsWirelessConfiguration
		{
			get
			{
				return ConnectionData.SupportsWirelessConfiguration;
			}
		}

		public override string PairedInstrumentAddress
		{
			get
			{
				return ConnectionData.PairedInstrumentAddress;
			}
		}

		/// <summary>
		/// The NFMI addresses, pairing, address flags and signal strengths are fixed, and their
		/// setters ignore input.
		/// </summary>
		public override int NFMIInstrumentAddress { get { return 0; } }
		public override int PairedNFMIInstrumentAddress { get { return 0; } }

		public override bool IsPaired { get { return false; } set { } }
		public override bool MustConnectUnsecured { get { return false; } }
		public override bool IsPublicAddress { get { return false; } }

		public override int SignalStrength { get { return 0; } }
		public override string SignalStrengthToolTip
		{
			get
			{
				return null;
			}
		}

		public override int SignalStrengthPaired
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}
		
		public override void UpdateConnectionData(IInstrumentConnectionData data)
		{
			// The ConnectionData setter already assigns AudiologyInstrumentConfig and raises the
			// change notifications, so the next line sets the same value again.
			ConnectionData = data;
			AudiologyInstrumentConfig = ConnectionData.InstrumentConfig;
		}
		public override void UpdateWirelessDiscovery(WirelessAidDiscoveryInfo info) { }

		public override bool IsCompatibleWith(IAudiologyIdentityMda identity,
			IFirmwareConfiguration firmwareConfig)
		{
			return ConnectionData.IsCompatibleWith(identity, firmwareConfig);
		}

		public override bool AreLiveAndSerializedFittingsCompatible(IOfficeSystemFitting fitting)
		{
			return _FittingProxy.AreLiveAndSerializedFittingsCompatible(this, fitting);
		}

		/// <summary>
		/// There are four gates in order. The aid must be able to start fitting, there must be a
		/// fitting instrument on this side, the instrument must be compatible with this aid's
		/// identity and firmware, and speech-in-noise support must be present here whenever the
		/// fitting instrument uses it.
		/// </summary>
		public override bool CanFitWithCurrentView
		{
			get
			{
				if (!ConnectionData.CanStartFitting)
				{
					return false;
				}

				IAudiologyInstrument fittingInstrument = _FittingProxy.GetFittingInstrumentForSide(Side);
				if (fittingInstrument == null)
				{
					// There must be a valid existing fitting instrument, as the app should not have this new client
					//	device unless fit while paired with another device
					return false;
				}

				// Check for fitting and firmware compatibility
				if (!ConnectionData.IsCompatibleWith(fittingInstrument.IdentityMDA, fittingInstrument.FirmwareConfig))
				{
					return false;
				}

				// Check for speech in noise
				if (fittingInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SpeechInNoise))
				{
					if (!ConnectionData.SupportsSpeechInNoise)
					{
						return false;
					}
				}

				return true;
			}
		}

		public override bool UsingDSLv5FittingFormula
		{
			get
			{
				return ConnectionData.UsingDSLv5FittingFormula;
			}
		}

		public override bool IsTierUpdateAvailable
		{
			get
			{
				// These flags read false, and the message reads empty, when no upgrade info is
				// available.
				return ConnectionData.FirmwareUpgradeInfo?.TierUpdateAvailable ?? false;
			}
		}
		public override bool IsProductUpgradeAvailable
		{
			get
			{
				return ConnectionData.FirmwareUpgradeInfo?.ProductUpgradeAvailable ?? false;
			}
		}

		public override bool IsFirmwareUpdateAvailable
		{
			get
			{
				return ConnectionData.FirmwareUpgradeInfo?.UpdateAvailable ?? false;
			}
		}

		public override bool IsFirmwareUpdateRequired
		{
			get
			{
				return ConnectionData.FirmwareUpgradeInfo?.UpdateRequired ?? false;
			}
		}

		public override bool IsCriticalFirmwareUpdateAvailable
		{
			get
			{
				return ConnectionData.FirmwareUpgradeInfo?.CriticalUpdate ?? false;
			}
		}

		public override string CriticalFirmwareUpdateMessage
		{
			get
			{
				return ConnectionData.FirmwareUpgradeInfo?.CriticalUpdateMessage ?? string.Empty;
			}
		}

		public override IFittingMdaV1 FittingMda
		{
			get
			{
				return ConnectionData.FittingMda;
			}
		}

		public override AudiologyInstrumentConfig InstrumentConfig
		{
			get
			{
				return ConnectionData.InstrumentConfig;
			}
		}

		public override string InstrumentNodeAddress
		{
			get
			{
				return ConnectionData.InstrumentAddress;
			}
		}

		public override void AssignSide(Side side)
		{
			// Set the side and inform the client device
			TrackData.TrackAidSideSwitched(ConnectionData.FittingMda.Side.GetSideString(false), 
				side.GetSideString(false), false);

			LogDebugInfo(String.Format(CultureInfo.InvariantCulture, "Switching aid side {0} to {1}",
				ConnectionData.FittingMda.Side.GetSideString(false), side.GetSideString(false), false));

			ConnectionData.FittingMda.Side = side;
			// FitTime is refreshed only when it is not the 1970-01-01 value. A fitting carrying
			// that value keeps it unchanged.
			if (ConnectionData.FittingMda.FitTime != new DateTime(1970, 1, 1, 0, 0, 0, 0))
			{
				ConnectionData.FittingMda.FitTime = DateTime.Now;
			}

			// The fitting data is written to non-volatile memory with ForceAll, so the new side is
			// stored on the instrument.
			WriteTransactionInstructions instructions = 
				new WriteTransactionInstructions(side, InstrumentContentTypes.FittingMda, 
				InstrumentWriteOptions.NonVolatile | InstrumentWriteOptions.ForceAll);

			IInstrumentWriteTransaction transaction = 
				CommsMgr.Agent.CaptureInstrumentWriteTransaction(instructions);

			CommsMgr.Agent.WriteTransaction(transaction);

			// After the write, the aid on the new side is marked to be disconnected.
			CommsMgr.SetForceAidDisconnect(side, true);
		}
		#endregion

		protected void LogDebugInfo(string text)
		{
			// The logger is looked up by runtime type, and messages are written at Info level with
			// a fixed class prefix.
			IBasicLog log = BasicLogManager.GetLogger(this.GetType());
			log.Info(String.Format(CultureInfo.InvariantCulture, "WiredDetectedAid: {0}", text));
		}

		/// <summary>
		/// Within this class, only the constructor assigns this; AssignSide uses it to reach the
		/// agent.
		/// </summary>
		public ICommunicationsMgr CommsMgr { get; private set; }

		public override string WirelessFrequencyText
		{
			get
			{
				return string.Empty;
			}
		}

		public override bool ShouldShowWirelessFrequencyText
		{
			get
			{
				// Wired detected aids are never paired
				return false;
			}
		}

		#region Private Data
		/// <summary>
		/// This stays null until the constructor assigns ConnectionData.
		/// </summary>
		private IInstrumentConnectionData _connectionData = null;

		#endregion 
	}
}
