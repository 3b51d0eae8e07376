using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Flags enum where each plain content takes one bit, the Nth identifier mapping to bit N-1,
    /// for example Memory1Parameters is 16, bit 4, and identifier 5. Only 64 bits fit in the ulong,
    /// so contents past SubjectiveSpaceData have no bit here.
    /// </summary>
    [Flags]
    public enum InstrumentContentTypesOld : ulong
    {
        None = 0,
        FittingMda = 1,
        AudiologyIdentityMda = 2,
        EngineeringIdentityMda = 4,
        GlobalParameters = 8,
        Memory1Parameters = 16,
        Memory2Parameters = 32,
        Memory3Parameters = 64,
        Memory4Parameters = 128,
        DataLogParameters = 256,
        CalibrationParameters = 512,
        DataLogControlParameters = 1024,
        UserCalibration2Parameters = 2048,
        FittingSoftwareData = 4096,
        SystemPrivateParameters = 8192,
        AlgorithmControlArea_A = 16384,
        ResponseShaping = 32768,
        CriticalBlock_A = 65536,
        CalibrationModeControl_A = 131072,
        CalibrationModeControl_B = 262144,
        ReceiverLinearity = 524288,
        UserCalibration2ParametersRAM = 1048576,
        DataLogControlParametersRAM = 2097152, 
        UserCalibrationParameters = 4194304,
        HybridParameters = 8388608,
        WriteArtifact = 16777216,
        ManualReceiverCalibration = 33554432,
        WriteArtifactDir = 67108864,
        ParamSetVersion = 134217728,
        RealEarMeasurementData = 268435456,
        SelfDiagnosisData = 536870912,
        FollowUpTimeData = 1073741824,
        /// <summary>
        /// The value 2147483648 lies past the int range, and that is why the enum needs a ulong
        /// base.
        /// </summary>
        VoiceNotificationDirectory = 2147483648,
        VoiceNotificationWaveData = 4294967296,
        VirtualMemoryRange01 = 8589934592,
        AcousticDamperResponseShaping = 17179869184,
        FirmwareFieldUpdate = 34359738368,
        WirelessDiscoveryMda = 68719476736,
        WirelessMda = 137438953472,
        Memory5Parameters = 274877906944,
        VirtualMemoryRange02 = 549755813888,
        VirtualMemoryRange03 = 1099511627776,
        VirtualMemoryRange04 = 2199023255552,
        VirtualMemoryRange05 = 4398046511104,
        VirtualMemoryRange06 = 8796093022208,
        VirtualMemoryRange07 = 17592186044416,
        VirtualMemoryRange08 = 35184372088832,
        MicAndRecvrCalibExtensionData = 70368744177664,
        ActiveMemory = 140737488355328,
        FBCMSGData = 281474976710656,
        FittingMda_EEPROM = 562949953421312,
        AudiologyIdentityMda_EEPROM = 1125899906842624,
        FBCStaticFilters = 2251799813685248,
        OCLMaxThresholdParameters = 4503599627370496,
        VoiceOCLNotificationDirectory = 9007199254740992,

        Wireless_Configuration = 18014398509481984,
        WirelessE2EPeerAddrPublic = 36028797018963968,
        WirelessLinkedRemoteAddrPublic = 72057594037927936,
        WirelessRxMulticastAddrPublic = 144115188075855872,
        
        // This is not part of the firmware.
        // It's simply a normal 64-bit integer
        // that is used to store values.
        SubjectiveSpaceData = 288230376151711744,

        // Notes: In the past except for the All contents the below enumerated values has 
        // one bit reserved to denote a particular parameter which has to be transferred. 
        // Now these enumerated values is used for the purpose of recognizing a group of operations. 
        // Consider this enumeration as operation identifier and not as any contents identifier.
        // This helps in finding if a particular operation has to be done depending on the flag.
        // This is a design change from content based operations to operation based content.
        InitialFittingParameters = ( GlobalParameters | Memory1Parameters ),
        /// <summary>
        /// This literal is not an OR of the named members, so changes to other bits never change
        /// it; any test against it has to use the number as written.
        /// </summary>
        TatraCriticalBlock_A = 87960930222088,
        /// <summary>
        /// Groups below mark an operation, not a single block. A test like (x &amp;
        /// FittingParameters) != 0 also fires for plain Memory1Parameters, so compare against the
        /// whole mask when an exact match is meant.
        /// </summary>
        FittingParameters = ( GlobalParameters | Memory1Parameters | Memory2Parameters | Memory3Parameters | Memory4Parameters ),
        TwoMemoryFittingParameters = ( GlobalParameters | Memory1Parameters | Memory2Parameters ),
        // If this flag is set, we know to NOT process the On-loaded gain values from the receiver calibration params!
        // We should default the Full-On Gains to match the most recently programmed To Target Gain values, or if
        // NO previous Fitting occurred, it should default to 25dB, as before system update.
        // Each memory that was *NOT* programmed will default to 25dB Full-On Gain
        TestModeSetToFullOnGain = ( FittingMda | GlobalParameters | Memory1Parameters ),
        //Note:this non exist Content is added for operation classification
        AllMdas = ( FittingMda | AudiologyIdentityMda | EngineeringIdentityMda ),
        /// <summary>
        /// Holds AllMdas, so setting AllData sets all three MDA bits as well.
        /// </summary>
        AllData = ( AllMdas | GlobalParameters | Memory1Parameters | Memory2Parameters | Memory3Parameters | Memory4Parameters |
        DataLogParameters | DataLogControlParameters ),
        TatraAllEEPROMData = ( AllMdas | GlobalParameters | Memory1Parameters | Memory2Parameters | Memory3Parameters | Memory4Parameters |
        Memory5Parameters ),
        /// <summary>
        /// The same as TatraAllEEPROMData plus the two wireless MDAs.
        /// </summary>
        Tatra2AllEEPROMData = ( AllMdas
                | GlobalParameters
                | Memory1Parameters
                | Memory2Parameters
                | Memory3Parameters
                | Memory4Parameters
                | Memory5Parameters
                | WirelessDiscoveryMda
                | WirelessMda ),
        // This is not the combination of InitialFittingParameters | FittingSoftwareData as expected.
        // Consult the fitting software developers.
        // Note:this non exist Content is added for operation classification
        AllFittingData = ( FittingMda | GlobalParameters | Memory1Parameters | Memory2Parameters | Memory3Parameters | Memory4Parameters |
        RealEarMeasurementData | FollowUpTimeData | VoiceNotificationDirectory | AcousticDamperResponseShaping |
        Wireless_Configuration | WirelessE2EPeerAddrPublic | WirelessLinkedRemoteAddrPublic | WirelessRxMulticastAddrPublic ),
        /// <summary>
        /// This drops VoiceNotificationDirectory and the four wireless bits from AllFittingData.
        /// </summary>
        UTRoxoAllFittingData = ( FittingMda | GlobalParameters | Memory1Parameters | Memory2Parameters | Memory3Parameters | Memory4Parameters |
        RealEarMeasurementData | FollowUpTimeData | AcousticDamperResponseShaping ),

        // THere are minor changes between AllFittingData between tatra and Tatra2. Ideally we should have seperated this out for 
        // eeprom and RAM operations but we are just over engineering the whole design. 
        UTTatraAllFittingData = ( FittingMda | GlobalParameters 
                                          | Memory1Parameters 
                                          | Memory2Parameters 
                                          | Memory3Parameters 
                                          | Memory4Parameters 
                                          | RealEarMeasurementData 
                                          | FollowUpTimeData 
                                          | VoiceNotificationDirectory 
                                          | VirtualMemoryRange07 
                                          | MicAndRecvrCalibExtensionData 
                                          | Wireless_Configuration ),

        /// <summary>
        /// Only memories 1 and 2 are included, for instruments with two memories.
        /// </summary>
        AllFittingDataForTwoMemoryDevices = ( FittingMda | GlobalParameters | Memory1Parameters | Memory2Parameters ),
        //Note:this non exist Content is added for operation classification
        AllDataLog = ( DataLogParameters | DataLogControlParameters ),
        /// <summary>
        /// Both calibration mode control blocks, A and B, are handled as one unit.
        /// </summary>
        CalibrationModeControl = ( CalibrationModeControl_A | CalibrationModeControl_B ),

        //Note:this two non exist Contents are added for Engineering branding classification
        Branding = ( AllMdas | GlobalParameters | Memory1Parameters | Memory2Parameters | Memory3Parameters | Memory4Parameters |
        CalibrationParameters | SystemPrivateParameters | ResponseShaping | UserCalibration2ParametersRAM | DataLogControlParametersRAM |
        ParamSetVersion | RealEarMeasurementData ),
        /// <summary>
        /// Over Branding this adds DataLogParameters, ReceiverLinearity, SelfDiagnosisData and
        /// Memory5Parameters, and drops ResponseShaping.
        /// </summary>
        TatraBranding = ( AllMdas | GlobalParameters | Memory1Parameters | Memory2Parameters | Memory3Parameters | Memory4Parameters |
        DataLogParameters | CalibrationParameters | SystemPrivateParameters | ReceiverLinearity | UserCalibration2ParametersRAM |
        DataLogControlParametersRAM | ParamSetVersion | RealEarMeasurementData | SelfDiagnosisData | Memory5Parameters ),
        /// <summary>
        /// TatraBranding plus WirelessDiscoveryMda and WirelessMda.
        /// </summary>
        Tatra2Branding = (
                AllMdas
                | GlobalParameters
                | Memory1Parameters
                | Memory2Parameters
                | Memory3Parameters
                | Memory4Parameters
                | DataLogParameters
                | CalibrationParameters
                | SystemPrivateParameters
                | ReceiverLinearity
                | UserCalibration2ParametersRAM
                | DataLogControlParametersRAM
                | ParamSetVersion
                | RealEarMeasurementData
                | SelfDiagnosisData
                | Memory5Parameters
                | WirelessDiscoveryMda
                | WirelessMda ),

        //Not all fields that are currently part of this group actually exist on the instrument
        VoiceNotificationSet = ( VoiceNotificationDirectory | VoiceNotificationWaveData ),
        /// <summary>
        /// A literal equal to SelfDiagnosisData | FollowUpTimeData, bits 29 and 30.
        /// </summary>
        VirtualMemoryRange01Content = 0x60000000,

        //Note:this non exist Contents is added for operation classification
        VirtualMemoryRange02Content = ( Memory2Parameters | Memory3Parameters | Memory4Parameters ),
        /// <summary>
        /// VirtualMemoryRange02Content with Memory5Parameters added.
        /// </summary>
        VirtualMemoryRange03Content = ( Memory2Parameters | Memory3Parameters | Memory4Parameters | Memory5Parameters ),
        EEPROM_VirtualMemoryRange04Content = ( DataLogParameters | DataLogControlParameters ),
    }
}
