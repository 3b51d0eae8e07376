using System;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Interface for Instrument Connection Data
    /// </summary>
    public interface IInstrumentConnectionData
    {
        /// <summary>
        /// Gets whether or not the requested instrument is already part of a fitting.
        /// </summary>       
        bool IsAlreadyInFitting { get; }

        /// <summary>
        /// Gets whether or not this instrument's status is CanStartFitting.
        /// </summary>
        bool CanStartFitting { get; }

        /// <summary>
        /// Gets whether or not this instrument's read is complete.
        /// </summary>
        bool IsReadComplete { get; }

        /// <summary>
        /// Gets known to be connected wired Piccolo device or null if not connected wired Piccolo.
        /// </summary>
        Nullable<Boolean> IsKnownToBeConnectedWiredPiccoloDevice { get; }

        /// <summary>
        /// Gets the AudiologyInstrumentConfig (Header Data Module) of the connected instrument.
        /// </summary>
        AudiologyInstrumentConfig InstrumentConfig { get; }

        /// <summary>
        /// Gets the firmware configuration of the connected instrument.
        /// </summary>
        IFirmwareConfiguration FirmwareConfig { get; }

        /// <summary>
        /// Gets the firmware upgrade info of the connected instrument.
        /// </summary>
        HAFirmwareFieldUpgradeInfo FirmwareUpgradeInfo { get; }

        /// <summary>
        /// Gets the serial number of the connected instrument.
        /// </summary>
        String SerialNumber { get; }

        /// <summary>
        /// Gets whether the connected instrument can be fit with the DSL v5 formula.
        /// </summary>
        bool UsingDSLv5FittingFormula { get; }

        /// <summary>
        /// Gets the Fitting Metadata Association of the connected instrument.
        /// </summary>
        IFittingMdaV1 FittingMda { get; }

        /// <summary>
        /// Gets the Audiology Identity Metadata Association of the connected instrument.
        /// </summary>
        IAudiologyIdentityMdaV1 AudiologyIdentityMda { get; }

        /// <summary>
        /// Determines if the connected instrument is compatbile
        /// with the given Identity and firmware.
        /// </summary>
        /// <param name="identityMDA">Instrument Identity Metadata Association</param>
        /// <param name="firmwareConfig">Firmware Configuration</param>
        /// <returns>True when compatible, False otherwise.</returns>
        bool IsCompatibleWith(IAudiologyIdentityMda identityMDA, IFirmwareConfiguration firmwareConfig);

        /// <summary>
        /// Gets the address of the connected instrument.
        /// </summary>
        String InstrumentAddress { get; }

        /// <summary>
        /// Gets or sets the address of the instrument paired to this instrument.
        /// </summary>
        String PairedInstrumentAddress { get; set; }

        /// <summary>
        /// Gets or sets the address of the instrument paired to this instrument wirelessly (e2e).
        /// </summary>
        String E2EPairedAddress { get; set; }              

        /// <summary>
        /// Gets a value indicating whether this instrument supports wireless configuration.
        /// </summary>
        bool SupportsWirelessConfiguration { get; }

        /// <summary>
        /// Gets a value indicating whether this instrument supports BSN.
        /// </summary>
        bool SupportsSpeechInNoise { get; }

        /// <summary>
        /// Gets a value indicating whether this aid provided an error on an initial read and therefore chose not to connect.
        /// </summary>
        bool UnableToReadInstrument { get; }

        /// <summary>
        /// Returns the value of ConanAgent.IsWirelessConnected().
        /// Note: For Piccolo the value will always be false if the instrument is not an AudiologyInstrument.
        /// </summary>
        Boolean IsConnected { get; }

        /// <summary>
        /// Gets a value indicating whether or not we are starting a new fitting (True) or just need to do a Read to create the fitting (False).
        /// </summary>
        bool StartNewFittingWithConnectedInstrument(FittingType fittingType);

        /// <summary>
        /// Gets or sets whether to listen to the SerializationCompleted event for the main MDAs.
        /// </summary>
        Boolean IgnoreFittingDataChangedEvent { get; set; }

        /// <summary>
        /// Communications Link Instrument (CommsLinkInstrument) of the connected aid.
        /// </summary>
        IAudiologyInstrument AudiologyInstrument { get; }

        /// <summary>
        /// Gets whether the instrument was paired to an instrument assigned to the OfficeSystem patient.
        /// Returns true if we did not attempt to pair it with a different address. Otherwise - false if we tried to pair it with a different address.
        /// </summary>
        Boolean IsPairedInstrumentAddressValid { get; }

        /// <summary>
        /// Sets the Bluetooth pairing address and serial number.
        /// </summary>
        /// <param name="pairedBluetoothAddress">The Bluetooth address of the paired instrument.</param>
        /// <param name="pairedSerialNumber">The serial number of the paired instrument.</param>
        void SetBluetoothPairingInfo(String pairedBluetoothAddress, String pairedSerialNumber);

        /// <summary>
        /// Indicates if another instrument's connection data is paired with this aid.
        /// </summary>
        /// <param name="otherInstrumentConnectionData">Another IInstrumentConnectionData to compare with this one.</param>
        /// <returns>Whether the two IInstrumentConnectionData are paired.</returns>
        Boolean IsPairedWith(IInstrumentConnectionData otherInstrumentConnectionData);
    }
}
