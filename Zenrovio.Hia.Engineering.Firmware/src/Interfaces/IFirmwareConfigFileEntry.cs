namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Describes options needed to instantiate an instance of FirmwareData.
    /// </summary>
    public interface IFirmwareConfigFileEntry
    {
        /// <summary>
        /// Description concerning file that will not be programmatically utilized
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Path to firmware parameter definition(public+private) file.
        /// </summary>
        string ParameterDefinitionFile { get; }
        /// <summary>
        /// Path to firmware parameter private definition file.
        /// </summary>
        string ParameterPrivateDefinitionFile { get; }
        /// <summary>
        /// Monitor Definitions
        /// </summary>
        string MonitorDefinitions { get; }
        /// <summary>
        /// Path to file containing wireless-specific parameters.
        /// </summary>
        string WirelessParameterDefinitionFile { get; }
        /// <summary>
        /// Path to firmware image
        /// </summary>
        string FirmwareFilename { get; }
        /// <summary>
        /// Path to RAM test image
        /// </summary>
        string RamTestFilename { get; }
        /// <summary>
        /// Describes the firmware aggregation build slices(for example, normal, GoldenFFT, FI_Opt8k, FI_Opt16k, REM_Stimulus)
        /// </summary>
        string FirmwareDefinitionExtension { get; }
        /// <summary>
        /// Path to REM firmware image - can be the same as FirmwareFilename
        /// </summary>
        string REMFirmware { get; }
        /// <summary>
        /// Path to REM stimulus/diagnostics image to run - can be the same as FirmwareFilename
        /// </summary>
        string REMStimulus { get; }
        /// <summary>
        /// Path to REM firmware definition
        /// </summary>
        string REMFirmwareDefinition { get; }
        /// <summary>
        /// Path to verification firmware image
        /// </summary>
        string VerifyFirmware { get; }
        /// <summary>
        /// Path to Advanced REM firmware image
        /// </summary>
        string AdvancedREMFirmware { get; }
        /// <summary>
        /// Path to Advanced REM stimulus image
        /// </summary>
        string AdvancedREMStimulus { get; }
        /// <summary>
        /// Path to Advanced REM firmware definition
        /// </summary>
        string AdvancedREMFirmwareDefinition { get; }
        /// <summary>
        /// Path to subjective space firmware definition
        /// </summary>
        string SubjectiveSpaceFirmwareDefinition { get; }
    }
}
