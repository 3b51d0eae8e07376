using System.Xml;

using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Wireless discovery data area of the device.
    /// </summary>
    public interface IWirelessDiscoveryMda : IManufacturerDataArea
    {
        #region Wire Manipulation
        /// <summary>
        /// WriteXmlForUndo and DeserializeIntoForUndo are a pair used for undo, and each must read
        /// what the other writes.
        /// </summary>
        void WriteXmlForUndo(XmlWriter writer);
        void DeserializeIntoForUndo(XmlReader reader);

        #endregion

        #region Gets/Sets

        /// <summary>
        /// Layout version of this data area.
        /// </summary>
        int Version { get; set; }

        /// <summary>
        /// Product Line ID to identify the hearing instrument
        /// </summary>
        int ProductLineId { get; set; }

        /// <summary>
        /// Gets or sets the matrix peak output.
        /// </summary>
        int MatrixPeakOutput { get; set; }

        /// <summary>
        /// Gets or sets the matrix gain.
        /// </summary>
        int MatrixGain { get; set; }

        /// <summary>
        /// Gets or sets the matrix slope.
        /// </summary>
        string MatrixSlope { get; set; }

        /// <summary>
        /// HI Style
        /// </summary>
        int StyleId { get; set; }

        /// <summary>
        /// Length of the serial number.
        /// </summary>
        int SerialNumberLength { get; set; }
        /// <summary>
        /// The serial number string.
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Product Family
        /// </summary>
        int ProductFamilyId { get; set; }

        /// <summary>
        /// Product Group
        /// </summary>
        int DesignGroupId { get; set; }

        /// <summary>
        /// Identifies the circuit feature package.
        /// </summary>
        int CircuitFeaturePackageId { get; set; }

        /// <summary>
        /// Side
        /// </summary>
        Side Side { get; set; }

        /// <summary>
        /// The four parts together form the firmware version, major first.
        /// </summary>
        int FirmwareVersionMajor { get; set; }
        int FirmwareVersionMinor { get; set; }
        int FirmwareVersionBuild { get; set; }
        int FirmwareVersionRevision { get; set; }

        /// <summary>
        /// Customer Name
        /// </summary>
        string CustomerName { get; set; }

        /// <summary>
        /// Determines if the AutoPath UI is shown.
        /// </summary>
        int ShowAutoPathUI { get; set; }

        /// <summary>
        /// Related fitting formula enum
        /// </summary>
        int FittingFormulaID { get; set; }

        /// <summary>
        /// Character representation of the starcom pairing address.
        /// </summary>
        string PairStarcomAddress { get; set; }

        /// <summary>
        /// Whether or not a firmware update is in progress
        /// </summary>
        bool FFUInProgress { get; set; }

        /// <summary>
        /// Firmware version ID
        /// </summary>
        int FirmwareID { get; set; }

        /// <summary>
        /// Effectively the fitting engines firmware version
        /// </summary>
        int FittingBreakingVersion { get; set; }

        /// <summary>
        /// Effectively the fitting engines firmware version
        /// </summary>
        int FittingCompatibleVersion { get; set; }

        /// <summary>
        /// The platform to which this device belongs. Platforms are sets of unique
        /// firmware and hardware.
        /// </summary>
        int PlatformID { get; set; }

        /// <summary>
        /// Identifies a breaking change between firmware platform releases, 
        /// not to be confused with firmware versions (although they might seem
        /// related), which are independent from firmware platform versions.
        /// </summary>
        int PlatformVersion { get; set; }
        /// <summary>
        /// The members below are read-only and describe the device.
        /// </summary>
        bool AllowedToBeReadByAnyZenrovioInspire { get; }
        string DeviceID { get; }
        int AppId { get; }
        CrosBiCrosDeviceType CrosBiCrosDeviceType { get; }

        /// <summary>
        /// Identifies whether or not a reset-to-factory-settings
        /// is in progress after serial number has been set.
        /// </summary>
        bool IsResetSettingsInProgress { get; set; }

        /// <summary>
        ///	Determines if the hearing aid is a demo unit i.e. that it has had no fitting data set and it has
        ///	no serial number assigned. This flag is used to determine if the user needs to be prompted to initialize the unit.
        /// </summary>
        bool IsDemoUnit { get; set; }

        /// <summary>
        /// Determines if the device is branded by the suite.
        /// </summary>
        bool IsBrandedBySuite { get; set; }

        /// <summary>
        /// Determines if the device is a heart rate receiver.
        /// </summary>
        bool IsHeartRateReceiver { get; set; }

        /// <summary>
        /// Determines if the attached hearing aid is a bluetooth aid.
        /// </summary>
        bool IsBluetooth { get; }

        /// <summary>
        /// NFMI addresses of this instrument and of the instrument it is paired with.
        /// </summary>
        int NFMIInstrumentAddress { get; }
        int PairedNFMIInstrumentAddress { get; }

        /// <summary>
        /// Code of the hybrid circuit.
        /// </summary>
        string HybridCircuitCode { get; }

        #endregion
    }
}
