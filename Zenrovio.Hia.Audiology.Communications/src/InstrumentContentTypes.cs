using System.Collections;

/*
 * \file      InstrumentContentTypes.cs
 *
 * \brief     Defines static readonly types for all valid HIA instrument content and provides methods for converting them to a bit array.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Defines static readonly types for all valid HIA instrument content and provides methods for converting them to a bit array.
    /// </summary>
    /// <revision date="11/23/2009">Initial version</revision>
    /// <revision date="11/24/2009">
    /// Added functionality to compare and manipulate the ContentFlags - Or, And, Xor, and Complement.
    /// </revision>
    /// <revision date="03/09/2010">Optimized for Hardware refactoring</revision>
    /// <revision date="08/12/2010">Added DataLogControlParametersRAM, UserCalibrationParametersRAM</revision>
    /// <revision date="09/30/2010">Added system ContentTypes to specify parameters that are not memory-specific but just part of the algorithm.</revision>
    /// <revision date="02/20/2012">Added AllFittingDataForTwoMemoryDevices</revision>
    /// <revision date="11/14/2012">Fixed overloads of arithmetic operators to handle null parameters</revision>
    /// <revision date="03/28/2012">Added Tatra fields - DataLog Header, AlgorithmControlArea_A/B and CalCBs</revision>
    /// <revision date="07/24/2013">Added ENG MDA+ fields - Memory_6</revision>
    /// <revision date="10/30/2013">Added Tatra2 based fields - WirelessMda </revision>
    /// <revision date="02/13/2014">Added WirelessMda</revision>
    /// <revision date="01/12/2015">Added Tesla specific fields </revision>
    /// <revision date="01/20/2016">Added Turing specific fields </revision>
    /// <revision date="04/21/2016">Added ReceiverLinearity to ContentTypes, Added RealEarMeasurementData to AllFittingData,AllFittingDataForTwoMemoryDevices,Branding, To side-step the degrade flow for RIE and Tatra ,Added Data Logging to Tatra </revision>
    /// <revision date="01/03/2018">Added Faraday specific fields</revision> 
    public class InstrumentContentTypes
    {
        /// <summary>
        /// Initializes a new instance of InstrumentContentTypes.
        /// </summary>
        public InstrumentContentTypes()
        {
            // This sets up an all-clear array of full length, which is the empty set the operators
            // start from.
            SetFlags(InstrumentContentIdentifiers.None);
        }

        /// <summary>
        /// Initializes a new instance of InstrumentContentTypes with the bit of a single content type set.
        /// </summary>
        /// <param name="contentID">Instrument content identifier specifying a content type.</param>
        public InstrumentContentTypes(InstrumentContentIdentifiers contentID)
        {
            #region REQUIRE

            #endregion

            // An identifier at or above MaxIdentifiers is not stored, and this instance stays
            // empty.
            SetFlags(contentID);

            #region ENSURE

            #endregion
        }

        /// <summary>
        /// Private Method used to set the bits that corresponds to the ContentIdentifiers.
        /// </summary>
        /// <param name="contentID">Instrument content identifier specifying a content type.</param>
        private void SetFlags(InstrumentContentIdentifiers contentID)
        {// Private
            // Every instance gets a fresh array of MaxIdentifiers bits. The operators and == rely
            // on all instances having this same length.
            _contentFlags = new BitArray((int)InstrumentContentIdentifiers.MaxIdentifiers, false);
            // None sets no bit, so the array stays all clear.
            if (contentID != InstrumentContentIdentifiers.None)
            {
                // An identifier at or above MaxIdentifiers cannot be stored. It is only written to
                // the console, and the instance is left empty instead of throwing.
                if ((int)contentID >= (int)InstrumentContentIdentifiers.MaxIdentifiers)
                {
                    System.Console.WriteLine("ContentID {0} exceeds limits of bitArray {1}", contentID, InstrumentContentIdentifiers.MaxIdentifiers);
                    return;
                }
                // One bit per content type, at the index given by the identifier's numeric value.
                _contentFlags.Set((int)contentID, true);
            }
        }

        /// <summary>
        /// Gets the flags for content types specified.
        /// </summary>
        public BitArray ContentFlags
        {
            // This returns the live array, not a copy. Changing it changes this instance, and the
            // operators build on that by writing into their fresh result.
            get { return _contentFlags; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing no meaningful content type.
        /// </summary>
        public static InstrumentContentTypes None
        {
            // Each read builds a new instance. A caller can change the ContentFlags it gets back
            // without affecting later reads of the same property.
            get { return new InstrumentContentTypes(); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware fitting MDA content type.
        /// </summary>
        public static InstrumentContentTypes FittingMda
        {
            // Like every single-type property below, this builds a new instance with exactly one
            // bit set.
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.FittingMda); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware Audiology Identity MDA content type.
        /// </summary>
        public static InstrumentContentTypes AudiologyIdentityMda
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AudiologyIdentityMda); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware Engineering Identity MDA content type.
        /// </summary>
        public static InstrumentContentTypes EngineeringIdentityMda
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.EngineeringIdentityMda); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware global parameters content type.
        /// </summary>
        public static InstrumentContentTypes GlobalParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.GlobalParameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware memory 1 fitting parameters content type.
        /// </summary>
        public static InstrumentContentTypes Memory1Parameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.Memory1Parameters); }
        }
        
        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware memory 2 fitting parameters content type.
        /// </summary>
        public static InstrumentContentTypes Memory2Parameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.Memory2Parameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware memory 3 fitting parameters content type.
        /// </summary>
        public static InstrumentContentTypes Memory3Parameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.Memory3Parameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware memory 4 fitting parameters content type.
        /// </summary>
        public static InstrumentContentTypes Memory4Parameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.Memory4Parameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware data log parameters content type.
        /// </summary>
        public static InstrumentContentTypes DataLogParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.DataLogParameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware calibration parameters content type.
        /// </summary>
        public static InstrumentContentTypes CalibrationParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.CalibrationParameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware data log control parameters content type.
        /// </summary>
        public static InstrumentContentTypes DataLogControlParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.DataLogControlParameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware user calibration 2 fitting parameters content type.
        /// </summary>
        public static InstrumentContentTypes UserCalibration2Parameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.UserCalibration2Parameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware Fitting width and Response per memory type.
        /// </summary>
        public static InstrumentContentTypes FittingSoftwareData
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.FittingSoftwareData); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware System Private Parameters Block.
        /// </summary>
        /// <remarks>
        /// This ContentType is used for several system information parameters that was previously
        /// part of the Global parameters.  A separate ContentType was created so that the parameters
        /// would not be duplicated once for every memory.  In this new block is:
        /// Number of memories - approved for MEA in a hyper static block.
        /// Transducer type - set to OEM for testing purpose.
        /// Hardware level - private
        /// Software level - private
        /// Hardware file revision - should be private
        /// Hardware file header - should be private
        /// </remarks>
        public static InstrumentContentTypes SystemPrivateParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.SystemPrivateParameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware AlgorithmControlArea_A content type.
        /// </summary>
        public static InstrumentContentTypes AlgorithmControlArea_A
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AlgorithmControlArea_A); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware ResponseShaping content type.
        /// </summary>
        public static InstrumentContentTypes ResponseShaping
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.ResponseShaping); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware CriticalBlock content type.
        /// </summary>
        public static InstrumentContentTypes CriticalBlock_A
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.CriticalBlock_A); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware CalibrationModeControl_A content type.
        /// </summary>
        public static InstrumentContentTypes CalibrationModeControl_A
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.CalibrationModeControl_A); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware CalibrationModeControl_B content type.
        /// </summary>
        public static InstrumentContentTypes CalibrationModeControl_B
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.CalibrationModeControl_B); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware ReceiverLinearity content type.
        /// </summary>
        public static InstrumentContentTypes ReceiverLinearity
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.ReceiverLinearity); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware User Calibration 2 Parameters content type.
        /// </summary>
        public static InstrumentContentTypes UserCalibration2ParametersRAM
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.UserCalibration2ParametersRAM); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware Data Log Control Parameters content type.
        /// </summary>
        public static InstrumentContentTypes DataLogControlParametersRAM
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.DataLogControlParametersRAM); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware User Calibration Parameters content type.
        /// </summary>
        public static InstrumentContentTypes UserCalibrationParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.UserCalibrationParameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware Hybrid Parameters content type.
        /// </summary>
        public static InstrumentContentTypes HybridParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.HybridParameters); }
        }
        
        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware WriteArtifact content type.
        /// </summary>
        public static InstrumentContentTypes WriteArtifact
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.WriteArtifact); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware ManualReceiverCalibration content type.
        /// </summary>
        public static InstrumentContentTypes ManualReceiverCalibration
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.ManualReceiverCalibration); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware WriteArtifactDir content type.
        /// </summary>
        public static InstrumentContentTypes WriteArtifactDir
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.WriteArtifactDir); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware Parameter Set Version information.
        /// </summary>
        public static InstrumentContentTypes ParamSetVersion
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.ParamSetVersion); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware RealEarMeasurementData information.
        /// </summary>
        public static InstrumentContentTypes RealEarMeasurementData
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.RealEarMeasurementData); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware SelfDiagnosisData content type.
        /// </summary>
        public static InstrumentContentTypes SelfDiagnosisData
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.SelfDiagnosisData); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware FollowUpTimeData content type.
        /// </summary>
        public static InstrumentContentTypes FollowUpTimeData
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.FollowUpTimeData); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing beSoundClear or cSound sound set dictionary content type.
        /// </summary>
        public static InstrumentContentTypes VoiceNotificationDirectory
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VoiceNotificationDirectory); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing beSoundClear or cSound sound data content type.
        /// </summary>
        public static InstrumentContentTypes VoiceNotificationWaveData
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VoiceNotificationWaveData); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the VirtualMemoryRange01 block.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRange01
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VirtualMemoryRange01); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the AcousticDamperResponseShaping block.
        /// </summary>
        public static InstrumentContentTypes AcousticDamperResponseShaping
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AcousticDamperResponseShaping); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the FirmwareFieldUpdate VirtualMemory block.
        /// </summary>
        public static InstrumentContentTypes FirmwareFieldUpdate
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.FirmwareFieldUpdate); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the WirelessDiscoveryMda block.
        /// </summary>
        public static InstrumentContentTypes WirelessDiscoveryMda
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.WirelessDiscoveryMda); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the WirelessMda block.
        /// </summary>
        public static InstrumentContentTypes WirelessMda
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.WirelessMda); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware memory 5 fitting parameters content type.
        /// </summary>
        public static InstrumentContentTypes Memory5Parameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.Memory5Parameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware VirtualMemoryRange02 content type.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRange02
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VirtualMemoryRange02); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware VirtualMemoryRange03 content type.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRange03
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VirtualMemoryRange03); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware VirtualMemoryRange04 content type.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRange04
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VirtualMemoryRange04); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware VirtualMemoryRange05 content type.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRange05
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VirtualMemoryRange05); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware VirtualMemoryRange06 content type.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRange06
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VirtualMemoryRange06); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware VirtualMemoryRange07 content type.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRange07
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VirtualMemoryRange07); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware VirtualMemoryRange08 content type.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRange08
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VirtualMemoryRange08); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the Mic and Recvr Calibration Extension block.
        /// </summary>
        public static InstrumentContentTypes MicAndRecvrCalibExtensionData
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.MicAndRecvrCalibExtensionData); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware ActiveMemory content type.
        /// </summary>
        public static InstrumentContentTypes ActiveMemory
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.ActiveMemory); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware FBCMSGParameters content type.
        /// </summary>
        public static InstrumentContentTypes FBCMSGData
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.FBCMSGData); }
        }
        
        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware EEPROM based fitting MDA content type.
        /// </summary>
        public static InstrumentContentTypes FittingMda_EEPROM
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.FittingMda_EEPROM); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware EEPROM based Audiology Identity MDA content type.
        /// </summary>
        public static InstrumentContentTypes AudiologyIdentityMda_EEPROM
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AudiologyIdentityMda_EEPROM); }
        }
        
        /// <summary>
        /// Creates an instrument ContentTypes instance containing static filter coefficiients
        /// </summary>
        public static InstrumentContentTypes FBCStaticFilters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.FBCStaticFilters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the OCL max threshold parameters.
        /// </summary>
        public static InstrumentContentTypes OCLMaxThresholdParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.OCLMaxThresholdParameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing beSoundClear or cSound OCL sound set dictionary content type.
        /// </summary>
        public static InstrumentContentTypes VoiceOCLNotificationDirectory
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VoiceOCLNotificationDirectory); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing Wireless_Configuration returned by the instrument. 
        /// </summary>
        public static InstrumentContentTypes Wireless_Configuration
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.Wireless_Configuration); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing WirelessE2EPeerAddrPublic returned by the instrument. 
        /// </summary>
        public static InstrumentContentTypes WirelessE2EPeerAddrPublic
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.WirelessE2EPeerAddrPublic); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing WirelessLinkedRemoteAddrPublic returned by the instrument. 
        /// </summary>
        public static InstrumentContentTypes WirelessLinkedRemoteAddrPublic
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.WirelessLinkedRemoteAddrPublic); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing WirelessRxMulticastAddrPublic returned by the instrument. 
        /// </summary>
        public static InstrumentContentTypes WirelessRxMulticastAddrPublic
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.WirelessRxMulticastAddrPublic); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing SubjectiveSpaceData returned by the instrument. 
        /// </summary>
        public static InstrumentContentTypes SubjectiveSpaceData
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.SubjectiveSpaceData); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the BeamFormFBCInitData.
        /// </summary>
        public static InstrumentContentTypes BeamFormFBCInitData
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.BeamFormFBCInitData); }
        }
        /// <summary>
        /// Creates an instrument ContentTypes instance containing the TinnitusSoundPointData.
        /// </summary>
        public static InstrumentContentTypes TinnitusSoundPointData
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.TinnitusSoundPointData); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the Firmware Feature Versions
        /// on HI3 instruments.
        /// </summary>
        public static InstrumentContentTypes FirmwareFeatureVersions
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.FirmwareFeatureVersions); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing Wireless Information 1
        /// This is used on HI3 instruments.
        /// </summary>
        public static InstrumentContentTypes WirelessInformation1
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.WirelessInformation1); }
        }
        /// <summary>
        /// Creates an instrument ContentTypes instance containing Wireless Information 2
        /// This is used on HI3 instruments.
        /// </summary>
        public static InstrumentContentTypes WirelessInformation2
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.WirelessInformation2); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the CM3 RAM block.
        /// </summary>
        public static InstrumentContentTypes CM3_RAM
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.CM3_RAM); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing NVRAM section.
        /// </summary>
        public static InstrumentContentTypes NVRAM_Parameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.NVRAM_Parameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing AutoAcclimatizationLog.
        /// </summary>
        public static InstrumentContentTypes AutoAcclimatizationLog
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AutoAcclimatizationLog); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the data log global data from ram block.
        /// </summary>
        public static InstrumentContentTypes DataLogGlobalDataRAM
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.DataLogGlobalDataRAM); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the data log memory data from ram block.
        /// </summary>
        public static InstrumentContentTypes DataLogMemoryDataRAM
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.DataLogMemoryDataRAM); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the algorithm state data
        /// </summary>
        public static InstrumentContentTypes AlgorithmStateArea
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AlgorithmStateArea); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the data for previously reserved static memory pool.
        /// </summary>
        public static InstrumentContentTypes StaticSection1
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.StaticSection1); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the data for previously reserved static memory pool.
        /// </summary>
        public static InstrumentContentTypes StaticSection2
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.StaticSection2); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the data MFi Authentication Private key.
        /// </summary>
        public static InstrumentContentTypes MFiAuthenticationPrivateKey
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.MFiAuthenticationPrivateKey); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the data MFi Authentication Public key.
        /// </summary>
        public static InstrumentContentTypes MFiAuthenticationPublicKey
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.MFiAuthenticationPublicKey); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware memory 6 fitting parameters content type.
        /// </summary>
        public static InstrumentContentTypes Memory6Parameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.Memory6Parameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware AutoStreamingMemoryBank content type.
        /// </summary>
        public static InstrumentContentTypes AutoStreamingMemoryBank
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AutoStreamingMemoryBank); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware auto-stream enable flag content type.
        /// </summary>
        public static InstrumentContentTypes AutoStreamEnableFlag
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AutoStreamEnableFlag); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the DIOConfiguration block.
        /// </summary>
        public static InstrumentContentTypes DIOConfiguration
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.DIOConfiguration); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing IndicatorBlocks.
        /// </summary>
        public static InstrumentContentTypes IndicatorBlocks
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.IndicatorBlocks); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing ToneSpecifications.
        /// </summary>
        public static InstrumentContentTypes ToneSpecifications
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.ToneSpecifications); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing EnvelopeSpecifications.
        /// </summary>
        public static InstrumentContentTypes EnvelopeSpecifications
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.EnvelopeSpecifications); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing MobileIndicatorBlocks.
        /// </summary>
        public static InstrumentContentTypes MobileIndicatorBlocks
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.MobileIndicatorBlocks); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing VirtualMemoryRangeIndicatorBlocks.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRangeIndicatorBlocks
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.VirtualMemoryRangeIndicatorBlocks); }
        }
        
        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware IMUBlocks content type.
        /// </summary>
        public static InstrumentContentTypes IMUBlocks
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.IMUBlocks); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware NoiseReductionDriver content type.
        /// </summary>
        public static InstrumentContentTypes NoiseReduction
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.NoiseReduction); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware NFMIParameters content type.
        /// </summary>
        public static InstrumentContentTypes NFMIParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.NFMIParameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing firmware NFMIParameters_Public content type.
        /// </summary>
        public static InstrumentContentTypes NFMIParameters_Public
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.NFMIParameters_Public); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the ABSConfiguration.
        /// </summary>
        public static InstrumentContentTypes AbsConfiguration
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AbsConfiguration); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the BluetoothStreamingAccessoryParameterss.
        /// </summary>
        public static InstrumentContentTypes BluetoothStreamingAccessoryParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.BluetoothStreamingAccessoryParameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the IMUFeatures.
        /// </summary>
        public static InstrumentContentTypes IMUFeatures
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.IMUFeatures); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing NVR_WirelessManufacturing.
        /// </summary>
        public static InstrumentContentTypes NVR_WirelessManufacturing
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.NVR_WirelessManufacturing); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing BluetoothRadioConfiguration.
        /// </summary>
        public static InstrumentContentTypes BluetoothRadioConfiguration
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.BluetoothRadioConfiguration); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing GyroscopeCalibration.
        /// </summary>
        public static InstrumentContentTypes GyroscopeCalibration
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.GyroscopeCalibration); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing BluetoothStreamingAccessoryVCIndices.
        /// </summary>
        public static InstrumentContentTypes BluetoothStreamingAccessoryVCIndices
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.BluetoothStreamingAccessoryVCIndices); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the BLEBondKeys
        /// </summary>
        public static InstrumentContentTypes BLEBondKeys
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.BLEBondKeys); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the EmergencyManagement
        /// </summary>
        public static InstrumentContentTypes EmergencyManagement
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.EmergencyManagement); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the BatteryLevelToSOCParams
        /// </summary>
        public static InstrumentContentTypes BatteryLevelToSOCParams
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.BatteryLevelToSOCParams); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the AutoShutdownParameters
        /// </summary>
        public static InstrumentContentTypes AutoShutdownParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AutoShutdownParameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the ReceiverParams
        /// </summary>
        public static InstrumentContentTypes ReceiverParams
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.ReceiverParams); }
        }
        
		/// <summary>
        /// Creates an instrument ContentTypes instance containing the ActivityTrackingParameters
        /// </summary>
        public static InstrumentContentTypes ActivityTrackingParameters
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.ActivityTrackingParameters); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing SelfDiagnosis2Data content type.
        /// </summary>
        public static InstrumentContentTypes SelfDiagnosis2Data
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.SelfDiagnosis2Data); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing RcOscillator content type.
        /// </summary>
        public static InstrumentContentTypes RcOscillator
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.RcOscillator); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing IMUAutoSleepWake content type.
        /// </summary>
        public static InstrumentContentTypes IMUAutoSleepWake
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.IMUAutoSleepWake); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing AECDetectionSmoothedValues content type.
        /// </summary>
        public static InstrumentContentTypes AECDetectionSmoothedValues
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AECDetectionSmoothedValues); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing OscillatorConfiguration content type.
        /// </summary>
        public static InstrumentContentTypes OscillatorConfiguration
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.OscillatorConfiguration); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing BLEClockConfiguration content type.
        /// </summary>
        public static InstrumentContentTypes BLEClockConfiguration
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.BLEClockConfiguration); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing StreamSettingsPerInputType content type.
        /// </summary>
        public static InstrumentContentTypes StreamSettingsPerInputType
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.StreamSettingsPerInputType); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing ProjectionIMUHeadGestures
        /// </summary>
        public static InstrumentContentTypes ProjectionIMUHeadGestures
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.ProjectionIMUHeadGestures); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the FSMNRSmoothedNoiseFloorLog2 .
        /// </summary>
        public static InstrumentContentTypes FSMNRSmoothedNoiseFloorLog2
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.FSMNRSmoothedNoiseFloorLog2); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the BLEFeatureControl.
        /// </summary>
        public static InstrumentContentTypes BLEFeatureControl
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.BLEFeatureControl); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the OrCamStreamVolumeControlStartIndex .
        /// </summary>
        public static InstrumentContentTypes OrCamStreamVolumeControlStartIndex
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.OrCamStreamVolumeControlStartIndex); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the AdaptiveTuningMemoryBlocks .
        /// </summary>
        public static InstrumentContentTypes AdaptiveTuningMemoryBlocks
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.AdaptiveTuningMemoryBlocks); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing SelfDiagnosis3Data content type.
        /// </summary>
        public static InstrumentContentTypes SelfDiagnosis3Data
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.SelfDiagnosis3Data); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the OVD_Data.
        /// </summary>
        public static InstrumentContentTypes OVD_Data
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.OVD_Data); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the OnDemandAdaptiveTuningEventLog .
        /// </summary>
        public static InstrumentContentTypes OnDemandAdaptiveTuning_EventLog
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.OnDemandAdaptiveTuning_EventLog); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing IMUStream
        /// </summary>
        public static InstrumentContentTypes IMUStream
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.IMUStream); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the StrmSettingsPVA.
        /// </summary>
        public static InstrumentContentTypes StrmSettingsPVA
        {
           get { return new InstrumentContentTypes(InstrumentContentIdentifiers.StrmSettingsPVA); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the UIOverGATT.
        /// </summary>
        public static InstrumentContentTypes UIOverGATT
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.UIOverGATT); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the BLEOpenStreamSettings.
        /// </summary>
        public static InstrumentContentTypes BLEOpenStreamSettings
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.BLEOpenStreamSettings); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the Tinnitus_CustomData.
        /// </summary>
        public static InstrumentContentTypes Tinnitus_CustomData
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.Tinnitus_CustomData); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the IMUHardware.
        /// </summary>
        public static InstrumentContentTypes IMUHardware
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.IMUHardware); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the TxStreamEchoSuppression.
        /// </summary>
        public static InstrumentContentTypes TxStreamEchoSuppression
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.TxStreamEchoSuppression); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the ContextualUI.
        /// </summary>
        public static InstrumentContentTypes ContextualUI
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.ContextualUI); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the SuperDebuggerLog.
        /// </summary>
        public static InstrumentContentTypes SuperDebuggerLog
        {
            get { return new InstrumentContentTypes(InstrumentContentIdentifiers.SuperDebuggerLog); }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all fitting parameters of the Global and Memory1 blocks.
        /// </summary>
        public static InstrumentContentTypes InitialFittingParameters
        {
            // Composite sets are unions, so overlapping parts are harmless. A bit set twice is
            // still one bit.
            get { return GlobalParameters | Memory1Parameters; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing the Tatra critical block_A.
        /// </summary>
        public static InstrumentContentTypes TatraCriticalBlock_A
        {
            // This set includes GlobalParameters. Any set built from it together with
            // FittingParameters holds that bit only once.
            get { return VirtualMemoryRange07 | MicAndRecvrCalibExtensionData | GlobalParameters; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all fitting parameters.
        /// </summary>
        public static InstrumentContentTypes FittingParameters
        {
            get 
            { 
                // This builds on InitialFittingParameters, so Global and Memory1 come along.
                // Adding a memory block here changes every composite below that uses
                // FittingParameters.
                return InitialFittingParameters | Memory2Parameters | Memory3Parameters |
                       Memory4Parameters | Memory5Parameters |
                       Memory6Parameters | AutoStreamingMemoryBank;
            }
        }
        /// <summary>
        /// Creates an instrument ContentTypes instance containing fitting parameters for a
        /// two-memory device.
        /// </summary>
        public static InstrumentContentTypes TwoMemoryFittingParameters
        {
            // Holds Global, Memory1 and Memory2 only.
            get { return InitialFittingParameters | Memory2Parameters; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing some fitting parameters and Fitting MDA.
        /// </summary>
        public static InstrumentContentTypes TestModeSetToFullOnGain
        {
            get { return GlobalParameters | Memory1Parameters | FittingMda; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all MDAs.
        /// </summary>
        public static InstrumentContentTypes AllMdas
        {
            get { return FittingMda | AudiologyIdentityMda | EngineeringIdentityMda; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all data.
        /// </summary>
        public static InstrumentContentTypes AllData
        {
            // AllMdas and FittingParameters are expanded on every read. The result is the union of
            // all their bits and the two data log blocks.
            get { return AllMdas | FittingParameters | DataLogParameters | DataLogControlParameters; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all Tatra EEPROM data.
        /// </summary>
        public static InstrumentContentTypes TatraAllEEPROMData
        {
            // This is AllData without the two data log blocks.
            get { return AllMdas | FittingParameters; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all Tatra2 EEPROM data.
        /// </summary>
        public static InstrumentContentTypes Tatra2AllEEPROMData
        {
            // Every read builds a new union of all its parts.
            get { return AllMdas | FittingParameters | WirelessMda | WirelessDiscoveryMda | BeamFormFBCInitData; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all fitting data.
        /// </summary>
        public static InstrumentContentTypes AllFittingData
        {
            get
            {
                // The result depends on FittingParameters and FittingMda, so changing either one
                // also changes this set.
                return FittingParameters | FittingMda |
                       RealEarMeasurementData | FollowUpTimeData |  AcousticDamperResponseShaping | VoiceNotificationDirectory |
                       Wireless_Configuration | WirelessE2EPeerAddrPublic | WirelessLinkedRemoteAddrPublic | WirelessRxMulticastAddrPublic | WirelessInformation1 | WirelessInformation2 | AutoAcclimatizationLog | CalibrationParameters;
            }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all fitting data for UTRoxo/Roxo instruments.
        /// </summary>
        public static InstrumentContentTypes UTRoxoAllFittingData
        {
            get
            {
                return FittingParameters | FittingMda |
                       RealEarMeasurementData | FollowUpTimeData | AcousticDamperResponseShaping;
            }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all fitting data for UTTatra instruments.
        /// </summary>
        public static InstrumentContentTypes UTTatraAllFittingData
        {
            get
            {
                // TatraCriticalBlock_A brings in VirtualMemoryRange07,
                // MicAndRecvrCalibExtensionData and GlobalParameters as well.
                return FittingParameters | FittingMda | RealEarMeasurementData | FollowUpTimeData | VoiceNotificationDirectory |  TatraCriticalBlock_A | Wireless_Configuration | AutoAcclimatizationLog;
            }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all fitting data for two-memory instruments.
        /// </summary>
        public static InstrumentContentTypes AllFittingDataForTwoMemoryDevices
        {
            get
            {
                // Holds Global, Memory1, Memory2 and FittingMda.
                return TwoMemoryFittingParameters | FittingMda;
            }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all the data log parameters.
        /// </summary>
        public static InstrumentContentTypes AllDataLog
        {
            get { return DataLogParameters | DataLogControlParameters; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all the calibration mode control parameters.
        /// </summary>
        public static InstrumentContentTypes CalibrationModeControl
        {
            get { return CalibrationModeControl_A | CalibrationModeControl_B; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all that is needed to program
        /// the instrument to a manufacturing standard reference unit level.
        /// </summary>
        public static InstrumentContentTypes Branding
        {
            get
            {
                // The Tatra-family branding sets below each list their own blocks instead of
                // building on this one, so a change here does not carry over to them.
                return AllMdas | FittingParameters | CalibrationParameters |
                       SystemPrivateParameters | DataLogControlParametersRAM |
                       UserCalibration2ParametersRAM | ResponseShaping | ParamSetVersion | RealEarMeasurementData;
            }
        }

        /// <summary>
        /// This is the content type required for Tatra and Beyond
        /// </summary>
        public static InstrumentContentTypes TatraBranding
        {
            // Tatra2Branding builds on this set, so blocks added here also reach Tatra2Branding.
            get { return AllMdas | FittingParameters | CalibrationParameters | ReceiverLinearity | SystemPrivateParameters | ParamSetVersion | RealEarMeasurementData| DataLogParameters |
                DataLogControlParametersRAM | UserCalibration2ParametersRAM | SelfDiagnosisData; }
        }

        /// <summary>
        /// This is the content type required for Tatra2 and Beyond
        /// </summary>
        public static InstrumentContentTypes Tatra2Branding
        {
            // This is TatraBranding plus the two wireless MDAs.
            get { return TatraBranding | WirelessDiscoveryMda | WirelessMda; }
        }

        /// <summary>
        /// This is the content type required for Geneva Tatra2 and Beyond
        /// </summary>
        public static InstrumentContentTypes GenevaTatra2Branding
        {
            get
            {
                return AllMdas | FittingParameters | CalibrationParameters | SystemPrivateParameters |
                        ParamSetVersion | RealEarMeasurementData | DataLogParameters | DataLogControlParametersRAM |
                        UserCalibration2ParametersRAM | SelfDiagnosisData | WirelessDiscoveryMda | WirelessMda;
            }
        }

        /// <summary>
        /// This is the content type required for Innsbruck special Tatra2 instruments and beyond.
        /// </summary>
        public static InstrumentContentTypes InnsbruckTatra2Branding
        {
            get
            {
                return AllMdas | FittingParameters | CalibrationParameters | SystemPrivateParameters |
                        ParamSetVersion | RealEarMeasurementData | DataLogParameters | DataLogControlParametersRAM |
                        UserCalibration2ParametersRAM | SelfDiagnosisData | WirelessDiscoveryMda | WirelessMda | BeamFormFBCInitData | ReceiverLinearity;
            }
        }

        /// <summary>
        /// This is the content type required for Istanbul special Tatra2 instruments and beyond.
        /// </summary>
        public static InstrumentContentTypes IstanbulTatra2Branding
        {
            get
            {
                return AllMdas | FittingParameters | CalibrationParameters | SystemPrivateParameters |
                        ParamSetVersion | RealEarMeasurementData | DataLogParameters | DataLogControlParametersRAM |
                        UserCalibration2ParametersRAM | SelfDiagnosisData | WirelessDiscoveryMda | WirelessMda | BeamFormFBCInitData | ReceiverLinearity| AutoAcclimatizationLog;
            }
        }

        /// <summary>
        /// This is the content type required for Tatra3 and Beyond.
        /// </summary>
        public static InstrumentContentTypes Tatra3Branding
        {
            get
            {
                // Unlike the neighbouring branding sets, this one lists neither
                // RealEarMeasurementData nor SelfDiagnosisData.
                return AllMdas | FittingParameters | CalibrationParameters | ReceiverLinearity | SystemPrivateParameters |
                       ParamSetVersion | DataLogParameters | DataLogControlParametersRAM | UserCalibration2ParametersRAM |
                       WirelessInformation1 | WirelessInformation2 | NVRAM_Parameters | WirelessDiscoveryMda ;
            }
        }

        /// <summary>
        /// This is the content type required for Tesla and Beyond.
        /// </summary>
        public static InstrumentContentTypes TeslaBranding
        {
            get {
                // This lists the same blocks as IstanbulTatra2Branding. The two are separate
                // properties and can be changed independently.
                return AllMdas | FittingParameters | CalibrationParameters | SystemPrivateParameters |
                                    ParamSetVersion | RealEarMeasurementData | DataLogParameters | DataLogControlParametersRAM |
                                    UserCalibration2ParametersRAM | SelfDiagnosisData | WirelessDiscoveryMda | WirelessMda | BeamFormFBCInitData | ReceiverLinearity | AutoAcclimatizationLog;
            }
        }

        /// <summary>
        /// This is the content type required for Turing and Beyond.
        /// </summary>
        public static InstrumentContentTypes TuringBranding
        {
            get
            {
                // This is TeslaBranding plus WirelessInformation1, WirelessInformation2 and
                // NVRAM_Parameters.
                return AllMdas | FittingParameters | CalibrationParameters | SystemPrivateParameters |
                                ParamSetVersion | RealEarMeasurementData | DataLogParameters | DataLogControlParametersRAM |
                                UserCalibration2ParametersRAM | SelfDiagnosisData | WirelessDiscoveryMda | WirelessMda | BeamFormFBCInitData | ReceiverLinearity | AutoAcclimatizationLog | WirelessInformation1 | 
                                WirelessInformation2 | NVRAM_Parameters;
            }
        }

        /// <summary>
        /// This is the content type required for Faraday.  
        /// </summary>
        public static InstrumentContentTypes FaradayBranding
        {
            get
            {
                // This currently lists exactly the same blocks as TuringBranding, so the two
                // compare equal with ==.
                return AllMdas | FittingParameters | CalibrationParameters | SystemPrivateParameters |
                                ParamSetVersion | RealEarMeasurementData | DataLogParameters | DataLogControlParametersRAM |
                                UserCalibration2ParametersRAM | SelfDiagnosisData | WirelessDiscoveryMda | WirelessMda | BeamFormFBCInitData | ReceiverLinearity | AutoAcclimatizationLog | WirelessInformation1 | 
                                WirelessInformation2 | NVRAM_Parameters;
            }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing all notification content (set directory and data).
        /// </summary>
        public static InstrumentContentTypes VoiceNotificationSet
        {
            get { return VoiceNotificationDirectory | VoiceNotificationWaveData; }
        }

        /// <summary>
        /// Creates an instrument ContentTypes instance containing beSoundClear indicator set content.
        /// </summary>
        public static InstrumentContentTypes PolyphonicIndicators
        {
            get { return IndicatorBlocks | ToneSpecifications; }
        }

        /// <summary>
        /// Container for contents in Virtual Range 1.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRange01Content
        {
            get { return SelfDiagnosisData | FollowUpTimeData; }
        }

        /// <summary>
        /// Container for contents in Virtual Range 2.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRange02Content
        {
            // Memory2 to Memory4.
            get { return Memory2Parameters | Memory3Parameters | Memory4Parameters; }
        }

        /// <summary>
        /// Container for contents in Virtual Range 3.
        /// </summary>
        public static InstrumentContentTypes VirtualMemoryRange03Content
        {
            // This is a superset of VirtualMemoryRange02Content that also holds Memory5.
            get { return Memory2Parameters | Memory3Parameters | Memory4Parameters | Memory5Parameters; }
        }

        /// <summary>
        /// Container for contents in Virtual Range 4.
        /// </summary>
        public static InstrumentContentTypes EEPROM_VirtualMemoryRange04Content
        {
            // This holds the same two blocks as AllDataLog, so the two compare equal.
            get { return DataLogParameters | DataLogControlParameters; }
        }

        /// <summary> 
        /// Generates output for each valid content type.
        /// Opted for simplicity because it does this less
        /// frequently than a check for content type does. 
        /// </summary>
        public override string ToString()
        {
            string ret = "ContentTypes includes: \n";
            // The loop goes through hasFlagSet, so bit 0 is never listed, even after a complement.
            for (int i = 0 ; i < _contentFlags.Count ; i++)
            {
                if (hasFlagSet(i))
                {
                    // Each name comes from casting the index back to the identifier enum. An index
                    // with no named member prints as its number.
                    ret += ((InstrumentContentIdentifiers)i).ToString() + ", \r\n";
                }
            }
            return ret;
        }

        #region Arithmetic Operator Overloads to perform "addition" of content "sets"
        /// <summary>
        /// Returns a new instance of an InstrumentContentTypes with the or'ed result of the content flags.
        /// Overloaded bitwise OR operator.
        /// </summary>
        /// <param name="ICT1">First instance of InstrumentContentTypes.</param>
        /// <param name="ICT2">Second instance of InstrumentContentTypes.</param>
        /// <returns>A new instance of an InstrumentContentTypes with the or'ed result of the content flags.</returns>
        public static InstrumentContentTypes operator |(InstrumentContentTypes ICT1, InstrumentContentTypes ICT2)
        {
            // A null operand is treated as an empty set, so a union with null yields a copy of the
            // other operand and never throws.
            if (ICT1 == null)
            {
                ICT1 = InstrumentContentTypes.None;
            }
            if (ICT2 == null)
            {
                ICT2 = InstrumentContentTypes.None;
            }

            // The result is always a fresh instance, so neither operand's BitArray is changed by
            // the union.
            InstrumentContentTypes ICTRes = new InstrumentContentTypes();
            ICTRes.ContentFlags.Or(ICT1.ContentFlags);
            ICTRes.ContentFlags.Or(ICT2.ContentFlags);
            return ICTRes;
        }

        /// <summary>
        /// Returns a new instance of an InstrumentContentTypes with the and'ed result of the content flags.
        /// Overloaded bitwise AND operator.
        /// </summary>
        /// <param name="ICT1">First instance of InstrumentContentTypes.</param>
        /// <param name="ICT2">Second instance of InstrumentContentTypes.</param>
        /// <returns>A new instance of an InstrumentContentTypes with the and'ed result of the content flags.</returns>
        public static InstrumentContentTypes operator &(InstrumentContentTypes ICT1, InstrumentContentTypes ICT2)
        {
            // A null operand counts as an empty set, so an intersection with null is always empty.
            if (ICT1 == null)
            {
                ICT1 = InstrumentContentTypes.None;
            }
            if (ICT2 == null)
            {
                ICT2 = InstrumentContentTypes.None;
            }

            // The result starts as a copy of ICT1, and ICT2 is then ANDed into it. Both arrays are
            // built with MaxIdentifiers bits, so BitArray.And sees equal lengths.
            InstrumentContentTypes ICTRes = new InstrumentContentTypes();
            ICTRes.ContentFlags.Or(ICT1.ContentFlags);
            ICTRes.ContentFlags.And(ICT2.ContentFlags);
            return ICTRes;
        }

        /// <summary>
        /// Returns a new instance of an InstrumentContentTypes with the XOR'ed result of the content flags.
        /// Overloaded bitwise XOR operator.
        /// </summary>
        /// <param name="ICT1">First instance of InstrumentContentTypes.</param>
        /// <param name="ICT2">Second instance of InstrumentContentTypes.</param>
        /// <returns>
        /// A new instance of an InstrumentContentTypes with the exclusive-or'ed result of the content flags.
        /// </returns>
        public static InstrumentContentTypes operator ^(InstrumentContentTypes ICT1, InstrumentContentTypes ICT2)
        {
            if (ICT1 == null)
            {
                ICT1 = InstrumentContentTypes.None;
            }
            if (ICT2 == null)
            {
                ICT2 = InstrumentContentTypes.None;
            }

            // The result starts as a copy of ICT1 and is then XORed with ICT2. This gives the
            // symmetric difference: the content types held by exactly one side.
            InstrumentContentTypes ICTRes = new InstrumentContentTypes();
            ICTRes.ContentFlags.Or(ICT1.ContentFlags);
            ICTRes.ContentFlags.Xor(ICT2.ContentFlags);
            return ICTRes;
        }

        /// <summary>
        /// Returns a new instance of an InstrumentContentTypes with the complement result of the content flags.
        /// Overloaded bitwise NOT operator.
        /// </summary>
        /// <param name="ICT1">First instance of InstrumentContentTypes.</param>
        /// <returns>A new instance of an InstrumentContentTypes with the complement result of the content flags.</returns>
        public static InstrumentContentTypes operator ~(InstrumentContentTypes ICT1)
        {
            // A null operand is treated as an empty set, so ~null sets every bit.
            if (ICT1 == null)
            {
                ICT1 = InstrumentContentTypes.None;
            }

            // The result starts as a copy, so the operand keeps its own bits. Not() then flips
            // every bit in the array, including index 0. Example: a set holding only
            // GlobalParametersID becomes every identifier except that one.
            InstrumentContentTypes ICTRes = new InstrumentContentTypes();
            ICTRes.ContentFlags.Or(ICT1.ContentFlags);
            ICTRes.ContentFlags.Not();
            return ICTRes;
        }
        #endregion

        #region Overloaded logical comparison operators
        /// <summary>
        /// Checks the two ContentFlags. Returns true if the values are equal. 
        /// Else it returns false.
        /// Overloaded Logical Equality operator.
        /// </summary>
        /// <param name="ICT1">First instance of InstrumentContentTypes.</param>
        /// <param name="ICT2">Second instance of InstrumentContentTypes.</param>
        /// <returns>
        /// True, if both the contents are the same else it will be false.
        /// </returns>
        public static bool operator ==(InstrumentContentTypes ICT1, InstrumentContentTypes ICT2)
        {
            #region REQUIRE
            #endregion
            #region BODY
            // This covers two nulls and the same instance, before any BitArray is touched.
            if (object.ReferenceEquals(ICT1, ICT2))
            {
                return true;
            }

            // The casts to object avoid calling this operator again, which would recurse without
            // end. Exactly one null operand always compares unequal.
            if (((object)ICT1 == null) || ((object)ICT2 == null))
            {
                return false;
            }

            // The loop runs on ICT1's length. Every instance built here has MaxIdentifiers bits,
            // so ICT2 has the same count.
            for (int i = 0; i < ICT1.ContentFlags.Count; i++)
            {

                if (ICT1.ContentFlags.Get(i) != ICT2.ContentFlags.Get(i))
                {
                    return false;
                }
            }
            return true;
            #endregion

            #region ENSURE
            #endregion
            
        }

        /// <summary>
        /// Checks the two ContentFlags. 
        /// Overloaded Logical Inequality operator.
        /// </summary>
        /// <param name="ICT1">First instance of InstrumentContentTypes.</param>
        /// <param name="ICT2">Second instance of InstrumentContentTypes that overrides the Object class.</param>
        /// <returns>
        /// Returns false if the values are equal. Else returns true.
        /// </returns>
        public static bool operator !=(InstrumentContentTypes ICT1, InstrumentContentTypes ICT2)
        {
            #region REQUIRE
            #endregion

            #region BODY
            // Defined through == so the two operators always agree, including in their null
            // handling.
            return !(ICT1 == ICT2);
            #endregion

            #region ENSURE
            #endregion
        }

        /// <summary>
        /// Checks the values of the object.  Overrides the Object class definition.
        /// It Checks if the instance of ContentFlags is a InstrumentContentTypes and performs the equality operation.
        /// </summary>
        /// <param name="obj">Instance of ContentFlags</param>
        /// <returns>True, if the values are equal. Returns false otherwise.</returns>
        public override bool Equals(object obj)
        {
            #region REQUIRE
            #endregion

            #region BODY
            // A null or a different type is never equal. Otherwise this defers to ==, which
            // compares bit by bit.
            return (obj is InstrumentContentTypes && this == (InstrumentContentTypes)obj);
            #endregion

            #region ENSURE
            #endregion
        }

        /// <summary>
        /// Calculates a hash code for the current Object.  Required if the Equals function is overridden.
        /// The hash code is a number used with a hashing algorithm in hash tables.
        /// This implementation is based on the ContentFlags.
        /// </summary>
        /// <returns>A hash code for the current Object.  It is the exclusive-or of the set ContentFlags indices.</returns>
        public override int GetHashCode()
        {
            #region REQUIRE
            #endregion

            #region BODY
            // The hash is the XOR of the indices of the set bits. Example: bits 3 and 5 set give 3
            // ^ 5 = 6. Equal sets always get equal hashes, but different sets can collide; bits 1,
            // 2 and 3 also give 0.
            int result = 0;
            for (int i = 0; i < ContentFlags.Count; i++)
            {
                if (ContentFlags.Get(i))
                {
                    result ^= i;
                }
            }
            return result;
            #endregion

            #region ENSURE
            #endregion
        }

        #endregion

        /// <summary>
        /// Finds whether a particular InstrumentContentTypes instance has a specified ContentType.
        /// This is used to find a particular ContentType present in an instance of InstrumentContentTypes
        /// while sending to the communications layer or while constructing a data class while receiving data.
        /// </summary>
        /// <param name="index">The ContentType or index that has to be found.</param>
        /// <returns>
        /// Returns true if the InstrumentContentTypes element specified has the ContentType set. 
        /// Returns false if the ContentType is not set.
        /// </returns>
        public bool hasFlagSet(int index)
        {
            #region REQUIRE
            #endregion
            #region BODY
            // Index 0 and any out-of-range index always report false. An index below zero or at or
            // past Count never reaches BitArray.Get, which would throw.
            if ((index <= 0) || (index >= ContentFlags.Count))
            {
                return false;
            }
            return ContentFlags.Get(index);
            #endregion

            #region ENSURE
            #endregion
            
        }
        /// <summary>
        /// This functions determines if the content in a previously created
        /// ContentTypes instance object contains another ContentTypes object.
        /// </summary>
        /// <param name="contentTypes">InstrumentContentTypes to be verified.</param>
        /// <returns>
        /// True, if the argument is a subset of the relevant object. Returns false otherwise.
        /// </returns>
        public bool ContainsContent(InstrumentContentTypes contentTypes)
        {
            #region REQUIRE
            #endregion
            #region BODY
            // Subset test: intersecting with the argument must give back the argument unchanged. A
            // null argument gives an empty intersection, and that is unequal to null, so the
            // result is false. The empty set (None) is always contained.
            return (this & contentTypes) == contentTypes;
            #endregion

            #region ENSURE
            #endregion
        }


        /// <summary>
        /// Prints the BitArray for InstrumentContentTypes to the console. used for debug purpose.
        /// NOT exposed via public interfaces / various layers.
        /// </summary>
        public void PrintValues()
        {
            // This prints ten values per console row. With 25 bits, for example, that gives rows
            // of 10, 10 and 5.
            int i = 10;
            foreach (bool flag in _contentFlags)
            {
                if (i <= 0)
                {
                    // The counter is reset before the next value is written, so each row holds
                    // exactly ten values.
                    i = 10;
                    System.Console.WriteLine();
                }
                --i;
                System.Console.Write("{0,8}", flag);
            }
            System.Console.WriteLine();
        }
        /// <summary>
        /// The array is created in SetFlags and never replaced afterwards. Its length is always
        /// MaxIdentifiers.
        /// </summary>
        private BitArray _contentFlags;
    }
}
