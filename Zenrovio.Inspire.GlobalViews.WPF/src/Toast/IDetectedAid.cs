/*
 * Describes one detected aid: its side, selection state, identity and firmware details, battery
 * and signal readings, pairing addresses and fitting capabilities. It extends IAid and
 * ICheckSessionCompatibility. UpdateConnectionData and UpdateWirelessDiscovery feed it new data,
 * and IsSelectedChanged reports selection changes.
 */
using System;
using System.Drawing;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public interface IDetectedAid : IAid,
        ICheckSessionCompatibility
    {
        bool IsSideValid { get; }

        /// <summary>
        /// Side is settable while IsSideValid is reported separately, so a Side value can be
        /// present while validity says otherwise.
        /// </summary>
        Side Side { get; set; }

        bool IsSelected { get; set; }

        bool WasDiscoveredMostRecent { get; set; }

        bool IsTierUpdateAvailable { get; }

        bool IsProductUpgradeAvailable { get; }

        bool IsFirmwareUpdateAvailable { get; }

        bool IsCriticalFirmwareUpdateAvailable { get; }

        string CriticalFirmwareUpdateMessage { get; }

        bool IsFirmwareUpdateRequired { get; }

        bool IsResetSettingsInProgress { get; set; }

        bool IsBleNonvolatileMemoryCorrupted { get; set; }

        ProgrammerType ProgrammerType { get; set; }

        CrosBiCrosDeviceType CrosType { get; }

        string DisplayName { get; }

        bool IsWired { get; }

        Image InstrumentImage { get; }

        string PatientName { get; }

        bool HasPatientName { get; }

        string HearingAidName { get; }

        string HearingAidMatrix { get; }

        string SerialNumber { get; }

        string FirmwareVersion { get; }

        DateTime LastDetected { get; set; }

        AudiologyInstrumentConfig InstrumentConfig { get; }


        /// <summary>
        /// Battery data appears four ways: an integer level, its text, a voltage as a double, and
        /// the BatteryState enum, whose zero default is NA.
        /// </summary>
        int BatteryLevel { get; }

        string BatteryLevelText { get; }

        double BatteryVoltage { get; }

        BatteryState BatteryState { get; }


        bool ShowBatteryVoltage { get; }


        int SignalStrength { get; }


        int SignalStrengthPaired { get; set; }

        void SendNotifyTone();

        bool IsAlreadyInFitting { get; }


        bool IsStandardProduct { get; }


        bool IsPaired { get; set; }


        /// <summary>
        /// Addresses come in two forms, strings for the instrument, its node and its pair, and
        /// integers for the NFMI address and its pair.
        /// </summary>
        string InstrumentAddress { get; }


        string InstrumentNodeAddress { get; }


        string PairedInstrumentAddress { get; }


        int NFMIInstrumentAddress { get; }


        int PairedNFMIInstrumentAddress { get; }


        bool IsPairInFitting { get; set; }


        bool IsRightLinkedAid { get; }


        bool IsLeftLinkedAid { get; }


        bool WasFittingStarted { get; set; }

        bool SupportsWirelessConfiguration { get; }


        bool IsPresentTonePlaying { get; set; }

        void OnPresentToneComplete();


        bool CanPresentTone { get; set; }

        bool CanResetSide { get; set; }

        bool IsRechargeable { get; }

        void UpdateConnectionData(IInstrumentConnectionData data);

        void UpdateWirelessDiscovery(WirelessAidDiscoveryInfo info);

        event EventHandler<DetectedAidIsSelectedEventArgs> IsSelectedChanged;

        void SetSelectedNoEvents(bool selected);

        /// <summary>
        /// showDialog defaults to true, so a call that passes only isSelected gets the dialog
        /// behaviour unless false is given explicitly.
        /// </summary>
        void SetIsSelected(bool isSelected, bool showDialog = true);


        bool ShowName { get; set; }


        int ProductFamilyID { get; }


        bool CanSessionConnect { get; }


        bool CanQuickConnect { get; }


        bool CanFitWithCurrentView { get; }


        bool UsingDSLv5FittingFormula { get; }


        IFittingMdaV1 FittingMda { get; }



        bool IsDemoUnit { get; }


        bool IsPiccoloAid { get; }

        /// <summary>
        /// This overload takes only the fitting. The proxy's AreLiveAndSerializedFittingsCompatible
        /// also takes an ICheckSessionCompatibility, which this interface extends, so a detected
        /// aid can be passed there directly.
        /// </summary>
        bool AreLiveAndSerializedFittingsCompatible(IOfficeSystemFitting fitting);
    }
}
