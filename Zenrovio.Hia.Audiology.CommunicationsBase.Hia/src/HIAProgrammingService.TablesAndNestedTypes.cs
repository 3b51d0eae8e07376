/*
 * Supplies HIAProgrammingService with shared lookup tables, small nested value types and a set of
 * helpers. The helpers do four jobs. Version-specific binders copy fields from a decoded wireless
 * discovery MDA into a WirelessAidDiscoveryInfo. Two setters stamp fixed firmware-configuration
 * values onto discovery info for older devices that do not report them. Two loaders find a REM
 * correction in an XML file under SDKAppSettings.ConfigPath by matching the instrument's
 * configuration. OnBeforeWrite and OnAfterWrite resolve the handle's firmware programming service
 * from its PlatformID and FirmwareID and hand the write hook to it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Framework.IO;
using log4net;
using Zenrovio.Framework;
using InstrumentHandleNullException = Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public partial class HIAProgrammingService : IProgrammingService, IDisposable, IHearingAidFirmwareUpgradeProgress
    {
        /// <summary>
        /// One logger shared by every instance of the service; here it only reports missing REM
        /// correction files, at Info level.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger( typeof( HIAProgrammingService ) );

        // note, it is a "readonly" list, since it is shared
        internal static readonly List<HybridID> LAB_HYBRID_IDS = new List<HybridID>
            {
                new HybridID( 0x00000000, 0x00000000, 0 ),
                new HybridID( 0x41878AF2, 0x3965C572, 0xED09 ),
                new HybridID( 0x160BB255, 0x3B2305CF, 0xB73A ),
        };

        /// <summary>
        /// Pairs a parameter-set name with a type name as two plain strings; being a struct, a
        /// default instance has both strings null.
        /// </summary>
        internal struct ParameterSetSearchItem
        {
            public string ParameterSet
            {
                get;
                set;
            }
            public string Type
            {
                get;
                set;
            }
        }
        /// <summary>
        /// For mapping various product models to definitive marketing names
        /// </summary>
        internal static readonly Dictionary<string, string> MfgCatalogTranslation = new Dictionary<string, string>
            {
                {"Audibel","Audibel"},
                {"Audibel Italian","Audibel"},
                {"Audibel Polish","Audibel"},
                {"Audibel UK","Audibel"},
                {"Audibel Canada","Audibel"},
                {"Audibel France","Audibel"},
                {"Audibel India","Audibel"},
                {"Audibel International English","Audibel"},
                {"Audibel International Spanish","Audibel"},
                {"Audibel International Portuguese","Audibel"},
                {"Audibel Turkey","Audibel"},
                {"Audigy Group","Audigy"},
                {"Audigy Canada","Audigy"},
                {"AudioSync Audigy Group UK","Audigy"},
                {"AudioSync Brazil","AudioSync Brazil"},
                {"AudioSync Brazil Mfg Partners","AudioSync Brazil"},
                {"AudioSync Pro Akustik","ProAkustik"},
                {"Horex","Horex"},
                {"SyleDor","SyleDor"},
                {"SyleDor Portuguese","SyleDor"},
                {"SyleDor VA 05/08","SyleDor"},
                {"Zenrovio UK - SyleDor NHS","SyleDor"},
                {"SyleDor China","SyleDor"},
                {"SyleDor Spanish","SyleDor"},
                {"SyleDor Manufacturing Partners","SyleDor"},
                {"GAES SyleDor Spanish","SyleDor"},
                {"SyleDor Russia","SyleDor"},
                {"SyleDor Sweden","SyleDor"},
                {"SyleDor Korea","SyleDor"},
                {"SyleDor International English","SyleDor"},
                {"SyleDor International Spanish","SyleDor"},
                {"SyleDor International Portuguese","SyleDor"},
                {"NuEar","NuEar"},
                {"NuEar Russia","NuEar"},
                {"NuEar Hungary","NuEar"},
                {"NuEar Manufacturing Partners","NuEar"},
                {"NuEar Indonesia","NuEar"},
                {"NuEar France","NuEar"},
                {"NuEar Germany","NuEar"},
                {"NuEar India","NuEar"},
                {"NuEar Italy","NuEar"},
                {"NuEar Poland","NuEar"},
                {"NuEar Turkey","NuEar"},
                {"NuEar UK","NuEar"},
                {"NuEar International English","NuEar"},
                {"NuEar International Spanish","NuEar"},
                {"NuEar International Portuguese","NuEar"},
                {"KIND","KIND"},
                {"Telriria","Telriria"},
                {"Miracle Ear","Miracle Ear"},
                {"SimpleSound","Miracle Ear"},
                {"Start Hearing","Start Hearing"},
            };
        // Wireless Discovery Packets for various versions of Wireless Discovery MDA packets
        // where start address is either GUID, Pairing Information, or Model Information excluding custom fields.
        public static List<WirelessDiscoveryPacketDataMapping> FittingMDAWirelessDiscoveryPacketDataMappings = new List<WirelessDiscoveryPacketDataMapping>()
        {
            new WirelessDiscoveryPacketDataMapping(4, 2),
            new WirelessDiscoveryPacketDataMapping(45, 2),
            new WirelessDiscoveryPacketDataMapping(49, 44)
        };
        /// <summary>
        /// Each mapping is a (start offset, byte count) range in the identity MDA packet: (2, 17)
        /// spans offsets 2 through 18 and (23, 1) is the single byte at offset 23.
        /// </summary>
        public static List<WirelessDiscoveryPacketDataMapping> IdentityMDAWirelessDiscoveryPacketDataMappings = new List<WirelessDiscoveryPacketDataMapping>()
        {
            new WirelessDiscoveryPacketDataMapping(2, 17),
            new WirelessDiscoveryPacketDataMapping(23, 1)
        };

        /// <summary>
        /// Both constructors only forward to AudiologyException, so callers can catch this type
        /// apart from other audiology errors while keeping the same message and inner-exception
        /// handling.
        /// </summary>
        public class CapabilityNotSupportedException : AudiologyException
        {
            public CapabilityNotSupportedException( string message )
                : base( message )
            {
            }

            public CapabilityNotSupportedException( string message, Exception inner )
                : base( message, inner )
            {
            }
        }

        /// <summary>
        /// Captures one parameter value so it can be restored later; the value is read from the
        /// instrument when the struct is built, not when it is used.
        /// </summary>
        public struct ParamSaveAndRestoreObject
        {
            /// <summary>
            /// Memory, Parameter and Channel together form the key that was read; Value is whatever
            /// GetParamValue returned for that key.
            /// </summary>
            public MemoryTypeID Memory;
            public ParamIdentifier Parameter;
            public int Channel;
            public double Value;

            /// <summary>
            /// Requires a non-null instrument, since the constructor calls GetParamValue on it
            /// right away to fill Value.
            /// </summary>
            public ParamSaveAndRestoreObject( Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument inst, MemoryTypeID mem, ParamIdentifier param, int chan )
            {
                Memory = mem;
                Parameter = param;
                Channel = chan;
                Value = inst.GetParamValue( mem, param, chan );
            }

            /// <summary>
            /// Shortcut for parameters that are not per channel; it reads and stores channel 0.
            /// </summary>
            public ParamSaveAndRestoreObject( Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument inst, MemoryTypeID mem, ParamIdentifier param )
                : this( inst, mem, param, 0 )
            {
            }
        }

        /// <summary>
        /// sides only map to channels of 0-1 however
        /// on some fittings it is used together with Channel with 0 being active channel and -1 being both sides
        /// </summary>
        private class SideChannelMapper
        {
            /// <summary>
            /// The handle argument plays no part in the mapping; only the side decides the channel.
            /// </summary>
            public static ulong MapSideToChannel( ProgrammerHandle handle, Side side )
            {
                // Left maps to channel 1 and Right to channel 0, so the two sides never share a
                // channel number.
                if ( side == Side.Left )
                {
                    return 1;
                }
                if ( side == Side.Right )
                {
                    return 0;
                }
                // Any other Side value, such as a both-sides or unset value, cannot be mapped and
                // raises AudiologyException. The side is formatted with InvariantCulture so the
                // message does not depend on the machine's culture.
                string exceptionMessage = string.Format( CultureInfo.InvariantCulture, "Unexpected Side: {0}.  Currently we only expect Left and Right", side );
                throw new AudiologyException( exceptionMessage );
            }
        }

        /// <summary>
        /// We are using a new version number in this mda so we need to add the new version to the mapping and fitting fw layer 
        /// so we know where to pull the data from in the response packet.  
        /// </summary>
        private void Version8BLEBindFields(IByteBuffer ByteBuffer, Zenrovio.Hia.Audiology.Communications.WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            // Binder for the version 8 BLE packet layout. Next to Version8BindFields it also
            // copies IsDemoUnit, IsHeartRateReceiver, NodeAddress (from DeviceID),
            // NFMIInstrumentAddress and PairedNFMIInstrumentAddress.
            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            aidInfo.IsBrandedBySuite = wirelessDiscoveryMda.IsBrandedBySuite;
            aidInfo.IsDemoUnit = wirelessDiscoveryMda.IsDemoUnit;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.FirmwareVersionRevision = wirelessDiscoveryMda.FirmwareVersionRevision;
            // Only a raw value of exactly 1 turns the auto-path UI on; 0 and any other value leave
            // it off.
            aidInfo.ShowAutoPath = ( wirelessDiscoveryMda.ShowAutoPathUI == 1 ) ? true : false;
            aidInfo.AllowedToBeReadByAnyZenrovioInspire = wirelessDiscoveryMda.AllowedToBeReadByAnyZenrovioInspire;
            // A cast to an enum is not range-checked, so an ID with no matching FittingFormula
            // member is stored as an unnamed enum value rather than failing.
            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            aidInfo.IsHeartRateReceiver = wirelessDiscoveryMda.IsHeartRateReceiver;
            aidInfo.NodeAddress = wirelessDiscoveryMda.DeviceID;
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;
            aidInfo.FFUInProgress = wirelessDiscoveryMda.FFUInProgress;
            aidInfo.CrosBiCrosDeviceType = wirelessDiscoveryMda.CrosBiCrosDeviceType;
            aidInfo.IsResetSettingsInProgress = wirelessDiscoveryMda.IsResetSettingsInProgress;
            aidInfo.NFMIInstrumentAddress = wirelessDiscoveryMda.NFMIInstrumentAddress;
            aidInfo.PairedNFMIInstrumentAddress = wirelessDiscoveryMda.PairedNFMIInstrumentAddress;

            aidInfo.PlatformID = wirelessDiscoveryMda.PlatformID;
            aidInfo.PlatformVersion = wirelessDiscoveryMda.PlatformVersion;
            aidInfo.FirmwareID = wirelessDiscoveryMda.FirmwareID;
            aidInfo.FittingBreakingVersion = wirelessDiscoveryMda.FittingBreakingVersion;
            aidInfo.FittingCompatibleVersion = wirelessDiscoveryMda.FittingCompatibleVersion;
            // The explicit cast throws InvalidCastException when FirmwareConfig is set to anything
            // other than a HiaFirmwareConfiguration; a null value passes the cast.
            HiaFirmwareConfiguration hia = (HiaFirmwareConfiguration)aidInfo.FirmwareConfig;
            aidInfo.AppId = wirelessDiscoveryMda.AppId;
        }

        /// <summary>
        /// We are using a new version number in this mda so we need to add the new version to the mapping and fitting fw layer 
        /// so we know where to pull the data from in the response packet.  
        /// Version with Appid ( backup block name )
        /// </summary>
        private void Version8BindFields(IByteBuffer ByteBuffer, Zenrovio.Hia.Audiology.Communications.WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            // Binder for the non-BLE version 8 layout, the base field set. Version9BindFields
            // reuses it, so any field added here also reaches version 9 packets.
            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            aidInfo.IsBrandedBySuite = wirelessDiscoveryMda.IsBrandedBySuite;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.FirmwareVersionRevision = wirelessDiscoveryMda.FirmwareVersionRevision;
            // Same rule as the BLE binders: ShowAutoPath is true only for a raw value of 1.
            aidInfo.ShowAutoPath = ( wirelessDiscoveryMda.ShowAutoPathUI == 1 ) ? true : false;
            aidInfo.AllowedToBeReadByAnyZenrovioInspire = wirelessDiscoveryMda.AllowedToBeReadByAnyZenrovioInspire;
            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;
            aidInfo.FFUInProgress = wirelessDiscoveryMda.FFUInProgress;
            aidInfo.CrosBiCrosDeviceType = wirelessDiscoveryMda.CrosBiCrosDeviceType;
            aidInfo.IsResetSettingsInProgress = wirelessDiscoveryMda.IsResetSettingsInProgress;

            aidInfo.PlatformID = wirelessDiscoveryMda.PlatformID;
            aidInfo.PlatformVersion = wirelessDiscoveryMda.PlatformVersion;
            aidInfo.FirmwareID = wirelessDiscoveryMda.FirmwareID;
            aidInfo.FittingBreakingVersion = wirelessDiscoveryMda.FittingBreakingVersion;
            aidInfo.FittingCompatibleVersion = wirelessDiscoveryMda.FittingCompatibleVersion;
            // As in the BLE binder, this cast requires FirmwareConfig to be null or a
            // HiaFirmwareConfiguration, otherwise it throws.
            HiaFirmwareConfiguration hia = (HiaFirmwareConfiguration)aidInfo.FirmwareConfig;
            aidInfo.AppId = wirelessDiscoveryMda.AppId;
        }

        /// <summary>
        /// Hybrid device with omni
        /// </summary>
        private void Version9BLEBindFields(IByteBuffer ByteBuffer, Zenrovio.Hia.Audiology.Communications.WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            // The version 9 BLE binder copies the same fields as Version8BLEBindFields plus
            // HybridCircuitCode. It repeats those assignments instead of calling the version 8 BLE
            // binder, so a change to one BLE binder has to be made in the other as well.
            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            aidInfo.IsBrandedBySuite = wirelessDiscoveryMda.IsBrandedBySuite;
            aidInfo.IsDemoUnit = wirelessDiscoveryMda.IsDemoUnit;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.FirmwareVersionRevision = wirelessDiscoveryMda.FirmwareVersionRevision;
            aidInfo.ShowAutoPath = ( wirelessDiscoveryMda.ShowAutoPathUI == 1 ) ? true : false;
            aidInfo.AllowedToBeReadByAnyZenrovioInspire = wirelessDiscoveryMda.AllowedToBeReadByAnyZenrovioInspire;
            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            aidInfo.IsHeartRateReceiver = wirelessDiscoveryMda.IsHeartRateReceiver;
            aidInfo.NodeAddress = wirelessDiscoveryMda.DeviceID;
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;
            aidInfo.FFUInProgress = wirelessDiscoveryMda.FFUInProgress;
            aidInfo.CrosBiCrosDeviceType = wirelessDiscoveryMda.CrosBiCrosDeviceType;
            aidInfo.IsResetSettingsInProgress = wirelessDiscoveryMda.IsResetSettingsInProgress;
            aidInfo.NFMIInstrumentAddress = wirelessDiscoveryMda.NFMIInstrumentAddress;
            aidInfo.PairedNFMIInstrumentAddress = wirelessDiscoveryMda.PairedNFMIInstrumentAddress;

            // new firmware config info
            aidInfo.PlatformID = wirelessDiscoveryMda.PlatformID;
            aidInfo.PlatformVersion = wirelessDiscoveryMda.PlatformVersion;
            aidInfo.FirmwareID = wirelessDiscoveryMda.FirmwareID;
            aidInfo.FittingBreakingVersion = wirelessDiscoveryMda.FittingBreakingVersion;
            aidInfo.FittingCompatibleVersion = wirelessDiscoveryMda.FittingCompatibleVersion;
            HiaFirmwareConfiguration hia = (HiaFirmwareConfiguration)aidInfo.FirmwareConfig;
            aidInfo.AppId = wirelessDiscoveryMda.AppId;
            // HybridCircuitCode is the only field this binder adds over Version8BLEBindFields.
            aidInfo.HybridCircuitCode = wirelessDiscoveryMda.HybridCircuitCode;
        }

        /// <summary>
        /// Hybrid device with omni
        /// </summary>
        private void Version9BindFields(IByteBuffer ByteBuffer, Zenrovio.Hia.Audiology.Communications.WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            // Delegating to the version 8 binder keeps the two non-BLE layouts in step;
            // HybridCircuitCode is assigned after it returns, as the only extra field.
            Version8BindFields(ByteBuffer, aidInfo, wirelessDiscoveryMda);
            aidInfo.HybridCircuitCode = wirelessDiscoveryMda.HybridCircuitCode;
        }

        /// <summary>
        /// Helper to set the fw platform/id/version due to all instruments pre-Evanston not providing this info.
        /// </summary>
        /// <param name="aidInfo"></param>
        private static void SetPreEvanstonFirmwareConfig( WirelessAidDiscoveryInfo aidInfo )
        {
            // Fixed values used for devices whose discovery packet lacks firmware configuration.
            // They differ from the Evanston set only in FirmwareID (4 here, 5 there) and
            // FittingBreakingVersion (6 here, 5 there).
            aidInfo.PlatformID = 6;
            aidInfo.PlatformVersion = 1;
            aidInfo.FirmwareID = 4;
            aidInfo.FittingBreakingVersion = 6;
            aidInfo.FittingCompatibleVersion = 0;
        }

        /// <summary>
        /// Same shape as the pre-Evanston setter: PlatformID 6, PlatformVersion 1 and
        /// FittingCompatibleVersion 0 match; FirmwareID is 5 and FittingBreakingVersion is 5.
        /// </summary>
        private static void SetEvanstonFirmwareConfig( WirelessAidDiscoveryInfo aidInfo )
        {
            aidInfo.PlatformID = 6;
            aidInfo.PlatformVersion = 1;
            aidInfo.FirmwareID = 5;
            aidInfo.FittingBreakingVersion = 5;
            aidInfo.FittingCompatibleVersion = 0;
        }

        /// <summary>
        /// Returns a REM earhook correction from REMEarhookCorrection.xml for the instrument's
        /// product family, style and acoustic plumbing item. It returns null when the file is
        /// missing, when there is no plumbing item or when no entry matches.
        /// </summary>
        private Zenrovio.Hia.Engineering.Firmware.REMCorrection LoadREMEarhookCorrectionIfApplicable( IAudiologyInstrument instrument )
        {
            int productFamilyID = instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID;
            // Enum.GetName returns null for a StyleID that is not a defined Style member; the
            // format call then writes an empty StyleId into the query, which can only match an
            // entry with an empty StyleId.
            string stylename = Enum.GetName( typeof( Style ), instrument.Definition.AudiologyInstrumentConfig.StyleID );

            string fileName = @"REMEarhookCorrection.xml";
            // The file is looked up only in the SDK configuration folder; nothing is cached, so
            // the XML is loaded again on every call.
            string fullPath = Path.Combine( SDKAppSettings.ConfigPath, fileName );
            if ( File.Exists( fullPath ) )
            {
                XmlDocument earhookCorrectionConfiguration = new XmlDocument();
                earhookCorrectionConfiguration.Load( fullPath );
                XmlNode correctionConfiguration = null;
                // Parse the REMEarhookCorrection file and match based on device configuration
                if ( instrument != null && instrument.Model != null && instrument.Model.AcousticPlumbingItem != null )
                {
                    int acousticPlumbing = instrument.Model.AcousticPlumbingItem.Id;
                    // For product family 12, plumbing item 3 and a style named S, the query
                    // becomes
                    // REMEarhookCorrection/ProductFamily[@ProductFamilyId='12']/AppliesTo[@StyleId='S'][@AcousticPlumbingItemId='3'].
                    // SelectSingleNode takes the first match in document order.
                    string earhookCorrectSearchString = @"REMEarhookCorrection/ProductFamily[@ProductFamilyId='{0}']" +
                                            "/AppliesTo[@StyleId='{1}'][@AcousticPlumbingItemId='{2}']";
                    correctionConfiguration = earhookCorrectionConfiguration.SelectSingleNode( string.Format( CultureInfo.InvariantCulture, earhookCorrectSearchString, productFamilyID, stylename, acousticPlumbing ) );
                }

                // The lookup takes two steps. The matching AppliesTo node only names a correction
                // set in its EarhookCorrection attribute, and that name is then used to find the
                // EarhookCorrection element holding the data.
                if ( correctionConfiguration != null && correctionConfiguration.Attributes[ "EarhookCorrection" ] != null )
                {
                    string value = correctionConfiguration.Attributes[ "EarhookCorrection" ].Value;
                    // The name is matched against the CorrectionData attribute, so several
                    // AppliesTo entries can share one correction block.
                    XmlNode gainCorrectionNode = earhookCorrectionConfiguration.SelectSingleNode( string.Format( CultureInfo.InvariantCulture, "REMEarhookCorrection/EarhookCorrection[@CorrectionData='{0}']", value ) );
                    var correction = new Zenrovio.Hia.Engineering.Firmware.REMCorrection();
                    correction.Load( gainCorrectionNode );
                    return correction;
                }
            }
            else
            {
                // A missing file is not treated as an error; it is logged at Info level and the
                // caller receives null, meaning no correction.
                m_log.Info( "REMEarhookCorrection file not found -> " + fullPath.ToString() );
                return null;
            }
            return null;
        }

        /// <summary>
        /// Works like the earhook loader but keys on product family and matrix gain, and the file
        /// name is supplied by the caller. The file is resolved against SDKAppSettings.ConfigPath.
        /// </summary>
        private Zenrovio.Hia.Engineering.Firmware.REMCorrection LoadREMGainCorrectionIfApplicable( IAudiologyInstrument instrument, string gainCorrectionFileName )
        {
            // A null instrument means no correction; returning early avoids dereferencing
            // Definition below.
            if ( instrument == null )
            {
                return null;
            }

            int productFamilyID = instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID;
            // The matrix gain from the instrument definition is the second key of the lookup.
            int gainLevel = instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain;

            string fileName = gainCorrectionFileName;

            string fullPath = Path.Combine( SDKAppSettings.ConfigPath, fileName );

            if ( File.Exists( fullPath ) )
            {
                XmlDocument gainCorrectionConfiguration = new XmlDocument();
                gainCorrectionConfiguration.Load( fullPath );
                XmlNode correctionConfiguration = null;

                // Parse the REMGainCorrection file and match based on device configuration
                if ( instrument != null )
                {
                    // For product family 12 and matrix gain 40 this becomes
                    // REMGainCorrection/ProductFamily[@ProductFamilyId='12'][@MatrixGain='40'].
                    // InvariantCulture keeps the numbers in a fixed format whatever the machine's
                    // culture is.
                    string gainCorrectSearchString = @"REMGainCorrection/ProductFamily[@ProductFamilyId='{0}'][@MatrixGain='{1}']";
                    correctionConfiguration =
                        gainCorrectionConfiguration.SelectSingleNode( string.Format( CultureInfo.InvariantCulture, gainCorrectSearchString, productFamilyID, gainLevel ) );
                }

                // The matched node names a correction set in its GainCorrection attribute; that
                // name is then resolved against GainCorrection elements by CorrectionData.
                if ( correctionConfiguration != null && correctionConfiguration.Attributes[ "GainCorrection" ] != null )
                {
                    string value = correctionConfiguration.Attributes[ "GainCorrection" ].Value;
                    XmlNode gainCorrectionNode = gainCorrectionConfiguration.SelectSingleNode( string.Format( CultureInfo.InvariantCulture, "REMGainCorrection/GainCorrection[@CorrectionData='{0}']", value ) );
                    var correction = new Zenrovio.Hia.Engineering.Firmware.REMCorrection();
                    correction.Load( gainCorrectionNode );
                    return correction;
                }
            }
            else
            {
                // After logging, control falls through to the shared return null, so a missing
                // file and a missing match look the same to the caller.
                m_log.Info( "REMGainCorrection file not found -> " + fullPath.ToString() );
            }
            return null;
        }//end LoadREMGainCorrectionIfApplicable

        /// <summary>
        /// Hook run before a write to the instrument. It passes the handle and its audiology
        /// instrument to the firmware programming service that fits the handle's firmware
        /// configuration.
        /// </summary>
        public void OnBeforeWrite( IAudiologyInstrumentHandle aiHandle )
        {
            // The explicit cast throws InvalidCastException for handles of another type; a null
            // handle passes the cast and is caught by the check below.
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)aiHandle;
            if ( hiaHandle == null )
            {
                throw new InstrumentHandleNullException( "invalid Audiology handle for HIAProgrammingService.OnBeforeWrite" );
            }
            // The instrument is taken from the handle's firmware definition support so the
            // firmware service receives the same instrument model the handle was built with.
            IAudiologyInstrument instrument = hiaHandle.HIAFirmwareDefinitionSupport.AudiologyInstrument;
            Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandle engineeringHandle = hiaHandle.EngineeringHandle;
            if ( engineeringHandle == null )
            {
                throw new InstrumentHandleNullException( "invalid instrument handle for HIAProgrammingService.OnBeforeWrite" );
            }
            // The firmware service is chosen from the engineering handle's PlatformID and
            // FirmwareID, so EngineeringHandle and its FirmwareConfig must be set before any
            // write.
            IFirmwareProgrammingService firmwareProgrammingService = GetFirmwareProgrammingService( engineeringHandle.FirmwareConfig.PlatformID, engineeringHandle.FirmwareConfig.FirmwareID );
            firmwareProgrammingService.OnBeforeWrite( aiHandle, instrument );
        }

        /// <summary>
        /// Counterpart of OnBeforeWrite, run after the write. It uses the same handle checks and
        /// the same platform and firmware lookup, then calls OnAfterWrite on that service.
        /// </summary>
        public void OnAfterWrite( IAudiologyInstrumentHandle aiHandle )
        {
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)aiHandle;
            if ( hiaHandle == null )
            {
                throw new InstrumentHandleNullException( "invalid Audiology handle for HIAProgrammingService.OnAfterWrite" );
            }
            IAudiologyInstrument instrument = hiaHandle.HIAFirmwareDefinitionSupport.AudiologyInstrument;
            Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandle engineeringHandle = hiaHandle.EngineeringHandle;
            if ( engineeringHandle == null )
            {
                throw new InstrumentHandleNullException( "invalid instrument handle for HIAProgrammingService.OnAfterWrite" );
            }
            // Resolving the service again from the handle means the before and after hooks reach
            // the same implementation as long as the handle's firmware configuration stays the
            // same.
            IFirmwareProgrammingService firmwareProgrammingService = GetFirmwareProgrammingService( engineeringHandle.FirmwareConfig.PlatformID, engineeringHandle.FirmwareConfig.FirmwareID );
            firmwareProgrammingService.OnAfterWrite( aiHandle, instrument );
        }

        /// <summary>
        /// Forwards the side and icon state strings unchanged to the hardware programmer; this
        /// class does not check or interpret them.
        /// </summary>
        public void UpdateUserInterfaceState( string side, string iconState )
        {
            _programmer.UpdateUserInterfaceState( side, iconState );
        }
    }

    /// <summary>
    /// Groups the parameters saved for one memory block. Being a struct, a default instance has a
    /// null ParamValues list, so code filling it must create the list first.
    /// </summary>
    public struct SavedMemParameters
    {
        /// <summary>
        /// Identifies which memory block the saved values in ParamValues belong to.
        /// </summary>
        public MemoryTypeID MemBlock
        {
            get;
            set;
        }
        /// <summary>
        /// Values to write back for MemBlock; each entry is a RestoreParameter.
        /// </summary>
        public System.Collections.Generic.List<RestoreParameter> ParamValues
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Public since the suite uses this class to enforce the same starting offsets in the current 
    /// and prior fw revisions.
    /// </summary>
    public class WirelessDiscoveryPacketDataMapping
    {
        /// <summary>
        /// The int.MinValue defaults are always replaced, because the only constructor sets both
        /// fields.
        /// </summary>
        int _StartAddressOffset = int.MinValue;
        int _NumberOfBytes = int.MinValue;


        /// <summary>
        /// No check is made on the arguments, so a negative offset or byte count is stored as
        /// given. The range covered runs from the start offset to offset plus count minus one; for
        /// example (49, 44) covers offsets 49 through 92.
        /// </summary>
        public WirelessDiscoveryPacketDataMapping(int startAddressOffset, int numberOfBytes)
        {
            this._StartAddressOffset = startAddressOffset;
            this._NumberOfBytes = numberOfBytes;
        }

        /// <summary>
        /// The the starting address of the wireless packet data
        /// </summary>
        public int StartAddressOffset
        {
            // Read-only, since a mapping cannot change after it is built; lists of these act as
            // fixed packet layouts.
            get
            {
                return this._StartAddressOffset;
            }
        }

        /// <summary>
        /// The number of bytes in the wireless packet data
        /// </summary>
        public int NumberOfBytes
        {
            // The count, together with StartAddressOffset, bounds the bytes taken from the
            // discovery packet for this mapping.
            get
            {
                return this._NumberOfBytes;
            }
        }
    }
}
