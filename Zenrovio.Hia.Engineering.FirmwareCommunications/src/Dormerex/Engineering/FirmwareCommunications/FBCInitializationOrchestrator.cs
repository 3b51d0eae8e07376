using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Data;

/// <summary>
/// Declared outside any namespace, so it is in the global namespace. The values are explicit
/// indices that the firmware matches.
/// </summary>
public enum FBCi_Version_enum
{
    FBCi_VERSION_TD_DIR = 0,
    FBCi_VERSION_WOLA_DIR_2_10 = 1,
    FBCi_VERSION_WOLA_DIR_2_20 = 2
}

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// Stages in the order they happen, carried in progress events.
    /// </summary>
    public enum FBCInitProgressIDs
    {
        InitializingAid = 0,
        PerformingFBCInitialization = 1,
        ReadingFBCInitResults = 2,
        GeneratingFBCInitFilter = 3,
        SavingFBCInitFilter = 4
    }

    /// <summary>
    /// The FBC Initialization process was moved into this class.  The purpose of this is to make an abstraction layer that 
    /// can isolate family specific functionality such as firmware specific regions (program or memory) from the common
    /// orchestration of these instruments.
    /// </summary>
    public interface IFBCInitializationOrchestrator
    {
        event FBCInitProgressEventHandler ProgressEvent;

        /// <summary>
        /// Run the method and populate the feedback canceller coefficients laying in waiting until the next download.
        /// </summary>
        /// <param name="leftInstrumentHandle">The HAMD Instrument handle of the left instrument</param>
        /// <param name="leftFirmwareDefinition">the firmware definition for the left target</param>
        /// <param name="rightInstrumentHandle">The HAMD Instrument handle of the right instrument</param>
        /// <param name="rightFirmwareDefinition">the firmware definition for the right target</param>
        /// <param name="firmwareProtocol">firmware protocol used to call this operation does not need to be the same object as the firmwareprotocol in the firmware definition</param>
        /// <param name="frontMicResponseOverride">array of 126 floats to replace the standard Fme response</param>
        /// <param name="rearMicResponseOverride">array of 126floats to replace the standard Fmi response</param>  
        void Run(InstrumentHandle leftInstrumentHandle, IFirmwareData leftFirmwareDefinition,
            InstrumentHandle rightInstrumentHandle, IFirmwareData rightFirmwareDefinition,
            IFirmwareProtocol firmwareProtocol,
             double[] frontMicResponseOverride = null, double[] rearMicResponseOverride = null);

        /// <summary>
        /// Requests that a running Run stop.
        /// </summary>
        void CancelOperation();
    }
}
