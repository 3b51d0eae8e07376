/*
 * Implements the firmware-level programming operations for one family of hearing-aid firmware, on
 * top of a shared programming service and an instrument programmer. The operations cover branding
 * a connected aid, identifying its engineering data and firmware version, clearing its data log,
 * and playing tones and voice notifications. They also turn raw real-time measurements into
 * corrected per-band and per-channel data. Most operations cast the audiology handle and
 * instrument to their HIA and engineering types and set parameters in the instrument's firmware
 * data. They then either capture a write transaction through the handle's firmware definition
 * support and pass it to the programming service, or send a firmware command directly. Besides the
 * two injected collaborators, the only state kept across calls is the pair of per-side real-time
 * averaging queues and the data-log block list filled at construction.
 */
using log4net;
using Zenrovio.Framework;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Many members are virtual, so a subclass for another firmware family can replace single steps
    /// while keeping the rest of each flow. Examples are the blocks read at brand, the versions
    /// accepted, the brand content mask, or how tones are set up.
    /// </summary>
    [System.Reflection.Obfuscation( Exclude = true, ApplyToMembers = false )]
    public class TatraProgrammingService : IFirmwareProgrammingService
    {
        #region BrandCapabilities

        /// <summary>
        /// Snapshot of which optional brand content an instrument has, taken once in Brand and
        /// passed to both GetBrandContentTypes (to widen the write mask) and ReadBrandingParameters
        /// (to read extra blocks), so both decisions come from the same values. Being a struct, it
        /// is copied when passed, so a callee changing a flag does not affect the caller's copy.
        /// </summary>
        protected struct BrandCapabilities
        {
            /// <summary>
            /// Creates an instance of BrandCapabilities based on the firmware data in the supplied Hybrid.
            /// </summary>
            public static BrandCapabilities Create( HIAInstrument hybrid )
            {
                EngineeringInstrument engineeringInstrument = ( EngineeringInstrument ) hybrid;

                // FFU and MaxOCLThresholds depend only on whether the firmware data defines the
                // EEPROM block or manufacturer data area A. REM is a bit test: if
                // CalibrationsSupported has the real-ear bit plus other bits set, the AND keeps
                // just that bit and equals it, so REM is true. If the bit is clear, the AND is 0
                // and REM is false.
                return new BrandCapabilities()
                {
                    FFU = engineeringInstrument.FirmwareData.GetMemoryTypes().Contains( MemoryTypeID.EEPROM_MemoryID ),
                    REM = ( ( int ) hybrid.Definition.CalibrationsSupported & ( int ) Zenrovio.Hia.Audiology.Definition.CalibrationType.RealEarMeasurmentCalibrated ) == ( int ) Zenrovio.Hia.Audiology.Definition.CalibrationType.RealEarMeasurmentCalibrated,
                    MaxOCLThresholds = engineeringInstrument.FirmwareData.GetMemoryTypes().Contains( MemoryTypeID.ManufacturerDataArea_A_ModelID ),
                    WirelessFirmwareButWiredProduct = hybrid.Definition.SupportsAudiologyFeature( AudiologyFeature.WirelessFirmwareBuild )
                };
            }

            /// <summary>
            /// True when the firmware data defines the EEPROM block; it adds FirmwareFieldUpdate to
            /// the brand write mask and an EEPROM read during branding.
            /// </summary>
            public bool FFU
            {
                get;
                set;
            }

            /// <summary>
            /// True when the definition supports real-ear calibration; it adds
            /// RealEarMeasurementData to the mask and a read of the DSP options area block.
            /// </summary>
            public bool REM
            {
                get;
                set;
            }

            /// <summary>
            /// True when manufacturer data area A exists in the firmware data; it adds the OCL
            /// max-threshold content to the mask and a read of that block.
            /// </summary>
            public bool MaxOCLThresholds
            {
                get;
                set;
            }

            /// <summary>
            /// Set to true when we have wireless firmware but a wired product.  This is for MRIE products.
            /// </summary>
            public bool WirelessFirmwareButWiredProduct
            {
                // Settable only from inside the struct, so code outside reads the value Create
                // took from the definition's WirelessFirmwareBuild audiology feature.
                get;
                private set;
            }
        }

        #endregion //BrandCapabilities

        #region FieldFix Classes

        /// <summary>
        /// A RawMemoryFieldFix is a container of RawMemoryWrites.  
        /// If IsApplicable returns true for an audiology instrument, then each write in MemoryToWrite will be executed at brand. 
        /// Depending on the storage classes (and particularly MemoryRange StorageClasses), these values may be written to the audiology instrument, the programmer's firmware data, or the device's live data.
        /// </summary>
        public class RawMemoryFieldFix
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="isApplicable"></param>
            /// <param name="memoryToWrite"></param>
            public RawMemoryFieldFix( Func<IAudiologyInstrument, bool> isApplicable, List<RawMemoryWrite> memoryToWrite )
            {
                // Both references are stored as given and the list is not copied, so items a
                // caller adds to its list later are seen by every later application of the fix.
                this.IsApplicable = isApplicable;
                this.MemoryToWrite = memoryToWrite;
            }
            /// <summary>
            /// Predicate run against the instrument by ApplyFieldFixesRequiringRawMemoryWrites. A
            /// fix whose predicate returns false contributes no writes, and an exception thrown
            /// from it propagates out of that method.
            /// </summary>
            public Func<IAudiologyInstrument, bool> IsApplicable
            {
                get;
            }
            /// <summary>
            /// Writes are performed in list order, one byte each; an empty list makes the fix a
            /// no-op even when it applies.
            /// </summary>
            public List<RawMemoryWrite> MemoryToWrite
            {
                get;
            }
        }

        /// <summary>
        /// A RawMemoryWrite is a class that provides the RawMemoryWrite with everything it needs to bypass Engineering memory class definitions and directly write to firmware data
        /// </summary>
        public class RawMemoryWrite
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="memoryBlock"></param>
            /// <param name="memoryAddress"></param>
            /// <param name="valueToWrite"></param>
            public RawMemoryWrite( MemoryTypeID memoryBlock, uint memoryAddress, byte valueToWrite )
            {
                // MemoryAddress is passed unchanged both to the block's Data setter and as the
                // StartAddress of the one-byte range sent to the aid.
                this.MemoryBlock = memoryBlock;
                this.MemoryAddress = memoryAddress;
                this.ValueToWrite = valueToWrite;
            }
            public MemoryTypeID MemoryBlock
            {
                get;
            }
            public uint MemoryAddress
            {
                get;
            }
            /// <summary>
            /// A single byte, so a fix that changes several bytes needs one RawMemoryWrite per
            /// byte.
            /// </summary>
            public byte ValueToWrite
            {
                get;
            }
        }

        #endregion //FieldFix Classes

        #region Fields

        /// <summary>
        /// Shared logger for all instances; it records brand messages about skipped manufacturing
        /// settings and the hybrid ID read during identification.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger( typeof( TatraProgrammingService ) );
        /// <summary>
        /// Ramp length available to subclasses; the same value 32 appears as
        /// CUSTOM_TONE_RAMP_DURATION in the newer GenerateCustomTone overload.
        /// </summary>
        protected const int TONE_RAMP_UP_DOWN_DURATION = 32;
        /// <summary>
        /// Used as a parameter identifier, not a duration. PlaySSIToneSetParams writes the tone
        /// index into common RAM parameter 0xC0 (192) through this constant.
        /// </summary>
        protected const int CONTINUOUS_TONE_PLAY = 0xC0;

        /// <summary>
        /// Slow and fast pairs chosen by SetSoundCalibrationInputLevelTimeConstants, which writes
        /// the time constant to parameter 1141 and the limit to 1140. The fast values are about 17
        /// and 18 times smaller (0.765/0.0449 ≈ 17.0, 0.381/0.0209 ≈ 18.2).
        /// </summary>
        private const double DefaultEnvironmentDetectionPowerTimeConstant = 0.765;
        private const double FastEnvironmentDetectionPowerTimeConstant = 0.0449;
        private const double DefaultEnvironmentDetectionPowerLimit = 0.381;
        private const double FastEnvironmentDetectionPowerLimit = 0.0209;

        /// <summary>
        /// Eighty frequencies from 100 Hz to 8000 Hz in 100 Hz steps; index i holds (i + 1) * 100.
        /// </summary>
        private static readonly int[] m_modelingFrequencies = new int[] { 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000,
                                                                          1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 1900, 2000,
                                                                          2100, 2200, 2300, 2400, 2500, 2600, 2700, 2800, 2900, 3000,
                                                                          3100, 3200, 3300, 3400, 3500, 3600, 3700, 3800, 3900, 4000,
                                                                          4100, 4200, 4300, 4400, 4500, 4600, 4700, 4800, 4900, 5000,
                                                                          5100, 5200, 5300, 5400, 5500, 5600, 5700, 5800, 5900, 6000,
                                                                          6100, 6200, 6300, 6400, 6500, 6600, 6700, 6800, 6900, 7000,
                                                                          7100, 7200, 7300, 7400, 7500, 7600, 7700, 7800, 7900, 8000 };

        /// <summary>
        /// One averaging queue per ear, created with the service and kept for its lifetime. Samples
        /// from successive ApplyModelCorrectionsToRealTimeData calls for the same side therefore
        /// accumulate in one shared average.
        /// </summary>
        private TatraRealTimeDataQueue _tatraRealTimeDataQueueLeft = new TatraRealTimeDataQueue();
        private TatraRealTimeDataQueue _tatraRealTimeDataQueueRight = new TatraRealTimeDataQueue();

        /// <summary>
        /// Shared programming service. It supplies the checksum-on-read setting, firmware
        /// configuration, transaction writes, MDA copies and the synchronized noise-state queries
        /// used below.
        /// </summary>
        protected HIAProgrammingService _ProgrammingService;
        /// <summary>
        /// Performs the raw block reads, identity reads, firmware commands, measurements and
        /// protocol writes against a connected aid's engineering handle.
        /// </summary>
        protected InstrumentProgrammer _instrumentProgrammer;
        /// <summary>
        /// Filled once by the constructor through the virtual PopulateDataLogDataBlocks; subclasses
        /// add their own block IDs there.
        /// </summary>
        protected List<MemoryTypeID> _dataLogDataBlocks = new List<MemoryTypeID>();

        #endregion

        #region Constructor

        /// <summary>
        /// Both collaborators are stored before the virtual PopulateDataLogDataBlocks runs, so an
        /// override can use them. C# runs this base constructor before a subclass's constructor
        /// body, so an override cannot rely on fields that body sets.
        /// </summary>
        public TatraProgrammingService( HIAProgrammingService ProgrammingService, InstrumentProgrammer instrumentProgrammer )
        {
            this._ProgrammingService = ProgrammingService;
            this._instrumentProgrammer = instrumentProgrammer;

            PopulateDataLogDataBlocks();
        }
        #endregion

        #region Methods

        /// <summary>
        /// The list starts empty, so an override that skips the base call leaves this block out.
        /// </summary>
        protected virtual void PopulateDataLogDataBlocks()
        {
            // Brand clears the data log data, so no need to add the layout mem block here. 
            _dataLogDataBlocks.Add( MemoryTypeID.DataLogFirmwareData_A_ModelID );
        }

        // This was refactored to support sending more brand options to support certain projects like HANSA
        public virtual IAudiologyInstrument Brand( Side sideProgrammer, IAudiologyInstrumentHandle audiologyHandle, IAudiologyIdentityMda audiologyIdentityMda,
             IFittingMda fittingMda = null, bool MdasOnly = false, IEngineeringIdentityMda engineeringIdentityMda = null )
        {
            // START brand/replace
            _ProgrammingService.EnableAidControls( audiologyHandle, false );

            // Brands an aid. It builds an instrument from the identity and fitting MDAs, reads
            // current blocks from the aid into it, adopts the aid's hybrid ID and applies
            // manufacturing settings unless MdasOnly. It then sets brand-time parameters and
            // writes one transaction whose mask comes from the instrument's capabilities.
            // MdasOnly, or incompatible manufacturing settings, shrink that write to AllMdas. The
            // handle must be a HiaAudiologyInstrumentHandle, or this cast throws
            // InvalidCastException.
            HiaAudiologyInstrumentHandle audiologyInstrumentHandle = ( HiaAudiologyInstrumentHandle ) audiologyHandle;

            // Taken from the handle before any instrument is built, so the new instrument's
            // firmware data follows the configuration of the aid on this handle.
            IFirmwareConfiguration audiologyHandleFirmwareConfiguration = _ProgrammingService.GetFirmwareConfiguration( audiologyHandle );

            // Create an audiology instrument with the VCT chip's Manufacturing Settings as the base
            IAudiologyInstrument audiologyInstrument = null;
            // Declared outside the using block so the capabilities survive disposal of the
            // manufacturing-settings instrument.
            BrandCapabilities brandCapabilities;
            // The manufacturing-settings instrument exists only for the platform compatibility
            // check and is disposed at the end of this block. That check runs before anything is
            // read from or written to the aid.
            using ( IAudiologyInstrument manufacturingSettingsAudiologyInstrument =
                AudiologyInstrumentBuilder.CreateInstrument( audiologyIdentityMda, true ) )
            {
                // Check the requested platforms are compatible.  
                _ProgrammingService.PlatformMustBeCompatible( audiologyInstrumentHandle, manufacturingSettingsAudiologyInstrument, sideProgrammer );

                // Create an audiology instrument with the actual hearing aid's fitting settings as the base for all persistent mem blocks
                audiologyInstrument = AudiologyInstrumentBuilder.CreateInstrument( audiologyIdentityMda,
                                                                                   fittingMda,
                                                                                   audiologyHandleFirmwareConfiguration,
                                                                                   true );

                audiologyInstrument.PrivateFirmwareAccessEnabled = true;

                // Capabilities come from the fitting-based instrument that Brand returns, not from
                // the disposed one, so they describe the blocks that will be read and written.
                brandCapabilities = BrandCapabilities.Create( ( HIAInstrument ) audiologyInstrument );
            }

            // Starts from BrandingContentType plus the capability flags; it may be replaced
            // wholesale by AllMdas further down.
            InstrumentContentTypes contentMask = GetBrandContentTypes( brandCapabilities );

            if ( audiologyInstrument == null )
            {
                throw new NullReferenceException( "IAudiologyInstrument is null" );
            }

            // Only Left or Right is accepted for the programmer side; any other Side value throws
            // before any block is read or written here.
            if ( ( sideProgrammer != Side.Left ) && ( sideProgrammer != Side.Right ) )
            {
                throw new ArgumentException( "The programmer side must set to left or right" );
            }

            // Only EngineeringException is caught and mapped. Other types, such as the
            // AudiologyException from an unsupported firmware version, pass through unmapped.
            try
            {
                // The engineering instrument does the hard work in
                //   * converting the audiology instrument to firmware data blocks,
                //   * determining the identity mda, and
                //   * determining the number of channels
                EngineeringInstrument instrument = ( EngineeringInstrument ) ( HIAInstrument ) audiologyInstrument;

                // HYBRID ID -> the ENUM that is passed in has the default ID, so we need to replace it with the current one being used
                // for the live programming session
                if ( engineeringIdentityMda != null )
                {
                    // With a caller-supplied engineering identity, only its hybrid ID is copied
                    // into the instrument. Without one, the instrument's own identity is what the
                    // handle receives below.
                    instrument.EngineeringInstrumentIdentity.HybridId = engineeringIdentityMda.HybridId;
                }
                else
                {
                    engineeringIdentityMda = instrument.EngineeringInstrumentIdentity;
                }

                // A null fittingMda falls back to the instrument's own FittingMDA, so the later
                // GetBuffer call and IFittingMdaV1 cast work on that object.
                if ( fittingMda == null )
                {
                    fittingMda = audiologyInstrument.FittingMDA;
                }

                // The handle is pointed at the instrument's firmware data and identity before any
                // read, so reads through the handle's engineering handle fill the data the
                // transaction is later captured from.
                audiologyInstrumentHandle.FirmwareData = instrument.FirmwareData;
                audiologyInstrumentHandle.EngineeringIdentity = engineeringIdentityMda;

                // Reads the shared block into the instrument's firmware data with the service's
                // checksum setting. This happens before the version check, so an unsupported aid
                // has had this block read but nothing written.
                _instrumentProgrammer.Read( audiologyInstrumentHandle.EngineeringHandle,
                                            instrument.FirmwareData,
                                            MemoryTypeID.Shared_MemoryID,
                                            _ProgrammingService.ChecksumOnRead );

                // Throws AudiologyException for an unsupported firmware ID or version. It escapes
                // Brand unmapped, and nothing has been written to the aid at that point.
                CheckSupportedBrandVersions( instrument.FirmwareData.FirmwareConfig, _ProgrammingService.GetInstrumentFirmwareVersion( audiologyInstrumentHandle ) );

                // Read the identity mda values from the device
                // Not everything in the instrument is as the aid should be,
                // so go retrieve the 
                // identity that is on the aid
                IEngineeringIdentityMda identity = null;

                // Identity read failures raising ArgumentException are ignored and the instrument
                // keeps the hybrid ID chosen above; other exceptions propagate.
                try
                {
                    identity = _instrumentProgrammer.ReadIdentity( audiologyInstrumentHandle.EngineeringHandle, instrument.FirmwareData, false );

                    // A lab hybrid ID on the aid is ignored, so a lab aid keeps the requested
                    // hybrid ID instead of its own.
                    if ( ( identity != null ) && ( !HIAProgrammingService.LAB_HYBRID_IDS.Contains( identity.HybridId ) ) )
                    {
                        // if the hybrid id on the aid versus the current being used don't match, this means
                        // the aid is brandable with multiple hybrid ids; therefore, update the new instrument
                        var idOnAid = new HybridID( identity.HybridId.PartA, identity.HybridId.PartB, identity.HybridId.PartC );

                        // The aid's ID is rebuilt from its three parts and replaces the
                        // instrument's only when they differ. For example, requested A.B.C on an
                        // aid reporting A.B.D leaves the instrument with A.B.D.
                        if ( !instrument.EngineeringInstrumentIdentity.HybridId.Equals( idOnAid ) )
                        {
                            instrument.EngineeringInstrumentIdentity.HybridId = idOnAid;
                        }
                    }
                }
                catch ( ArgumentException )
                {
                    // The aid is the bare mailbox, so this exception should not
                    // be thrown
                }

                // If a compatible aid was detected, set up the aid's identity        
                IAudiologyIdentityMdaV1 myAudiologyIdentityMda = ( IAudiologyIdentityMdaV1 ) audiologyInstrument.IdentityMDA;
                // Brand time (UTC), Normal access mode and Operational state are set on the
                // instrument's identity MDA object before the MDA buffers are copied into the
                // firmware definition.
                myAudiologyIdentityMda.BrandTime = DateTime.UtcNow;
                myAudiologyIdentityMda.AccessMode = AudiologyIdentityMdaAccessMode.Normal;
                myAudiologyIdentityMda.AidState = AidStateEnum.Operational;

                // copy the mdas directly to the firmware definition.
                _ProgrammingService.SetFirmwareDefinitionData( instrument, MemoryTypeID.ManufacturingIdentityMDA_ModelID, audiologyIdentityMda.GetBuffer() );

                // Copies the fitting MDA as raw bytes into the firmware definition; this is the
                // instrument's own MDA when the caller passed none.
                _ProgrammingService.SetFirmwareDefinitionData( instrument, MemoryTypeID.FittingMDA_ModelID, fittingMda.GetBuffer() );

                // Copied after the hybrid ID updates above, so the engineering identity buffer
                // carries the final ID.
                _ProgrammingService.SetFirmwareDefinitionData( instrument, MemoryTypeID.EngineeringInstrumentIdentityMDA_ModelID, instrument.EngineeringInstrumentIdentity.GetBuffer() );

                // Reads the remaining branding blocks from the aid into the instrument's firmware
                // data, including the optional ones chosen by the capabilities.
                ReadBrandingParameters( audiologyInstrumentHandle, brandCapabilities, instrument );

                // Stays true in MdasOnly mode, where SetToMfgSettings is never attempted; MdasOnly
                // alone still forces the AllMdas mask below.
                bool manuSettingsSet = true;

                if ( !MdasOnly )
                {
                    try
                    {
                        // Loads manufacturing defaults into the instrument. An incompatibility is
                        // reported through ManufacturingSettingsNotCompatible and does not abort
                        // Brand.
                        audiologyInstrument.SetToMfgSettings();
                    }
                    catch ( ManufacturingSettingsNotCompatible exc )
                    {
                        // False narrows the later write to AllMdas, so the aid's non-MDA content
                        // is not overwritten when defaults cannot be applied.
                        manuSettingsSet = false;
                        System.Console.WriteLine( "The brand method is not setting manufacturing settings. " + exc.Message.ToString() );
                        m_log.Info( "The brand method is not setting manufacturing settings. " + exc.Message );
                    }

                }

                // Turn off/remove any acoustic plumbing from the model once the mfg. defaults for the
                // device have been loaded onto the aid.  This is so the acoustic plumbing device does 
                // not skew the real ear to coupler differences tests run in the brand process.  This also makes
                // sure the aid is in its "normal" state when brand is completed.
                instrument.Model.ModelData.SetAcousticPlumbingItemToManufacturingDefaultIfEquipped();

                // Parameter 0, channel 0 of Basic memory is set from the instrument's side: Left
                // gives 1, Right gives 2, and any other side keeps the initial 1.
                double brandingAudioPowerMode = 1;
                IFittingMdaV1 fittingMdaV1 = ( IFittingMdaV1 ) fittingMda;
                if ( audiologyInstrument.Side == Side.Left )
                {
                    brandingAudioPowerMode = 1;
                }
                else if ( audiologyInstrument.Side == Side.Right )
                {
                    brandingAudioPowerMode = 2;
                }
                instrument.SetParamValue( MemoryTypeID.Basic_MemoryID, ( ParamIdentifier ) 0, 0, brandingAudioPowerMode );

                // Update database/sync'ing state
                _ProgrammingService.BrandProductCatalogDatabaseVersion( ( HIAInstrument ) audiologyInstrument );

                // Style gate: only style IDs below 13 that also have the DefaultToneBurst circuit
                // feature get the two Compass parameters set. For example, style 12 qualifies,
                // while 13 and 14 do not.
                int maxStyleID = 13;
                // 133 HANSA maps to style 14 "Marvel" which is using hansa firmware.
                if ( ( audiologyInstrument.Definition.AudiologyInstrumentConfig.StyleID < maxStyleID ) &&
                    ( audiologyInstrument.Definition.SupportsCircuitFeature( CircuitFeatures.DefaultToneBurst ) ) )
                {

                    // fittingMdaV1, cast unconditionally above, supplies a copy of the audiogram
                    // from which the threshold curve for the instrument's side is taken.
                    AudiogramCurve freqAudiogram = fittingMdaV1.GetAudiogramCopy( true ).GetATLCurve( audiologyInstrument.Side );
                    // Parameter 149 is set only when a 500 Hz point exists, is not -32767 and is
                    // at most 70. A value of 65 sets it; 75 or a missing point leaves it
                    // unchanged.
                    if ( freqAudiogram.ContainsKey( 500 ) && freqAudiogram[500].Value != -32767 && freqAudiogram[500].Value <= 70 )
                    {
                        instrument.SetParamValue( MemoryTypeID.Compass_A_Algorithm_1_MemoryID, ( ParamIdentifier ) 149, 0, 1 );
                    }
                    // Parameter 302 is set to 1 for every instrument that passes the style gate,
                    // whatever the audiogram holds.
                    instrument.SetParamValue( MemoryTypeID.Compass_A_Algorithm_1_MemoryID, ( ParamIdentifier ) 302, 0, 1 );
                }

                // Replaces the capability mask outright rather than OR-ing into it, so optional
                // content such as field-update or REM data is not written in this case.
                if ( ( !manuSettingsSet ) || ( MdasOnly ) )
                {
                    contentMask = InstrumentContentTypes.AllMdas;
                }

                // The side passed here is the programmer side, not the instrument's Side used for
                // the power-mode value above.
                WriteTransactionInstructions transactionInstructions = new WriteTransactionInstructions( sideProgrammer, contentMask, InstrumentWriteOptions.AllCacheStatesAndActivateFittingMemory );

                // Captured after every parameter change above, so the single write carries the
                // manufacturing defaults, MDA copies and brand-time parameters together.
                IInstrumentWriteTransaction transaction = audiologyInstrumentHandle.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction( audiologyInstrumentHandle, transactionInstructions );

                _ProgrammingService.WriteTransaction( audiologyInstrumentHandle, transaction );

                // Only instruments with the FallbackCircuit feature get the static-filter reset
                // and message-data clear, and only after the main write returned.
                if ( audiologyInstrument.Definition.SupportsAudiologyFeature( AudiologyFeature.FallbackCircuit ) )
                {
                    // reset filters and clear the UL MSG cache in instrument handle when brand is called.
                    _ProgrammingService.ManuallyResetFBCStaticFilters( sideProgrammer, audiologyInstrument, audiologyInstrumentHandle );
                    _ProgrammingService.ClearFBCMSGData( sideProgrammer, audiologyInstrument, audiologyInstrumentHandle );
                }

                // Reached only when every step above completed or its failure was tolerated by one
                // of the inner catches.
                _ProgrammingService.AttachInstrument( audiologyInstrument, audiologyInstrumentHandle );
            }
            catch ( EngineeringException engineeringException )
            {
                // Engineering failures from any step in the try, including block reads and the
                // transaction write, are translated here.
                ExceptionMapper.MapAndThrowEngineeringException( engineeringException );
            }

            return audiologyInstrument;
        }

        /// <summary>
        /// Starting mask for the brand write; subclasses override it to change the base that
        /// GetBrandContentTypes extends.
        /// </summary>
        protected virtual InstrumentContentTypes BrandingContentType
        {
            get
            {
                return InstrumentContentTypes.TatraBranding;
            }
        }

        /// <summary>
        /// Accepts the aid only when its major.minor version is in the list for its FirmwareID,
        /// ignoring build and revision. For example, FirmwareID 3 with version 1.5.12 is checked as
        /// 1.5 and matches; 1.6.0 on the same ID throws. An ID without a case leaves the list
        /// empty, so every version of it is rejected. A null fwVersion throws
        /// NullReferenceException.
        /// </summary>
        protected virtual void CheckSupportedBrandVersions( FirmwareConfig fwConfig, System.Version fwVersion )
        {
            var supportedVersions = new List<System.Version>();

            switch ( fwConfig.FirmwareID )
            {
                case 1: // CI
                    supportedVersions.Add( new System.Version( 1, 00 ) );
                    break;

                case 2: // Tatra
                    supportedVersions.Add( new System.Version( 1, 01 ) );
                    break;

                case 3: // Tatra2
                    supportedVersions.Add( new System.Version( 1, 02 ) );
                    // Integer literals ignore leading zeros, so 05 here is minor 5 and equals the
                    // Version(1, 5) entry of FirmwareID 7; likewise 01 and 06 are minors 1 and 6.
                    supportedVersions.Add( new System.Version( 1, 05 ) );
                    break;

                case 6: // tatra4
                    supportedVersions.Add( new System.Version( 1, 06 ) );
                    break;

                case 7: // tatra5
                    supportedVersions.Add( new System.Version( 1, 5 ) );
                    supportedVersions.Add( new System.Version( 1, 30 ) );
                    break;

                case 9: // Faraday1
                    supportedVersions.Add( new System.Version( 1, 9 ) );
                    break;

                case 11: // Archimedes
                    supportedVersions.Add( new System.Version( 1, 21 ) );
                    break;
            }

            // Two-part versions have build and revision -1 on both sides, so Contains effectively
            // compares only major and minor.
            if ( !supportedVersions.Contains( new System.Version( fwVersion.Major, fwVersion.Minor ) ) )
            {
                // The message shows major.minor.build, while the check used only major.minor.
                string message = string.Format( CultureInfo.InvariantCulture, "Firmware version {0} unsupported by Brand operation!", fwVersion.ToMajorMinorBuildString() );
                throw new AudiologyException( message );
            }
        }

        /// <summary>
        /// Combines the flags with bitwise OR, so a base mask that already contains a flag is
        /// unaffected. Example: FFU and REM true, MaxOCLThresholds false gives BrandingContentType
        /// | FirmwareFieldUpdate | RealEarMeasurementData.
        /// </summary>
        protected virtual InstrumentContentTypes GetBrandContentTypes( BrandCapabilities caps )
        {
            InstrumentContentTypes contentMask = this.BrandingContentType;

            if ( caps.FFU )
            {
                contentMask |= InstrumentContentTypes.FirmwareFieldUpdate;
            }
            if ( caps.MaxOCLThresholds )
            {
                contentMask |= InstrumentContentTypes.OCLMaxThresholdParameters;
            }
            if ( caps.REM )
            {
                contentMask |= InstrumentContentTypes.RealEarMeasurementData;
            }

            return contentMask;
        }

        /// <summary>
        /// Reads eight fixed blocks in order into the engineering instrument's firmware data, each
        /// with the service's checksum setting, then up to three optional blocks. A failed read
        /// raises from the programmer; inside Brand it reaches the EngineeringException handler
        /// before anything is written.
        /// </summary>
        protected virtual void ReadBrandingParameters( HiaAudiologyInstrumentHandle hiaInstrumentHandle, BrandCapabilities capabilities, EngineeringInstrument engineeringInstrument )
        {
            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle,
                                        engineeringInstrument.FirmwareData,
                                        MemoryTypeID.AudiologyPowerUpFittingData_ModelID,
                                        _ProgrammingService.ChecksumOnRead );

            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle,
                                        engineeringInstrument.FirmwareData,
                                        MemoryTypeID.ManufBasic_MemoryID,
                                        _ProgrammingService.ChecksumOnRead );

            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle,
                                        engineeringInstrument.FirmwareData,
                                        MemoryTypeID.RTClockAndDigitalFilter_MemoryID,
                                        _ProgrammingService.ChecksumOnRead );

            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle,
                                        engineeringInstrument.FirmwareData,
                                        MemoryTypeID.Tinnitus_MemoryID,
                                        _ProgrammingService.ChecksumOnRead );

            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle,
                                        engineeringInstrument.FirmwareData,
                                        MemoryTypeID.Basic_MemoryID,
                                        _ProgrammingService.ChecksumOnRead );

            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle,
                                        engineeringInstrument.FirmwareData,
                                        MemoryTypeID.WirelessAccessoryData_MemoryID,
                                        _ProgrammingService.ChecksumOnRead );

            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle,
                                        engineeringInstrument.FirmwareData,
                                        MemoryTypeID.AlgorithmControlArea_A_MemoryID,
                                        _ProgrammingService.ChecksumOnRead );

            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle,
                                        engineeringInstrument.FirmwareData,
                                        MemoryTypeID.ErrorDataLogControl_Memory,
                                        _ProgrammingService.ChecksumOnRead );

            // Each optional read is keyed on the same capability flag that adds an optional
            // content type to the brand write mask in GetBrandContentTypes.
            if ( capabilities.FFU )
            {
                _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle,
                                            engineeringInstrument.FirmwareData,
                                            MemoryTypeID.EEPROM_MemoryID,
                                            _ProgrammingService.ChecksumOnRead );
            }

            if ( capabilities.REM )
            {
                _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle,
                                            engineeringInstrument.FirmwareData,
                                            MemoryTypeID.IronBarDSPOptionsArea_MemoryID,
                                            _ProgrammingService.ChecksumOnRead );
            }

            if ( capabilities.MaxOCLThresholds )
            {
                _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle,
                                            engineeringInstrument.FirmwareData,
                                            MemoryTypeID.ManufacturerDataArea_A_ModelID,
                                            _ProgrammingService.ChecksumOnRead );
            }

        }



        /// <summary>
        /// Rebuilds the handle's firmware data for the connected firmware configuration, reads the
        /// shared block, builds the engineering identity from it and links the configuration block
        /// with live memory when mapped. It returns the firmware version when a shared or framework
        /// block exists, otherwise the default Version 0.0. Engineering and HIA exceptions are
        /// mapped; others, such as a bad ConsumerAppType setting, pass through.
        /// </summary>
        public Version IdentifyEngineering( ref IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition )
        {
            HiaAudiologyInstrumentHandle hiaHandle = ( HiaAudiologyInstrumentHandle ) audiologyHandle;
            InstrumentHandle engineeringHandle = hiaHandle.EngineeringHandle;

            Version version = new Version();
            try
            {
                // When present, the ConsumerAppType app setting must name a
                // ConsumerApplicationType member exactly: Enum.Parse here is case-sensitive and
                // throws ArgumentException otherwise. When the setting is absent, Legacy is used.
                if ( System.Configuration.ConfigurationManager.AppSettings["ConsumerAppType"] != null )
                {
                    hiaHandle.FirmwareData = FirmwareDataBuilder.CreateFirmwareData( ( ConsumerApplicationType ) Enum.Parse( typeof( ConsumerApplicationType ), System.Configuration.ConfigurationManager.AppSettings["ConsumerAppType"] ), engineeringHandle.FirmwareConfig, firmwareDefinitionType );
                }
                else
                {
                    hiaHandle.FirmwareData = FirmwareDataBuilder.CreateFirmwareData( ConsumerApplicationType.Legacy, engineeringHandle.FirmwareConfig, firmwareDefinitionType );
                }

                MemoryTypeID model = MemoryTypeID.Configuration_MemoryID;

                MemoryTypeID engineeringIdentity = MemoryTypeID.EngineeringInstrumentIdentityMDA_ModelID;

                MemoryTypeID tatraSharedMemoryIdentity = MemoryTypeID.TatraShared_Memory;

                // Layouts without a TatraShared block switch both the block to read and the
                // identity source to their EEPROM variants, so the two always change together.
                if ( !hiaHandle.FirmwareData.GetMemoryTypes().Contains( tatraSharedMemoryIdentity ) )
                {
                    tatraSharedMemoryIdentity = MemoryTypeID.SharedEEPROM_MemoryID;
                    engineeringIdentity = MemoryTypeID.EngineeringInstrumentIdentityEEPROM_MemoryID;
                }

                // the specification for BLE firmware changed so we need to check if the prior specification is supported
                IFirmwareCommands cmds = _instrumentProgrammer.GetFirmwareCommands( hiaHandle.EngineeringHandle );

                // Fitting settings are restored on the aid before the shared block is read, and
                // only when the firmware reports the RestoreSettings command.
                if ( cmds.IsCommandSupported( FirmwareCommand.RestoreSettings ) )
                {
                    _instrumentProgrammer.GetFirmwareCommands( hiaHandle.EngineeringHandle ).RestoreFittingSettings();
                }

                _instrumentProgrammer.Read( hiaHandle.EngineeringHandle,
                                            hiaHandle.FirmwareData,
                                            tatraSharedMemoryIdentity,
                                            _ProgrammingService.ChecksumOnRead );

                // The identity is parsed from whichever identity block was chosen above, as it now
                // sits in the handle's firmware data.
                IMemoryBlockData memoryBlockData = hiaHandle.FirmwareData.MemoryBlockCollection.CreateOrFind( engineeringIdentity );

                // The identity type follows the firmware configuration: V16 when
                // SupportsEngineeringIdentityV16 is true, otherwise the manufacturable V1 layout.
                Type engineeringIdentityVersion = engineeringHandle.FirmwareConfig.SupportsEngineeringIdentityV16() ? typeof( EngineeringIdentityMdaV16 ) : typeof( ManufacturableEngineeringIdentityMdaV1 );
                hiaHandle.EngineeringIdentity = EngineeringIdentityMdaBase.CreateFromBufferOrType( memoryBlockData, engineeringIdentityVersion );

                m_log.Info( "Aid Hybrid ID -> " + hiaHandle.EngineeringIdentity.HybridId.ToString() );

                // Runs only when the firmware data has a configuration block and the RAM/EEPROM
                // specification maps it to another block. It then copies between the configuration
                // block and its mapped partner through the live memory block collection; a null
                // mapping skips the copy.
                if ( hiaHandle.FirmwareData.GetMemoryTypes().Contains( model ) )
                {
                    object mType = hiaHandle.FirmwareData.FirmwareSpecification.RamEepromSpecification[model];
                    if ( mType != null )
                    {
                        MemoryTypeID mDestId = ( MemoryTypeID ) mType;
                        IPhysicalMemoryBlockCollection realRam = hiaHandle.EngineeringHandle.GetLiveInstrumentMemoryBlocks( hiaHandle.FirmwareData );
                        realRam.Copy( hiaHandle.FirmwareData.MemoryBlockCollection, model, mDestId );
                    }
                }

                // ParseVersionInfoParameter prefers the framework block, so this test only guards
                // against having neither block.
                if ( ( hiaHandle.FirmwareData.GetMemoryTypes().Contains( MemoryTypeID.Shared_MemoryID ) )
                      || ( hiaHandle.FirmwareData.GetMemoryTypes().Contains( MemoryTypeID.Framework_MemoryID ) ) )
                {
                    version = ParseVersionInfoParameter( hiaHandle.FirmwareData );
                }
            }
            catch ( EngineeringException engineeringException )
            {
                ExceptionMapper.MapAndThrowEngineeringException( engineeringException );
            }
            catch ( Zenrovio.Hia.HiaException hiaException )
            {
                ExceptionMapper.MapAndThrowHiaException( hiaException );
            }
            return version;
        }

        /// <summary>
        /// Works from the firmware data already on the handle, so it reflects whatever
        /// IdentifyEngineering or Brand last put there. Memory tone generation depends on parameter
        /// 1610 in Basic memory; real-time clock hours need all three DFF blocks M1 to M3; qualify
        /// needs the AppVC DFF block. Listed negatives are always false and digital settings always
        /// true, and a feature without a case returns false.
        /// </summary>
        public virtual bool AidSupportsFWDefinitionFeature( IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionSupportedFeatures supportedFeature )
        {
            bool bSupported = false;
            IFirmwareConfiguration myFirmwareConfiguration = _ProgrammingService.GetFirmwareConfiguration( audiologyHandle );
            FirmwareConfig aidFirmwareConfig = ( ( Zenrovio.Hia.Audiology.InstrumentBase.Hia.HiaFirmwareConfiguration ) myFirmwareConfiguration ).FirmwareConfig;

            HiaAudiologyInstrumentHandle hiaInstrumentHandle = ( HiaAudiologyInstrumentHandle ) audiologyHandle;
            IFirmwareData firmwareData = hiaInstrumentHandle.FirmwareData;

            switch ( supportedFeature )
            {
                case FirmwareDefinitionSupportedFeatures.MemoryToneGeneration:
                    bSupported = firmwareData.ParamExists( MemoryTypeID.Basic_MemoryID, ( ParamIdentifier ) 1610, 0 );
                    break;

                case FirmwareDefinitionSupportedFeatures.RemoteControl:
                    // Remote control support is decided from the aid's firmware configuration
                    // alone, through the shared adjustment helper.
                    bSupported = CommonAdjustmentFunctions.NeedToWriteRemoteControlAddressToM2RAMLocations( aidFirmwareConfig );
                    break;

                case FirmwareDefinitionSupportedFeatures.AdaptiveFeedbackManagement:
                case FirmwareDefinitionSupportedFeatures.AdaptiveFeedbackManagement_v1_9:
                    bSupported = false;
                    break;

                case FirmwareDefinitionSupportedFeatures.ApplyChangesToDigitalSettings:
                    bSupported = true;
                    break;

                case FirmwareDefinitionSupportedFeatures.OnDemandCommandsSet:
                    bSupported = false;
                    break;

                case FirmwareDefinitionSupportedFeatures.StatusMessageManagement:
                    bSupported = false;
                    break;

                case FirmwareDefinitionSupportedFeatures.EnvironmentSoundManagement_v1_11:
                    bSupported = false;
                    break;

                case FirmwareDefinitionSupportedFeatures.RealTimeClockHourCount:
                    bSupported = ( firmwareData.MemoryBlockExists( MemoryTypeID.M2DFF_MemoryID ) &&
                                   firmwareData.MemoryBlockExists( MemoryTypeID.M3DFF_MemoryID ) &&
                                   firmwareData.MemoryBlockExists( MemoryTypeID.M1DFF_MemoryID ) );
                    break;

                case FirmwareDefinitionSupportedFeatures.QualifySupportedFeatures:
                    bSupported = firmwareData.MemoryBlockExists( MemoryTypeID.AppVCDFF_MemoryID );
                    break;
            }

            return bSupported;
        }

        /// <summary>
        /// GetBootloaderFirmwareVersion - Gets the bootloader firmware version (in a Version object) from the hearing aid.
        /// </summary>
        /// <param name="audiologyHandle">IAudiologyInstrumentHandle audiologyHandle</param>
        /// <param name="firmwareDefinition">firmwareDefinition</param>
        /// <returns>Version</returns>
        [Obsolete( "Use Version GetBootloaderFirmwareVersion(InstrumentHandle engineeringHandle, IFirmwareData firmwareDefinition) to send the engineeringHandle in directly" )]
        public Version GetBootloaderFirmwareVersion( IAudiologyInstrumentHandle audiologyHandle, IFirmwareData firmwareDefinition )
        {
            // Same as the InstrumentHandle overload, but it takes the engineering handle from the
            // audiology handle. It reads the shared block, then parameter 39 channels 0, 1 and 2
            // as major, minor and build. Convert.ToInt32 rounds each double to the nearest integer
            // with ties to even, so 2.5 becomes 2.
            MemoryTypeID memoryTypeID = MemoryTypeID.Shared_MemoryID;
            Version storeObj = new Version();
            HiaAudiologyInstrumentHandle hiaInstrumentHandle = ( HiaAudiologyInstrumentHandle ) audiologyHandle;

            _instrumentProgrammer.Read( hiaInstrumentHandle.EngineeringHandle, firmwareDefinition, memoryTypeID, _ProgrammingService.ChecksumOnRead );


            double major = firmwareDefinition.ParameterValues.GetParamValue( memoryTypeID, ( ParamIdentifier ) 39, 0 );
            double minor = firmwareDefinition.ParameterValues.GetParamValue( memoryTypeID, ( ParamIdentifier ) 39, 1 );
            double build = firmwareDefinition.ParameterValues.GetParamValue( memoryTypeID, ( ParamIdentifier ) 39, 2 );
            storeObj = new Version( Convert.ToInt32( major, CultureInfo.InvariantCulture ),
                                    Convert.ToInt32( minor, CultureInfo.InvariantCulture ),
                                    Convert.ToInt32( build, CultureInfo.InvariantCulture ) );
            return storeObj;
        }

        /// <summary>
        /// GetBootloaderFirmwareVersion - Gets the bootloader firmware version (in a Version object) from the hearing aid.
        /// </summary>
        /// <param name="engineeringHandle">InstrumentHandle engineeringHandle</param>
        /// <param name="firmwareDefinition">firmwareDefinition</param>
        /// <returns>Version</returns>
        public Version GetBootloaderFirmwareVersion( InstrumentHandle engineeringHandle, IFirmwareData firmwareDefinition )
        {
            MemoryTypeID memoryTypeID = MemoryTypeID.Shared_MemoryID;
            Version storeObj = new Version();

            // The shared block is read from the aid into the supplied firmware data first, so the
            // parameter values below are taken after that read; a read failure throws before any
            // version is built.
            _instrumentProgrammer.Read( engineeringHandle, firmwareDefinition, memoryTypeID, _ProgrammingService.ChecksumOnRead );


            // The three-part result has Revision -1, so it is not equal to a four-part Version
            // such as 1.2.3.0.
            double major = firmwareDefinition.ParameterValues.GetParamValue( memoryTypeID, ( ParamIdentifier ) 39, 0 );
            double minor = firmwareDefinition.ParameterValues.GetParamValue( memoryTypeID, ( ParamIdentifier ) 39, 1 );
            double build = firmwareDefinition.ParameterValues.GetParamValue( memoryTypeID, ( ParamIdentifier ) 39, 2 );
            storeObj = new Version( Convert.ToInt32( major, CultureInfo.InvariantCulture ),
                                    Convert.ToInt32( minor, CultureInfo.InvariantCulture ),
                                    Convert.ToInt32( build, CultureInfo.InvariantCulture ) );
            return storeObj;
        }

        public Version ParseVersionInfoParameter( IFirmwareData firmwareDef )
        {
            MemoryTypeID memType = ( firmwareDef.GetMemoryTypes().Contains( MemoryTypeID.Framework_MemoryID ) ) ? MemoryTypeID.Framework_MemoryID : MemoryTypeID.Shared_MemoryID;

            double major = firmwareDef.ParameterValues.GetParamValue( memType, ( ParamIdentifier ) 2, 0 );
            double minor = firmwareDef.ParameterValues.GetParamValue( memType, ( ParamIdentifier ) 2, 1 );
            double build = firmwareDef.ParameterValues.GetParamValue( memType, ( ParamIdentifier ) 2, 2 );
            double revision = firmwareDef.ParameterValues.GetParamValue( memType, ( ParamIdentifier ) 2, 3 );

            // Version's constructor rejects negative components with ArgumentOutOfRangeException,
            // so a negative parameter value makes this throw.
            return new Version( Convert.ToInt32( major, CultureInfo.InvariantCulture ),
                                Convert.ToInt32( minor, CultureInfo.InvariantCulture ),
                                Convert.ToInt32( build, CultureInfo.InvariantCulture ),
                                Convert.ToInt32( revision, CultureInfo.InvariantCulture ) );
        }

        public Version ParseDevelopmentVersionInfoParameter( IFirmwareData firmwareDef )
        {
            // Same four-part read as ParseVersionInfoParameter, but always from the shared block,
            // even when a framework block exists.
            Version vReturn = new Version();
            double major = firmwareDef.ParameterValues.GetParamValue( MemoryTypeID.Shared_MemoryID, ( ParamIdentifier ) 2, 0 );
            double minor = firmwareDef.ParameterValues.GetParamValue( MemoryTypeID.Shared_MemoryID, ( ParamIdentifier ) 2, 1 );
            double build = firmwareDef.ParameterValues.GetParamValue( MemoryTypeID.Shared_MemoryID, ( ParamIdentifier ) 2, 2 );
            double revision = firmwareDef.ParameterValues.GetParamValue( MemoryTypeID.Shared_MemoryID, ( ParamIdentifier ) 2, 3 );

            vReturn = new Version( Convert.ToInt32( major, CultureInfo.InvariantCulture ),
                                   Convert.ToInt32( minor, CultureInfo.InvariantCulture ),
                                   Convert.ToInt32( build, CultureInfo.InvariantCulture ),
                                   Convert.ToInt32( revision, CultureInfo.InvariantCulture ) );
            return vReturn;
        }




        /// <summary>
        /// Forwards the caller's transaction unchanged, so what reaches the aid is decided entirely
        /// by how that transaction was captured.
        /// </summary>
        public void EnableDataLogInRAM( bool dataLoggingOn, IAudiologyInstrumentHandle audiologyHandle, IInstrumentWriteTransaction writeTransaction )
        {

            _ProgrammingService.WriteTransaction( audiologyHandle, writeTransaction );

        }

        // clear the data log
        public void ClearDataLog( Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument )
        {

            // Clears the aid's data log. It reads current log and event data into the instrument,
            // clears log parameters and flags there, then writes log, control, diagnosis, global
            // and fitting-MDA content with a RAM and M2 EEPROM write. A separate global-data write
            // goes first when that block exists. Invalid arguments throw communications
            // exceptions; engineering exceptions are mapped.
            try
            {
                if ( audiologyInstrument == null )
                {
                    throw new Zenrovio.Hia.Audiology.Communications.CommunicationsException( "Invalid Audiology instrument for IProgrammingService.ClearDataLog" );
                }

                // A direct cast, so a null handle reaches the null check below, while a handle of
                // another type throws InvalidCastException.
                HiaAudiologyInstrumentHandle hiaInstrumentHandle = ( HiaAudiologyInstrumentHandle ) audiologyHandle;
                if ( hiaInstrumentHandle == null )
                {
                    throw new Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException( "invalid Audiology handle for IProgrammingService.ClearDataLog" );
                }

                InstrumentHandle engineeringHandle = hiaInstrumentHandle.EngineeringHandle;
                if ( engineeringHandle == null )
                {
                    throw new Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException( "invalid instrument handle for IProgrammingService.ClearDataLog" );
                }

                HIAInstrument hiaInstrument = audiologyInstrument as HIAInstrument;
                if ( audiologyInstrument != null )
                {
                    // Counters are cleared only in the instrument object here; nothing reaches the
                    // aid until the write transactions at the end.
                    hiaInstrument.ClearSelfCheckCounters();

                    TatraFirmwareDefinitionSupport hiaFWD = ( TatraFirmwareDefinitionSupport ) hiaInstrumentHandle.FirmwareDefinitionSupport;
                    // Determine what to read from the HIA
                    EngineeringInstrument instrument = ( EngineeringInstrument ) hiaInstrument;
                    InstrumentContentTypes contentTypes = InstrumentContentTypes.None;

                    // RAM log data is read only when its block is available; otherwise
                    // contentTypes stays None and the read is skipped.
                    if ( instrument.FirmwareData.MemoryBlockCollection.CreateOrFind( MemoryTypeID.DataLogData_A_ModelID ) != null )
                    {
                        contentTypes = contentTypes | InstrumentContentTypes.DataLogMemoryDataRAM;
                    }
                    // Get the current data log and all its params so that we can save them by reading the instrument and then
                    // sending them to the fwconfig

                    if ( contentTypes != InstrumentContentTypes.None )
                    {
                        // The side selects which aid is read, and the programmer handle text and
                        // the true flag are passed through to the read instructions.
                        ReadTransactionInstructions readTransactionInstructions = new ReadTransactionInstructions( side, _instrumentProgrammer.Programmer.Handle.ToString(), contentTypes, true );
                        IInstrumentReadTransaction myReadTransaction = _ProgrammingService.ReadAndCreateTransaction( audiologyHandle, readTransactionInstructions );
                        // Applies the read to the instrument, so its data-log values match the aid
                        // before the clearing step below.
                        hiaFWD.ApplyReadTransaction( audiologyHandle, audiologyInstrument, myReadTransaction, false );
                    }
                    // On-demand tuning event data is read the same way when its block exists; the
                    // same check later decides whether that content is written back.
                    if ( instrument.FirmwareData.MemoryBlockCollection.CreateOrFind( MemoryTypeID.TatraOnDemandTuningData_A_ModelID ) != null )
                    {
                        ReadTransactionInstructions readTransactionTatraDiagnosticsInstructions = new ReadTransactionInstructions( side, _instrumentProgrammer.Programmer.Handle.ToString(), InstrumentContentTypes.OnDemandAdaptiveTuning_EventLog, true );
                        IInstrumentReadTransaction myReadTransactionTatraDiagnostics = _ProgrammingService.ReadAndCreateTransaction( audiologyHandle, readTransactionTatraDiagnosticsInstructions );
                        hiaFWD.ApplyReadTransaction( audiologyHandle, audiologyInstrument, myReadTransactionTatraDiagnostics, false );
                    }


                    // Must follow both reads, or applying them would put the aid's old values back
                    // over the cleared parameters.
                    hiaInstrument.ClearDataLogDataParams();

                    // Read the datalog block so that it is on the aid.
                    ReadTransactionInstructions dlInstructions = new ReadTransactionInstructions( side, _instrumentProgrammer.Programmer.Handle.ToString(), InstrumentContentTypes.DataLogControlParametersRAM, true );
                    // The control-parameter block is read next, so the flag reset below starts
                    // from the aid's current control values.
                    IInstrumentReadTransaction dlTransaction = _ProgrammingService.ReadAndCreateTransaction( audiologyHandle, dlInstructions );
                    hiaFWD.ApplyReadTransaction( audiologyHandle, audiologyInstrument, dlTransaction, false );
                    // reset log flags
                    MemoryTypeID[] mems = hiaFWD.MapInstrumentContentTypeToMemoryTypes( InstrumentContentTypes.DataLogControlParametersRAM );
                    // Only the memory types mapped from DataLogControlParametersRAM have their
                    // flags reset.
                    hiaInstrument.ResetDataLogFlags( mems.ToList() );

                    hiaInstrument.ClearRechargeableBattHasBeenUsedFlag();

                    // Base write set; the two checks below may add the on-demand event log and the
                    // global data RAM content.
                    InstrumentContentTypes contentMask = InstrumentContentTypes.DataLogParameters | InstrumentContentTypes.DataLogControlParametersRAM
                                                       | InstrumentContentTypes.SelfDiagnosisData | InstrumentContentTypes.GlobalParameters | InstrumentContentTypes.FittingMda;
                    // Temporary check for capability until all Tatras support ODAT event log in RAM
                    if ( instrument.FirmwareData.MemoryBlockCollection.CreateOrFind( MemoryTypeID.TatraOnDemandTuningData_A_ModelID ) != null )
                    {
                        contentMask |= InstrumentContentTypes.OnDemandAdaptiveTuning_EventLog;
                    }
                    
                    // When the global-data block exists, its content is written first in its own
                    // transaction with AllCacheStatesAndActivateFittingMemory. It is also added to
                    // the main mask, so it goes out twice.
                    if ( instrument.FirmwareData.MemoryBlockCollection.CreateOrFind( MemoryTypeID.DataLogGlobalData_A_ModelID ) != null )
                    {
                        // Hansa (Heathrow - #133) is still using DataLogGlobalData_A_ModelID
                        contentMask |= InstrumentContentTypes.DataLogGlobalDataRAM;

                        // now, write.
                        WriteTransactionInstructions myWriteTransactionContentTypes = new WriteTransactionInstructions( side, InstrumentContentTypes.DataLogGlobalDataRAM, InstrumentWriteOptions.AllCacheStatesAndActivateFittingMemory );
                        IInstrumentWriteTransaction myWriteTransaction = hiaInstrumentHandle.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction( audiologyHandle, myWriteTransactionContentTypes );

                        _ProgrammingService.WriteTransaction( audiologyHandle, myWriteTransaction );
                    }

                    // Update FittingMDA last time data log was cleared in UTC for coupling DL to the device this was cleared on
                    IFittingMdaV1 fmdaAccess = ( IFittingMdaV1 ) audiologyInstrument.FittingMDA;
                    // Change events are suspended while the clear time is stamped, so listeners
                    // are not notified of this change; the new time reaches the aid through
                    // FittingMda in the final mask.
                    fmdaAccess.SuspendFittingMDAChangedEvent();
                    fmdaAccess.DataLogClearedTimeInUTC = DateTime.UtcNow;
                    fmdaAccess.ResumeFittingMDAChangedEvent();

                    // The final write uses RamAndM2EepromTxOnly, unlike the global-data write
                    // above.
                    WriteTransactionInstructions myWriteTransactionInstructions = new WriteTransactionInstructions( side, contentMask, InstrumentWriteOptions.RamAndM2EepromTxOnly );

                    IInstrumentWriteTransaction myWriteTransaction2 = hiaInstrumentHandle.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction( audiologyHandle, myWriteTransactionInstructions );

                    _ProgrammingService.WriteTransaction( audiologyHandle, myWriteTransaction2 );

                }
            }
            catch ( EngineeringException engineeringException )
            {
                ExceptionMapper.MapAndThrowEngineeringException( engineeringException );
            }
        }

        /// <summary>
        /// This method simply throws an exception. It's unused by Tatra-based devices. This method is here only to satisfy the
        ///   IFirmwareProgrammingService interface.
        /// Only Faraday-based devices and above have additional CROS and BiCROS devices.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="audiologyHandle"></param>
        /// <param name="audiologyInstrument"></param>
        /// <param name="crosBiCrosDeviceType"></param>
        public virtual void SetCrosBiCrosDeviceType( Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, CrosBiCrosDeviceType crosBiCrosDeviceType )
        {
            throw new AudiologyException( "Cannot use SetCrosBiCrosDeviceType for Tatra based instruments" );
        }


        /// <summary>
        /// A null handle returns silently. Otherwise the sine generator is switched on or off with
        /// a direct firmware command, without a write transaction.
        /// </summary>
        public virtual void GenerateTone( IAudiologyInstrumentHandle audiologyHandle, bool turnOn, IAudiologyInstrument aiOverride = null )
        {

            if ( audiologyHandle == null )
            {
                return;
            }

            if ( audiologyHandle != null )
            {
                HiaAudiologyInstrumentHandle hiaHandle = ( HiaAudiologyInstrumentHandle ) audiologyHandle;

                InstrumentHandle instrumentPhysical = hiaHandle.EngineeringHandle;

                try
                {

                    _instrumentProgrammer.GetFirmwareCommands( instrumentPhysical ).EnableSineGenerator( turnOn );

                }
                catch ( EngineeringException engineeringException )
                {
                    ExceptionMapper.MapAndThrowEngineeringException( engineeringException );
                }

            }
            else
            {
                m_log.Info( "HIAProgrammingService::GenerateTone: NULL handle encountered - No tone started/stopped" );
            }
        }

        /// <summary>Initiates a tone sequence operation</summary>
        /// <param name="side"> which side to apply operation to.</param>
        /// <param name="audiologyHandle"> The audiology instrument handle.</param>
        /// <param name="ai"> The audiology instrument object</param>
        /// <param name="toneSequence"> The tone sequence to initiate.</param>
        public virtual void GenerateToneSequence( Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai,
                                                  ToneSequence toneSequence )
        {
            // Plays the requested sequence by picking a group of parameters and calling
            // PlaySSITone or PlaySSIVoiceNotification, which set common-RAM values, write the
            // algorithm control area and trigger the converted sequence. Tone arguments are, in
            // order: sine enable, unique-tone enable, tone index, frequency, channel index, level
            // and pulse count. Unknown sequences throw.
            ToneSequenceType ToneSeqNew = _ProgrammingService.ConvertToneSequenceTypes( toneSequence );
            HiaAudiologyInstrumentHandle hiaHandle = ( HiaAudiologyInstrumentHandle ) audiologyHandle;
            HIAInstrument instrument = ( HIAInstrument ) ai;

            // The shared-adjustment feature marks the newer instruments. For them, voice
            // notifications read a cue-enable value from the instrument instead of passing a fixed
            // 1.
            bool isStrideAndAbove = ai.Definition.SupportsAudiologyFeature( AudiologyFeature.AudiologySharedAdjustmentLookupMechanism );
            // 1 when the pulse-duty-cycle feature exists, else 0; used as the sine-enable argument
            // for the newer VC tones.
            double sgEnable = ( ai.Definition.SupportsAudiologyFeature( AudiologyFeature.TatraSineGeneratorSupportsPulseDutyCycle ) ) ? 1 : 0;

            // True if any of the three features is present. It selects the VC branch that finds
            // its parameters through the VC index adjustments and fixes frequency at 1000 and
            // channel index at 2.
            bool isStrideOrTatraSS = ai.Definition.SupportsAudiologyFeature( AudiologyFeature.UsingQuantaOneToTwoSSIBridge )
                                    || isStrideAndAbove
                                    || ai.Definition.SupportsAudiologyFeature( AudiologyFeature.TatraSineGeneratorSupportsPulseDutyCycle );
            switch ( toneSequence )
            {
                // " Normal-" tones
                case ToneSequence.PlayToneSequenceNormal:
                    this.PlayToneSequenceNormal( side, hiaHandle, instrument, ToneSeqNew );
                    break;
                //Same as PlayToneSequenceNormal, but with frequency based configurations coming from Pain Therapy Preset
                case ToneSequence.PlayToneSequenceNormalTherapy:
                    // Six values come from the instrument in argument order (sine enable, unique
                    // enable, index, frequency, channel index, level) and the pulse count is 0.
                    // The tinnitus cases below use the same layout with their own parameter IDs.
                    PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 514, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 513, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 471, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 264, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 515, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 265, 0 ), 0 );
                    break;
                case ToneSequence.PlayTTinnitus1:
                    PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 518, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 517, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 474, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 253, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 519, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 247, 0 ), 0 );
                    break;
                case ToneSequence.PlayTTinnitus2:
                    PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 522, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 521, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 248, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 278, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 523, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 249, 0 ), 0 );
                    break;

                // " custom " tones
                case ToneSequence.VolumeControlLowLevel:
                    {
                        //ai_sw_elems contains the index of the first memory in the selected memory whose type is telephone.
                        int ai_sw_elems = -1;
                        // telberlev keeps the raw value of parameter 234 so it can be put back;
                        // wasteVar becomes the level passed to the tone.
                        double telberlev = 0;
                        double wasteVar = 0;

                        // Takes the index of the first memory whose environment is any telephone
                        // type; -1 means there is none.
                        foreach ( IMemory item in ai.Memories.Where( memory => memory.MemoryEnvironment.IsAnyTypeOfTelephone() ) )
                        {
                            ai_sw_elems = item.MemoryIndex;
                            break;
                        }

                        // Without a telephone memory, the TelephoneBeepTonesLevel adjustment is
                        // set through the acoustic identifier and parameter 234 is read back as
                        // the tone level. The saved raw value is then restored with the remember
                        // flag false.
                        if ( ai_sw_elems == -1 )
                        {
                            telberlev = instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 234, 0 );
                            double TelephoneBeepTonesLevelCalRaw = ai.Adjustments["TelephoneBeepTonesLevel"].Value;
                            instrument.SetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ParamIdentifierAcoustic.MemChangeBeepLevel, 0, TelephoneBeepTonesLevelCalRaw );
                            wasteVar = instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 234, 0 );
                            //Important to not want to remember this parameter because this parameter is a fitting setting, 
                            // and fitting settings are remembered soley based upon the internal implementation of SetParamValue.  Refactoring 
                            // SetParamValue may produce unexpected results for an application. 
                            instrument.SetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 234, 0, telberlev, false );
                        }
                        else
                        {
                            // With a telephone memory, parameter 234 is read using the memory
                            // index as the channel argument and nothing is changed; a telephone
                            // memory at index 2 reads channel 2.
                            wasteVar = instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 234, ai_sw_elems );
                        }

                        // Fixed tone: sine and unique enable 1, tone index 1, 1000 Hz, channel
                        // index 1, the level found above, and pulse count 0.
                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, 1, 1, 1, 1000d, 1, wasteVar, 0 );
                        break;
                    }

                case ToneSequence.LowLevelTone_VolumeControlTonePresetDemo:
                    PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 621, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 620, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 489, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 488, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 622, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 487, 0 ), 0 );
                    break;

                case ToneSequence.PlayADEAllHighTone:
                    PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 628, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 624, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 496, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 495, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 629, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 494, 0 ), 0 );
                    break;

                case ToneSequence.PlayADERingingTone:
                    PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 632, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 631, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 724, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 723, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 634, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 722, 0 ), 0 );
                    break;

                case ToneSequence.VCTones_VolumeControlSensorClickingInSession:
                    // Newer instruments take tone index and level from parameters chosen by the VC
                    // index adjustments, with frequency 1000 and channel index 2. Older ones use
                    // six fixed parameter IDs.
                    if ( isStrideOrTatraSS )
                    {
                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, sgEnable, 1, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VCMaxBeepTonesIndex" ), 0 ), 1000, 2, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VCMaxBeepTonesLevel" ), 0 ), 0 );
                    }
                    else  // Pre-Stride Tatra base Instruments
                    {
                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 747, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 746, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 768, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 769, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 748, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 749, 0 ), 0 );
                    }
                    break;

                case ToneSequence.VCTones_VolumeControlSensorIncreaseComplete:
                    // There is no else branch, so on instruments without any of the three features
                    // this sequence plays nothing and raises no error; the same holds for the
                    // other stride-only cases below.
                    if ( isStrideOrTatraSS )
                    {
                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, sgEnable, 1, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VCIncreaseBeepTonesIndex" ), 0 ), 1000, 2, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VCIncreaseBeepTonesLevel" ), 0 ), 0 );
                    }
                    break;
                case ToneSequence.VCTones_VolumeControlAdjustNoise:
                    if ( isStrideOrTatraSS )
                    {
                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, sgEnable, 1, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VolumeControlBeepTonesIndex" ), 0 ), 1000, 2, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VolumeControlBeepTonesLevel" ), 0 ), 0 );
                    }
                    else  // Pre-Stride Tatra base Instruments
                    {
                        Console.WriteLine( "\tVC Use" );

                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 712, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 711, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 482, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 223, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 713, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 224, 0 ), 0 );
                    }
                    break;

                case ToneSequence.VCTones_VolumeControlSensorIncreaseComplete2:
                    if ( isStrideOrTatraSS )
                    {
                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, sgEnable, 1, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VCDecreaseBeepTonesIndex" ), 0 ), 1000, 2, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VCDecreaseBeepTonesLevel" ), 0 ), 0 );
                    }
                    break;

                case ToneSequence.VCTones_VolumeControlSensorIntermediate:
                    if ( isStrideOrTatraSS )
                    {
                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, sgEnable, 1, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VCIntermediateBeepTonesIndex" ), 0 ), 1000, 2, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VCIntermediateBeepTonesLevel" ), 0 ), 0 );
                    }
                    break;

                case ToneSequence.VCTones_VolumeControlSensorMin:
                    if ( isStrideOrTatraSS )
                    {
                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, sgEnable, 1, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VCMinBeepTonesIndex" ), 0 ), 1000, 2, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj( ai, "VCMinBeepTonesLevel" ), 0 ), 0 );
                    }
                    else  // Pre-Stride Tatra base Instruments
                    {
                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 96, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 95, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 98, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 100, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 97, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 99, 0 ), 0 );
                    }
                    break;

                case ToneSequence.AccessoryManagementConnectedTone:
                    PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1374, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1373, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1376, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1378, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1375, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1377, 0 ), 0 );
                    break;

                case ToneSequence.AccessoryManagementReconnectedTone:
                case ToneSequence.AccessoryManagementReconnectedTone_MRIE:
                    PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1493, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1492, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1495, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1497, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1494, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1496, 0 ), 0 );
                    break;

                // The definition of parameter 1596 is used as a probe: when it exists the 1595 to
                // 1600 group is used, otherwise a group in the 9354 to 9361 range.
                case ToneSequence.AccessoryManagementDisconnectedTone:
                    //Tone for BiCROS needs to be customized, as well as StartCustomTone().  Just intercept here and play the Tone at level
                    if ( instrument.GetParamDefinition( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1596, 0 ) != null )
                    {
                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1596, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1595, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1598, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1600, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1597, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1599, 0 ), 0 );
                    }
                    else
                    {
                        PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 9354, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 9361, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 9359, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 9358, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 9357, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 9360, 0 ), 0 );
                    }
                    break;

                case ToneSequence.AccessoryManagementPlayToggleTone:
                    PlaySSITone( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1626, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1625, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1628, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1630, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1627, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1629, 0 ), 0 );
                    break;

                // " voice notification " tones
                case ToneSequence.SSI_Notification_Activity_Activity_Cue:
                    // Voice cues pass the speech index and threshold, then the shared cue
                    // indicator pair 733/732, then cue enable. The five activity cues read
                    // channels 0 to 4 of 480, 479 and 1515; for example, the quiet cue uses
                    // channel 4.
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 480, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 479, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1515, 0 ) : 1 );
                    break;
                case ToneSequence.SSI_Notification_Distance_Activity_Cue:
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 480, 1 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 479, 1 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1515, 1 ) : 1 );
                    break;
                case ToneSequence.SSI_Notification_Conversation_Activity_Cue:
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 480, 2 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 479, 2 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1515, 2 ) : 1 );
                    break;
                case ToneSequence.SSI_Notification_Using_Hearing_Device_Activity_Cue:
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 480, 3 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 479, 3 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1515, 3 ) : 1 );
                    break;
                case ToneSequence.SSI_Notification_Quiet_Activity_Cue:
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 480, 4 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 479, 4 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1515, 4 ) : 1 );
                    break;
                case ToneSequence.SSI_Notification_Start_Activity:
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 473, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 472, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1516, 0 ) : 1 );
                    break;
                case ToneSequence.SSI_Notification_In_Car_Activity:
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 476, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 475, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1517, 0 ) : 1 );
                    break;
                case ToneSequence.SSI_Notification_In_Phone_Activity:
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 491, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 490, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1519, 0 ) : 1 );
                    break;
                case ToneSequence.SSI_Notification_In_Restaurant_Activity:
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 498, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 497, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1520, 0 ) : 1 );
                    break;
                case ToneSequence.SSI_Notification_Windy_Activity:
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 470, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 279, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1518, 0 ) : 1 );
                    break;
                case ToneSequence.SSI_Notification_Battery_Activity:
                    // Inverse of the other cues: newer instruments pass cue enable 0 here, older
                    // ones 1.
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 740, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 739, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? 0 : 1 );
                    break;
                case ToneSequence.SSI_Notification_Response_Activity:
                    //NOTE: On the stride applications, the firmware paramters for the Response tone
                    //      exist in the ZE_COMPASS_Control_MemoryID memory which will only 
                    //      come into existance after activating the SSI memory... once
                    //      the firmware is looking for the parameter in that memory the
                    //      parameter exists
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 726, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 725, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1521, 0 ) : 1 );
                    break;
                case ToneSequence.SSI_Notification_Tap_Detected:
                    PlaySSIVoiceNotification( side, instrument, hiaHandle, ToneSeqNew, instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1379, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1380, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 733, 0 ), instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 732, 0 ),
                                       isStrideAndAbove ? instrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1529, 0 ) : 1 );
                    break;

                default:
                    throw new Exception( "TatraProgrammingService does not support GenerateToneSequence(" + toneSequence + ")" );
            }
        }

        public virtual void GenerateDemoMemoryToneSequence( Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, int memoryToneIndex )
        {
            throw new NotSupportedException( "This device does not support GenerateToneSequence with memoryIndex paramter!" );
        }


        #region Other Sound Test Functions

        [Obsolete( "Tone duration and ramp duration are deprecated and not available in newer devices. Use the version of the method that does not contain those parameters (which is hard-coded to 192 ms and 32 ms respectively)." )]
        public virtual void GenerateCustomTone( IAudiologyInstrumentHandle audiologyHandle, double toneDuration, double rampDuration, int frequency, double level,
                                                double interStimulusTime, int minSeqCount, bool pulsed )
        {
            // Obsolete overload; the flow matches the newer one except that tone and ramp
            // durations come from the caller. A null handle returns silently. Firmware without
            // StartCustomToneSequence gets a NotImplementedException before anything is sent.
            if ( audiologyHandle == null )
            {
                return;
            }

            // The instrument comes from the handle's firmware definition support rather than a
            // parameter, so the tone uses the instrument currently attached to the handle.
            IAudiologyInstrument ai = ( ( HiaAudiologyInstrumentHandle ) audiologyHandle ).HIAFirmwareDefinitionSupport.AudiologyInstrument;
            EngineeringInstrument ei = ( EngineeringInstrument ) ( HIAInstrument ) ai;

            HiaAudiologyInstrumentHandle hiaHandle = ( HiaAudiologyInstrumentHandle ) audiologyHandle;
            InstrumentHandle instrumentPhysical = hiaHandle.EngineeringHandle;
            IFirmwareCommands cmds = _instrumentProgrammer.GetFirmwareCommands( instrumentPhysical );

            // If the cmds support a custom tone, perform the custom tone functions
            if ( cmds.IsCommandSupported( FirmwareCommand.StartCustomToneSequence ) )
            {
                InstrumentCommands commands = _instrumentProgrammer.GetInstrumentCommand( instrumentPhysical, ei );

                IToneGeneratorCommandData cmdData = commands.ToneGeneratorCommandFactory();

                // One frequency/level entry is built for the requested frequency and pulsed flag,
                // and the sequence carries only this entry.
                IToneGeneratorFreqLevelData freqLevel = cmdData.ToneFactory( frequency, pulsed );

                // Opportunity to convert from dbspl to dbfs
                EngineeringInstrument eng = ( EngineeringInstrument ) ( HIAInstrument ) ai;
                // The level is converted from dB SPL to dBFS at the tone's frequency, and the
                // difference becomes the acoustic sensitivity. For example, 80 dB SPL converting
                // to -30 dBFS gives 110, and both levels are kept on the entry.
                double levelDBFS = eng.AcousticParameterTranslator.ConvertToneLevelFromAcousticToDigital( level, frequency, true, true, true );
                double acousticSensit = (double)( level - levelDBFS );
                freqLevel.AcousticSensitivity = acousticSensit;
                freqLevel.LevelInDBFS = levelDBFS;
                freqLevel.LevelInDBSPL = level;
                cmdData.InterStimulusInterval = interStimulusTime;
                cmdData.RampDuration = rampDuration;
                cmdData.ToneDuration = toneDuration;
                cmdData.ToneGeneratorFreqLevelData.Add( freqLevel );

                // Document the number of each tone to play
                cmdData.MinSequenceCount = minSeqCount;

                // Do it
                commands.StartAcousticToneSequence( cmdData );
            }
            else
            {
                throw new NotImplementedException( "The firmware version of this hearing aid does not support custom tone generation.  You must have FW 1.17 or higher for StartCustomToneSequence." );
            }
        }


        public virtual void GenerateCustomTone( IAudiologyInstrumentHandle audiologyHandle, int frequency, double level,
                                                double interStimulusTime, int minSeqCount, bool pulsed )
        {
            // Fixed 192 and 32 replace the caller-supplied durations of the obsolete overload;
            // every other step matches it.
            const double CUSTOM_TONE_DURATION = 192;
            const double CUSTOM_TONE_RAMP_DURATION = 32;

            if ( audiologyHandle == null )
            {
                return;
            }

            IAudiologyInstrument ai = ( ( HiaAudiologyInstrumentHandle ) audiologyHandle ).HIAFirmwareDefinitionSupport.AudiologyInstrument;
            EngineeringInstrument ei = ( EngineeringInstrument ) ( HIAInstrument ) ai;

            HiaAudiologyInstrumentHandle hiaHandle = ( HiaAudiologyInstrumentHandle ) audiologyHandle;
            InstrumentHandle instrumentPhysical = hiaHandle.EngineeringHandle;
            IFirmwareCommands cmds = _instrumentProgrammer.GetFirmwareCommands( instrumentPhysical );

            // If the cmds support a custom tone, perform the custom tone functions
            if ( cmds.IsCommandSupported( FirmwareCommand.StartCustomToneSequence ) )
            {
                InstrumentCommands commands = _instrumentProgrammer.GetInstrumentCommand( instrumentPhysical, ei );

                IToneGeneratorCommandData cmdData = commands.ToneGeneratorCommandFactory();

                IToneGeneratorFreqLevelData freqLevel = cmdData.ToneFactory( frequency, pulsed );

                // Opportunity to convert from dbspl to dbfs
                EngineeringInstrument eng = ( EngineeringInstrument ) ( HIAInstrument ) ai;
                double levelDBFS = eng.AcousticParameterTranslator.ConvertToneLevelFromAcousticToDigital( level, frequency, true, true, true );
                double acousticSensit = (double)( level - levelDBFS );
                freqLevel.AcousticSensitivity = acousticSensit;
                freqLevel.LevelInDBFS = levelDBFS;
                freqLevel.LevelInDBSPL = level;
                cmdData.InterStimulusInterval = interStimulusTime;
                cmdData.RampDuration = CUSTOM_TONE_RAMP_DURATION;
                cmdData.ToneDuration = CUSTOM_TONE_DURATION;
                cmdData.ToneGeneratorFreqLevelData.Add( freqLevel );

                // Document the number of each tone to play
                cmdData.MinSequenceCount = minSeqCount;

                // Do it
                commands.StartAcousticToneSequence( cmdData );
            }
            else
            {
                throw new NotImplementedException( "The firmware version of this hearing aid does not support custom tone generation.  You must have FW 1.17 or higher for StartCustomToneSequence." );
            }
        }

        public virtual void GenerateCustomToneSequence( IAudiologyInstrumentHandle audiologyHandle, CustomToneSequence customTones )
        {
            throw new System.NotImplementedException( "The firmware version of this hearing aid does not support this version of custom tone generation." );
        }

        /// <summary>
        /// Stops a running custom sequence through the instrument commands when the firmware
        /// reports StopCustomToneSequence; otherwise it throws NotImplementedException.
        /// </summary>
        public virtual void StopCustomTone( Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument )
        {

            EngineeringInstrument eInstrument = ( EngineeringInstrument ) ( HIAInstrument ) audiologyInstrument;

            HiaAudiologyInstrumentHandle hiaHandle = ( HiaAudiologyInstrumentHandle ) audiologyHandle;

            InstrumentHandle instrumentPhysical = hiaHandle.EngineeringHandle;

            IFirmwareCommands firmwarecommands = _instrumentProgrammer.GetFirmwareCommands( instrumentPhysical );

            if ( firmwarecommands.IsCommandSupported( FirmwareCommand.StopCustomToneSequence ) )
            {
                InstrumentCommands commands = _instrumentProgrammer.GetInstrumentCommand( instrumentPhysical, eInstrument );
                commands.StopAcousticToneSequence();
            }
            else
            {
                throw new NotImplementedException( "The firmware version of this hearing aid does not support custom tone generation.  You must have FW 1.17 or higher for StopAcousticToneSequence." );
            }
        }

        #endregion //End Other Sound Test Functions

        #region need to get refactored

        /// <summary>
        /// Normal sequence: tone index 2 and pulse count 2 are fixed. The two enables, frequency
        /// (233), channel index (511) and level (234) come from the instrument.
        /// </summary>
        protected virtual void PlayToneSequenceNormal( Side side, HiaAudiologyInstrumentHandle hiaHandle, HIAInstrument ei, ToneSequenceType toneSequenceType )
        {
            PlaySSITone( side, ei, hiaHandle, toneSequenceType, ei.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 510, 0 ), ei.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 509, 0 ), 2, ei.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 233, 0 ), ei.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 511, 0 ), ei.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 234, 0 ), 2 );
        }

        /// <summary>
        /// Two steps in a fixed order: values are set in the instrument first, then PlayIndicator
        /// captures and writes them and triggers the sequence. Reversing the order would trigger
        /// with the previous values.
        /// </summary>
        protected virtual void PlaySSITone( Side side, HIAInstrument ei, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType, double sineGeneratorEnable, double uniqueToneEnable, double toneIdx, double toneFreq, double toneChIdx, double level, double pulseCnt )
        {
            PlaySSIToneSetParams( side, ei, hiaHandle, toneSequenceType, sineGeneratorEnable, uniqueToneEnable, toneIdx, toneFreq, toneChIdx, level, pulseCnt );
            PlayIndicator( side, hiaHandle, toneSequenceType );
        }


        /// <summary>
        /// Writes 189 unique enable, 190 sine enable, 191 channel index, 270 frequency, 271 level,
        /// 0xC0 tone index and 193 pulse count, then sets 187 and 188 to 1 last. Only the
        /// instrument changes here; nothing is sent until PlayIndicator.
        /// </summary>
        protected virtual void PlaySSIToneSetParams( Side side, HIAInstrument ei, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType, double sineGeneratorEnable, double uniqueToneEnable, double toneIdx, double freq, double chIdx, double sineGeneratorLevel, double pulseCnt )
        {
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 189, uniqueToneEnable );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 190, sineGeneratorEnable );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 191, chIdx );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 270, freq );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 271, sineGeneratorLevel );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) CONTINUOUS_TONE_PLAY, toneIdx );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 193, pulseCnt );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 187, 1 );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 188, 1 );
        }


        /// <summary>
        /// Voice counterpart of PlaySSITone: set the values first, then write and trigger through
        /// PlayIndicator.
        /// </summary>
        private void PlaySSIVoiceNotification( Side side, HIAInstrument ei, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType, double speechIndex, double speechLevelThreshold, double cueIndicatorIndex, double cueIndicatorLevelThreshold, double cueEnable )
        {
            PlaySSIVoiceNotificationSetParams( ei, speechIndex, speechLevelThreshold, cueIndicatorIndex, cueIndicatorLevelThreshold, cueEnable );
            PlayIndicator( side, hiaHandle, toneSequenceType );
        }

        /// <summary>
        /// Clears 188 first, which the tone path sets to 1. It then writes speech index and
        /// threshold to 1286/1287, cue enable to 1288 and cue indicator index and threshold to
        /// 1289/1290, and sets 190 to 1 last.
        /// </summary>
        private void PlaySSIVoiceNotificationSetParams( HIAInstrument ei, double speechIndex, double speechLevelThreshold, double cueIndicatorIndex, double cueIndicatorLevelThreshold, double cueEnable )
        {
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 188, 0 );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 1286, speechIndex );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 1287, speechLevelThreshold );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 1288, cueEnable );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 1289, cueIndicatorIndex );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 1290, cueIndicatorLevelThreshold );
            ei.SetParamValue( MemoryTypeID.TatraCommonRAM_MemoryID, ( ParamIdentifier ) 190, 1 );
        }

        #endregion

        /// <summary>
        /// Lists what survives a firmware download: the error data-log control and real-time clock
        /// blocks whole, and channel 0 of five Compass control parameters. Those five have the same
        /// IDs GenerateToneSequence reads as speech indexes for the start, in-car, phone,
        /// restaurant and response notifications.
        /// </summary>
        public virtual FirmwareRestoreParameters FirmwareDlMemBlocksToSaveRestore( HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig )
        {
            FirmwareRestoreParameters fwRestoreParams = new FirmwareRestoreParameters();

            fwRestoreParams.Add( aidOnWireState.FirmwareData, MemoryTypeID.ErrorDataLogControl_Memory );
            fwRestoreParams.Add( aidOnWireState.FirmwareData, MemoryTypeID.RTClockAndDigitalFilter_MemoryID );
            fwRestoreParams.Add( aidOnWireState.FirmwareData, MemoryTypeID.ZE_Compass_Control_MemoryID, true,
                                 new KeyValuePair<ParamIdentifier, int>( ( ParamIdentifier ) 473, 0 ),
                                 new KeyValuePair<ParamIdentifier, int>( ( ParamIdentifier ) 476, 0 ),
                                 new KeyValuePair<ParamIdentifier, int>( ( ParamIdentifier ) 491, 0 ),
                                 new KeyValuePair<ParamIdentifier, int>( ( ParamIdentifier ) 498, 0 ),
                                 new KeyValuePair<ParamIdentifier, int>( ( ParamIdentifier ) 726, 0 ) );

            return fwRestoreParams;
        }

        /// <summary>
        /// Corrects a raw real-time sample. It runs the instrument model for microphone and
        /// receiver levels, sums them into 12 bands and averages the bands per side over recent
        /// samples, then applies the model's real-time corrections. Finally it maps DSP gains onto
        /// audiology channels and returns the same data version as the input. A null instrument
        /// returns null.
        /// </summary>
        public virtual IRealTimeData ApplyModelCorrectionsToRealTimeData( Side side, IAudiologyInstrument audiologyInstrument, IRealTimeData uncorrectedRTD, int currentMemoryIndex, bool isSpeedPort )
        {
            if ( audiologyInstrument == null )
            {
                return null;
            }

            EngineeringInstrument engineeringInstrument = ( EngineeringInstrument ) ( HIAInstrument ) audiologyInstrument;
            Zenrovio.Hia.Engineering.ModelElement[] microphoneOutput;
            Zenrovio.Hia.Engineering.ModelElement[] receiverInput;

            // The sample's estimated input level and per-channel gain are the model inputs; the
            // cast throws InvalidCastException if the sample does not implement IRealTimeData_v2.
            GetMicrophoneOutputAndReceiverInput( audiologyInstrument, ( ( IRealTimeData_v2 ) uncorrectedRTD ).EstimatedInputLevel, uncorrectedRTD.GainPerChannel, out microphoneOutput, out receiverInput );

            // Both result lists are keyed by frequency in Hz from the model's frequency set.
            SortedList<int, double> microphoneInput = GetMicrophoneInputIndBSPL( engineeringInstrument.Model, microphoneOutput, audiologyInstrument.Model.FrequencySetProvider );
            SortedList<int, double> receiverOutput = GetReceiverOutputIndBSPL( engineeringInstrument.Model, receiverInput, audiologyInstrument.Model.FrequencySetProvider );

            // sum the model frequencies into 12 bands of 5 frequencies each, starting at 300 Hz
            double[] bandOutputs = new double[12];
            double[] bandInputs = new double[12];
            int frequency = 300;
            double inputPower = 0;
            double outputPower = 0;
            // Band b sums frequencies 300 + 500b to 700 + 500b in 100 Hz steps, so the 12 bands
            // cover 300 to 6200 Hz. Each of those keys must be in both lists, or the SortedList
            // indexer throws KeyNotFoundException.
            for ( int band = 0; band < 12; band++ )
            {
                for ( int step = 0; step < 5; step++ )
                {
                    // Levels are added as power: five frequencies at 60 dB give 10 * log10(5 *
                    // 10^6) ≈ 67.0 dB for the band.
                    inputPower += Math.Pow( 10, microphoneInput[frequency] / 10 );
                    outputPower += Math.Pow( 10, receiverOutput[frequency] / 10 );
                    frequency += 100;
                }
                bandInputs[band] = 10 * Math.Log10( inputPower );
                bandOutputs[band] = 10 * Math.Log10( outputPower );
                // The accumulators reset per band, but frequency does not, so the next band starts
                // where this one stopped.
                inputPower = 0;
                outputPower = 0;
            }

            TatraRealTimeDataSample sample = new TatraRealTimeDataSample( bandInputs, bandOutputs );
            TatraRealTimeDataQueue queue = ( side == Side.Left ) ? _tatraRealTimeDataQueueLeft : _tatraRealTimeDataQueueRight;
            // SamplesInAverage -1 means the queue is not set up yet. The first call fixes it at 6
            // for a speed port or 1 otherwise; this method only sets it while it is -1.
            if ( queue.SamplesInAverage == -1 )
            {
                queue.SamplesInAverage = isSpeedPort ? 6 : 1;
            }
            queue.Enqueue( sample );

            double[] correctedInputs = new double[12];
            double[] correctedOutputs = new double[12];
            // Only the 12-band arrays of the average are used, copied into fresh arrays before the
            // model correction.
            TatraRealTimeDataSample average = queue.Average;
            Array.Copy( average._inputs, correctedInputs, 12 );
            Array.Copy( average._outputs, correctedOutputs, 12 );
            // Only the outputs are replaced by the correction; correctedInputs stays the averaged
            // band input.
            correctedOutputs = audiologyInstrument.Model.ApplyCorrectionsForRealTimeData( currentMemoryIndex, correctedInputs, correctedOutputs );

            double microphoneLinearity = double.NaN;
            // When calibration parameter 351 channel 2 is missing, the linearity term is 0 rather
            // than NaN, so inputLevel stays finite.
            if ( !GetCalibrationMicrophoneLinearityForBroadbandRTDInputCorrection( audiologyInstrument, out microphoneLinearity ) )
            {
                microphoneLinearity = 0;
            }
            // Broadband input level: for example, -50 from the sample plus 112.2 plus a linearity
            // of 1.5 gives 63.7.
            double inputLevel = uncorrectedRTD.InputLevelInDbSpl + 112.2 + microphoneLinearity;

            // Sized to the sample's DSP channel count and left at zero unless quiet is detected,
            // so single-DSP channels report 0 dB expansion outside quiet.
            double[] dspExpansionGain = new double[uncorrectedRTD.GainPerChannel.Length];
            if ( ( ( ITatraRealTimeData ) uncorrectedRTD ).IsQuietDetected )
            {
                ComputeExpansionGain( side, audiologyInstrument, uncorrectedRTD, currentMemoryIndex, ref dspExpansionGain );
            }

            // The four noise flags come from the programming service's synchronized state for the
            // current memory rather than straight from the sample. Own-speech, speech and quiet
            // flags are passed through as read.
            bool otherNoiseActive = _ProgrammingService.GetSynchronizedOtherNoiseActiveState( audiologyInstrument, uncorrectedRTD.IsOtherNoiseDetected, currentMemoryIndex );
            bool noiseOnlyActive = _ProgrammingService.GetSynchronizedNoiseOnlyActiveState( audiologyInstrument, ( ( IRealTimeData_v3 ) uncorrectedRTD ).IsNoiseOnlyDetected, currentMemoryIndex );
            bool windNoiseActive = _ProgrammingService.GetSynchronizedWindNoiseActiveState( audiologyInstrument, uncorrectedRTD.IsWindNoiseDetected, currentMemoryIndex );
            bool machineNoiseActive = _ProgrammingService.GetSynchronizedMachineNoiseActiveState( audiologyInstrument, uncorrectedRTD.IsMachineNoiseDetected, currentMemoryIndex );

            // The channel layout of memory 0 is used whatever currentMemoryIndex is.
            var channels = audiologyInstrument.Memories[0].Channels;
            double[] expansionGain = new double[channels.Count];
            double[] adaptationGain = new double[channels.Count];
            double[] channelGain = new double[channels.Count];

            // map the DSP channels onto the audiology channels, weighting by bandwidth where several DSP channels make up one audiology channel
            for ( int channel = 0; channel < expansionGain.Length; channel++ )
            {
                HIAChannelFrequency[] dspChannels = ( ( HIAChannel ) channels[channel] ).DSPChannels;
                // A one-to-one channel copies the three DSP values directly.
                if ( dspChannels.Length == 1 )
                {
                    expansionGain[channel] = dspExpansionGain[dspChannels[0].ChannelIndex];
                    adaptationGain[channel] = uncorrectedRTD.AdaptationGainPerChannel[dspChannels[0].ChannelIndex];
                    channelGain[channel] = uncorrectedRTD.GainPerChannel[dspChannels[0].ChannelIndex];
                }
                else
                {
                    double expansionSum = 0;
                    double adaptationSum = 0;
                    double gainSum = 0;
                    // If an audiology channel's HighFrequency equals its LowFrequency, the
                    // divisions below produce infinite or NaN weights and the result is not
                    // finite.
                    double bandwidth = channels[channel].HighFrequency - channels[channel].LowFrequency;
                    foreach ( HIAChannelFrequency dspChannel in dspChannels )
                    {
                        // Several DSP channels are combined as linear amplitudes weighted by their
                        // share of the bandwidth. For a 1000–2000 Hz channel built from 1000–1500
                        // and 1500–2000 at 10 and 20 dB: 0.5 * 3.162 + 0.5 * 10 = 6.581, giving
                        // about 16.4 dB. Weights sum to 1 only when the DSP channels exactly fill
                        // the audiology channel.
                        double weight = ( dspChannel.HighFrequency - dspChannel.LowFrequency ) / bandwidth;
                        expansionSum += weight * Math.Pow( 10, dspExpansionGain[dspChannel.ChannelIndex] / 20 );
                        adaptationSum += weight * Math.Pow( 10, uncorrectedRTD.AdaptationGainPerChannel[dspChannel.ChannelIndex] / 20 );
                        gainSum += weight * Math.Pow( 10, uncorrectedRTD.GainPerChannel[dspChannel.ChannelIndex] / 20 );
                    }
                    expansionGain[channel] = 20 * Math.Log10( expansionSum );
                    adaptationGain[channel] = 20 * Math.Log10( adaptationSum );
                    channelGain[channel] = 20 * Math.Log10( gainSum );
                }
            }

            IRealTimeData_v3 rtdV3 = ( IRealTimeData_v3 ) uncorrectedRTD;
            ITatraRealTimeData correctedRTD;
            // The output type follows the input: v3 in gives v3 out (without directionality),
            // another ITatraRealTimeData_v2 gives v2, and anything else the base type. The
            // exact-class test comes first because v3 samples also supply the
            // ITatraRealTimeData_v2 values.
            if ( uncorrectedRTD is TatraRealTimeData_v3 )
            {
                ITatraRealTimeData_v2 tatraV2 = ( ITatraRealTimeData_v2 ) uncorrectedRTD;
                correctedRTD = new TatraRealTimeData_v3( correctedOutputs, correctedInputs, inputLevel, rtdV3.IsExpansionActive, expansionGain, adaptationGain, channelGain,
                                                         uncorrectedRTD.IsOwnSpeechDetected, windNoiseActive, machineNoiseActive, otherNoiseActive, rtdV3.IsSpeechDetected, noiseOnlyActive, otherNoiseActive,
                                                         ( ( ITatraRealTimeData ) uncorrectedRTD ).IsQuietDetected, tatraV2.FBC_DetectorStatus, tatraV2.FBC_FalseAlarmDetectorStatus,
                                                         tatraV2.FBC_WhoopManagementGainAttenuation, tatraV2.SignalToNoiseRatio, tatraV2.VoiceActivityDetectorResuts );
            }
            else if ( uncorrectedRTD is ITatraRealTimeData_v2 )
            {
                ITatraRealTimeData_v2 tatraV2 = ( ITatraRealTimeData_v2 ) uncorrectedRTD;
                correctedRTD = new TatraRealTimeData_v2( correctedOutputs, correctedInputs, inputLevel, rtdV3.IsExpansionActive, expansionGain, uncorrectedRTD.DirectionalityWeighting, adaptationGain, channelGain,
                                                         uncorrectedRTD.IsOwnSpeechDetected, windNoiseActive, machineNoiseActive, otherNoiseActive, rtdV3.IsSpeechDetected, noiseOnlyActive, otherNoiseActive,
                                                         ( ( ITatraRealTimeData ) uncorrectedRTD ).IsQuietDetected, tatraV2.FBC_DetectorStatus, tatraV2.FBC_FalseAlarmDetectorStatus,
                                                         tatraV2.FBC_WhoopManagementGainAttenuation, tatraV2.SignalToNoiseRatio, tatraV2.VoiceActivityDetectorResuts );
            }
            else
            {
                // The base output keeps flags and gains only; no feedback or voice-activity fields
                // are carried.
                correctedRTD = new TatraRealTimeData( correctedOutputs, correctedInputs, inputLevel, rtdV3.IsExpansionActive, expansionGain, uncorrectedRTD.DirectionalityWeighting, adaptationGain, channelGain,
                                                      uncorrectedRTD.IsOwnSpeechDetected, windNoiseActive, machineNoiseActive, otherNoiseActive, rtdV3.IsSpeechDetected, noiseOnlyActive, otherNoiseActive,
                                                      ( ( ITatraRealTimeData ) uncorrectedRTD ).IsQuietDetected );
            }

            return correctedRTD;
        }

        /// <summary>
        /// For each DSP channel, expansion gain = channel gain − gain at expansion threshold −
        /// volume-control gain − calibration 351 − calibration 333 (if present) − calibration 379 −
        /// parameter 353. Example with 333 absent: 30 − 20 − 0 − 2 − 1 − 3 = 4 dB. The array length
        /// decides how many channels are computed.
        /// </summary>
        protected virtual void ComputeExpansionGain( Side side, IAudiologyInstrument audiologyInstrument, IRealTimeData uncorrectedRTD, int currentMemoryIndex, ref double[] correctedDspExpansionGain )
        {
            EngineeringInstrument engineeringInstrument = ( EngineeringInstrument ) ( HIAInstrument ) audiologyInstrument;
            HIAInstrument hiaInstrument = ( HIAInstrument ) audiologyInstrument;

            for ( int channel = 0; channel < correctedDspExpansionGain.Length; channel++ )
            {
                double gain = uncorrectedRTD.GainPerChannel[channel]
                              - _ProgrammingService.GetGainAtExpansionThreshold( side, audiologyInstrument, engineeringInstrument, channel, currentMemoryIndex )
                              - _ProgrammingService.GetVolumeControlGain( side, audiologyInstrument, currentMemoryIndex )
                              - hiaInstrument.GetParamValue( MemoryTypeID.DigitalCalibration_MemoryID, ( ParamIdentifier ) 351, channel );

                // Existence is checked on channel 0 only; when present, the per-channel value is
                // subtracted for every channel.
                if ( engineeringInstrument.FirmwareData.ParamExists( MemoryTypeID.DigitalCalibration_MemoryID, ( ParamIdentifier ) 333, 0 ) )
                {
                    gain -= hiaInstrument.GetParamValue( MemoryTypeID.DigitalCalibration_MemoryID, ( ParamIdentifier ) 333, channel );
                }

                correctedDspExpansionGain[channel] = gain
                                                     - hiaInstrument.GetParamValue( MemoryTypeID.DigitalCalibration_MemoryID, ( ParamIdentifier ) 379, channel )
                                                     - hiaInstrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 353, channel );
            }
        }

        /// <summary>
        /// Returns true with the stored value when parameter 351 channel 2 can be wrapped,
        /// otherwise false with NaN, so callers must check the result before using the value.
        /// </summary>
        protected bool GetCalibrationMicrophoneLinearityForBroadbandRTDInputCorrection( IAudiologyInstrument audiologyInstrument, out double calibrationValue )
        {
            ParameterWrapper setting = GetDigitalSetting( audiologyInstrument, MemoryTypeID.DigitalCalibration_MemoryID, ( ParamIdentifier ) 351, 2 );
            if ( setting != null )
            {
                calibrationValue = setting.Value;
                return true;
            }

            calibrationValue = double.NaN;
            return false;
        }

        /// <summary>
        /// Wraps one parameter of the engineering instrument's values; a null result is what the
        /// caller above treats as missing calibration.
        /// </summary>
        private ParameterWrapper GetDigitalSetting( IAudiologyInstrument audiologyInstrument, MemoryTypeID memType, ParamIdentifier paramID, int channel )
        {
            EngineeringInstrument engineeringInstrument = ( EngineeringInstrument ) ( HIAInstrument ) audiologyInstrument;
            return ParameterWrapper.Create( engineeringInstrument.ParamValues, memType, paramID, channel );
        }

        /// <summary>
        /// Reads the raw measurement vector from the aid and wraps it in the base real-time type;
        /// corrections come later through ApplyModelCorrectionsToRealTimeData.
        /// </summary>
        public virtual IRealTimeData GetDigitalRealTimeData( InstrumentHandle engineeringHandle )
        {
            double[] rawData = _instrumentProgrammer.GetFirmwareMeasurements( engineeringHandle ).GetDigitalRealTimeData();
            IRealTimeData realTimeData = new TatraRealTimeData( rawData );
            return realTimeData;
        }

        public void ToggleRealTimeData( InstrumentHandle engineeringHandle, bool turnOn )
        {
            _instrumentProgrammer.GetFirmwareMeasurements( engineeringHandle ).ToggleRealTimeData( turnOn );
        }

        /// <summary>
        /// Returns the current time constant (1141) and limit (1140) so they can be restored later;
        /// a null instrument yields -1 for both instead of throwing.
        /// </summary>
        public void GetSoundCalibrationInputLevelTimeConstants( IAudiologyInstrument audiologyInstrument, out double powerTimeConstantParameterValue, out double powerLimitParameterValue )
        {
            if ( audiologyInstrument == null )
            {
                powerTimeConstantParameterValue = -1;
                powerLimitParameterValue = -1;
                return;
            }

            HIAInstrument hiaInstrument = ( HIAInstrument ) audiologyInstrument;
            powerTimeConstantParameterValue = hiaInstrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1141, 0 );
            powerLimitParameterValue = hiaInstrument.GetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1140, 0 );
        }

        /// <summary>
        /// Writes both values back with the remember flag false, the same way the set method writes
        /// them; meant to take the values from an earlier Get call.
        /// </summary>
        public void RestoreSoundCalibrationInputLevelTimeConstants( IAudiologyInstrument audiologyInstrument, double powerTimeConstantParameterValue, double powerLimitParameterValue )
        {
            HIAInstrument hiaInstrument = ( HIAInstrument ) audiologyInstrument;
            hiaInstrument.SetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1141, 0, powerTimeConstantParameterValue, false );
            hiaInstrument.SetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1140, 0, powerLimitParameterValue, false );
        }

        /// <summary>
        /// Slow maps to the default pair and Fast to the fast pair; any other enum value returns
        /// without writing either parameter.
        /// </summary>
        public void SetSoundCalibrationInputLevelTimeConstants( IAudiologyInstrument audiologyInstrument, SoundCalibrationInputLevelTimeConstants timeConstants )
        {
            HIAInstrument hiaInstrument = ( HIAInstrument ) audiologyInstrument;
            double powerTimeConstant;
            double powerLimit;

            switch ( timeConstants )
            {
                case SoundCalibrationInputLevelTimeConstants.Slow:
                    powerTimeConstant = DefaultEnvironmentDetectionPowerTimeConstant;
                    powerLimit = DefaultEnvironmentDetectionPowerLimit;
                    break;

                case SoundCalibrationInputLevelTimeConstants.Fast:
                    powerTimeConstant = FastEnvironmentDetectionPowerTimeConstant;
                    powerLimit = FastEnvironmentDetectionPowerLimit;
                    break;

                default:
                    return;
            }

            hiaInstrument.SetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1141, 0, powerTimeConstant, false );
            hiaInstrument.SetParamValue( MemoryTypeID.TatraZwickyBoxAlgo_AB_MemoryID, ( ParamIdentifier ) 1140, 0, powerLimit, false );
        }

        /// <summary>
        /// Maps memory index 0 to 5 onto its Compass algorithm block; any other index throws a
        /// plain Exception.
        /// </summary>
        private static MemoryTypeID GetFirmwareMemory( int memoryIndex )
        {
            switch ( memoryIndex )
            {
                case 0:
                    return MemoryTypeID.Compass_A_Algorithm_0_MemoryID;
                case 1:
                    return MemoryTypeID.Compass_A_Algorithm_1_MemoryID;
                case 2:
                    return MemoryTypeID.Compass_A_Algorithm_2_MemoryID;
                case 3:
                    return MemoryTypeID.Compass_A_Algorithm_3_MemoryID;
                case 4:
                    return MemoryTypeID.Compass_A_Algorithm_4_MemoryID;
                case 5:
                    return MemoryTypeID.Compass_A_Algorithm_5_MemoryID;
                default:
                    throw new Exception( "Bad memory index" );
            }
        }

        /// <summary>
        /// Only before the Evanston firmware version: copies Basic parameter 164 to parameter 210
        /// of the memory's algorithm block and to Basic 169, 166 and 167, then sets Basic 170 to
        /// 0.005. Previous values come back as mementos in that order. On newer firmware nothing
        /// changes and the list is empty.
        /// </summary>
        public List<object> SetSubjectiveSpaceTimeConstants( int memoryIndex, IAudiologyInstrument audiologyInstrument )
        {
            HIAInstrument hiaInstrument = ( HIAInstrument ) audiologyInstrument;
            List<object> previousTimeConstants = new List<object>( 5 );

            if ( !HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher( audiologyInstrument ) )
            {
                double timeConstant = hiaInstrument.GetParamValue( MemoryTypeID.Basic_MemoryID, ( ParamIdentifier ) 164, 0 );
                // GetFirmwareMemory is evaluated before this first write, so a bad memory index
                // throws with no parameter changed.
                previousTimeConstants.Add( SetAndRememberTCValue( hiaInstrument, GetFirmwareMemory( memoryIndex ), ( ParamIdentifier ) 210, 0, timeConstant ) );
                previousTimeConstants.Add( SetAndRememberTCValue( hiaInstrument, MemoryTypeID.Basic_MemoryID, ( ParamIdentifier ) 169, 0, timeConstant ) );
                previousTimeConstants.Add( SetAndRememberTCValue( hiaInstrument, MemoryTypeID.Basic_MemoryID, ( ParamIdentifier ) 166, 0, timeConstant ) );
                previousTimeConstants.Add( SetAndRememberTCValue( hiaInstrument, MemoryTypeID.Basic_MemoryID, ( ParamIdentifier ) 167, 0, timeConstant ) );
                previousTimeConstants.Add( SetAndRememberTCValue( hiaInstrument, MemoryTypeID.Basic_MemoryID, ( ParamIdentifier ) 170, 0, 0.005 ) );
            }

            return previousTimeConstants;
        }

        /// <summary>
        /// Restores under the same firmware condition as the set method. Every item must be a
        /// TCMemento, or the foreach cast throws InvalidCastException; values are written in list
        /// order with remember false.
        /// </summary>
        public void RestoreSubjectiveSpaceTimeConstants( IAudiologyInstrument audiologyInstrument, List<object> timeConstantsToRestore )
        {
            HIAInstrument hiaInstrument = ( HIAInstrument ) audiologyInstrument;

            if ( !HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher( audiologyInstrument ) )
            {
                foreach ( TCMemento memento in timeConstantsToRestore )
                {
                    hiaInstrument.SetParamValue( memento.MemoryTypeID, memento.ParamIdentifier, memento.Channel, memento.Value, false );
                }
            }
        }

        /// <summary>
        /// The three BLE members here return -1 or do nothing; subclasses for firmware with BLE
        /// pairing override them.
        /// </summary>
        public virtual int GetBLEPairCount( IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument )
        {
            return -1;
        }

        public virtual void ClearInvalidBLEPairs( IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, ulong value808 )
        {
        }

        public virtual int CheckAndFixInvalidBLEPairingData( IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument )
        {
            return -1;
        }

        /// <summary>
        /// Reads the old value before writing the new one, so the memento holds what a restore
        /// needs; the write uses remember false.
        /// </summary>
        private TCMemento SetAndRememberTCValue( HIAInstrument hiaInstrument, MemoryTypeID memoryTypeID, ParamIdentifier paramIdentifier, int channel, double newValue )
        {
            TCMemento memento = new TCMemento()
            {
                Value = hiaInstrument.GetParamValue( memoryTypeID, paramIdentifier, channel ),
                MemoryTypeID = memoryTypeID,
                ParamIdentifier = paramIdentifier,
                Channel = channel
            };
            hiaInstrument.SetParamValue( memoryTypeID, paramIdentifier, channel, newValue, false );
            return memento;
        }

        /// <summary>
        /// Empty hooks for detection, memory activation and writes; subclasses override them to add
        /// firmware-specific steps.
        /// </summary>
        public virtual void OnAidDetected( InstrumentHandle handle )
        {
        }

        public virtual void OnBeforeMemoryActivated( IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, int memoryIndex )
        {
        }

        public virtual void OnAfterMemoryActivated( IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, int memoryIndex )
        {
        }

        public virtual void OnBeforeWrite( IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument )
        {
        }

        public virtual void OnAfterWrite( IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument )
        {
        }

        /// <summary>
        /// Keeps channel 0 of Compass control parameter 741, taken from the aid's firmware
        /// definition. RestoreAcrossBreakingFirmware is false, and both BreakingFirmwareValue and
        /// NotFoundValue are 0. The data-log block is listed with a false flag.
        /// </summary>
        public virtual FirmwareRestoreParameters HybridDlMemBlocksToSaveRestore( HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig )
        {
            FirmwareRestoreParameters fwRestoreParams = new FirmwareRestoreParameters();

            // Hybrid parameters
            // Note - For hybrid, product name gets set by HIA AI logic rather than being persisted.
            fwRestoreParams.Add( new RestoreParameter[] { new RestoreParameter() { ContainingMemory = MemoryTypeID.ZE_Compass_Control_MemoryID, ParamInformation = new KeyValuePair<ParamIdentifier, int>( ( ParamIdentifier ) 741, 0 ),
                                                                            BreakingFirmwareValue = 0, NotFoundValue = 0, RestoreAcrossBreakingFirmware = false, SourceFirmwareData = aidOnWireState.FirmwareDefinition } } );


            //clearing DataLog MemoryBlock
            fwRestoreParams.Add( aidOnWireState.FirmwareData, MemoryTypeID.DataLog_MemoryID, false );

            return fwRestoreParams;
        }

        /// <summary>
        /// Returns an empty XmlDocument; no aid communication happens here.
        /// </summary>
        public virtual System.Xml.XmlDocument GetWirelessAidStatistics( IAudiologyInstrumentHandle audiologyInstrumentHandle, IAudiologyInstrument audiologyInstrument, String aidAddress )
        {
            System.Xml.XmlDocument ret = new XmlDocument();

            return ret;
        }


        /// <summary>
        /// GetMicrophoneOutputAndReceiverInput - This method calculates the raw microphone output and receiver input curves based on the input data.
        /// </summary>
        /// <param name="AudiologyInstrument">Audiology Instrument</param>
        /// <param name="fastLogMean">fastLogMean</param>
        /// <param name="channelGain">channelGain</param>
        /// <param name="microphoneOutput">microphoneOutput</param>
        /// <param name="receiverInput">receiverInput</param>
        /// <returns>void</returns>
        protected void GetMicrophoneOutputAndReceiverInput( IAudiologyInstrument AudiologyInstrument, double[] fastLogMean, double[] channelGain, out Zenrovio.Hia.Engineering.ModelElement[] microphoneOutput,
           out Zenrovio.Hia.Engineering.ModelElement[] receiverInput )
        {

            EngineeringInstrument eInstrument = ( EngineeringInstrument ) ( Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument ) AudiologyInstrument;

            Zenrovio.Hia.Engineering.Instrument.IModel modelCompute = eInstrument.Model;

            // One model run from estimated input levels and channel gains returns both the
            // microphone-output and receiver-input curves.
            modelCompute.CalculateResponses( ModelCalculationType.BgspToOutputToReceiver, StimulisMode.BsplSilence, 0, fastLogMean, channelGain, out microphoneOutput, out receiverInput );
        }


        /// <summary>
        /// GetMicrophoneInputIndBSPL - Returns a sorted list of microphone input level in dB SPL based on the raw microphone output data,
        /// with the model's contribution at a 50 dB reference level subtracted out.
        /// </summary>
        /// <param name="iModel"></param>
        /// <param name="microphoneOutput"></param>
        /// <param name="frequencySetProvider"></param>
        /// <returns></returns>
        protected SortedList<int, double> GetMicrophoneInputIndBSPL( Zenrovio.Hia.Engineering.Instrument.IModel iModel, Zenrovio.Hia.Engineering.ModelElement[] microphoneOutput, IFrequencySetProvider frequencySetProvider )
        {
            // Finds the model's contribution by feeding a flat 50 dB at every curve frequency and
            // subtracting that offset from the microphone output. If the model returns 58 dB at
            // 1000 Hz, the offset is 8, so a microphone output of 70 becomes an input of 62.
            SortedList<int, double> microphoneInput = new SortedList<int, double>();

            // Add throws ArgumentException on a repeated key, so the frequency set must not
            // contain duplicate frequencies.
            SortedList<int, double> valueWithFreqDefinitions = new SortedList<int, double>( frequencySetProvider.FrequencyCount );
            for ( int index = 0; index < frequencySetProvider.FrequencyCount; index++ )
            {
                valueWithFreqDefinitions.Add( frequencySetProvider.CurveFrequencies[index], 50 );
            }


            SortedList<int, double> modelResult = iModel.CalculateResponse( ModelCalculationType.BsplSilenceToBgspToRaw, StimulisMode.BsplSilence, 0, valueWithFreqDefinitions );

            for ( int index = 0; index < frequencySetProvider.FrequencyCount; index++ )
            {
                // Values are paired by position, so microphoneOutput and the model result must
                // list frequencies in the same order as CurveFrequencies.
                microphoneInput.Add( frequencySetProvider.CurveFrequencies[index], ( microphoneOutput[index].Value - ( modelResult.Values[index] - (double)valueWithFreqDefinitions.Values[index] ) ) );
            }

            return microphoneInput;
        }


        /// <summary>
        /// GetReceiverOutputIndBSPL - Returns a sorted list of Receiver output level in dB SPL based on  Raw receiver input data, and are after the model
        /// </summary>
        /// <param name="iModel"></param>
        /// <param name="receiverInput"></param>
        /// <param name="frequencySetProvider"></param>
        /// <returns></returns>
        protected SortedList<int, double> GetReceiverOutputIndBSPL( Zenrovio.Hia.Engineering.Instrument.IModel iModel, Zenrovio.Hia.Engineering.ModelElement[] receiverInput, IFrequencySetProvider frequencySetProvider )
        {
            // Unlike the microphone path, the receiver input curve is sent through the model
            // directly and its response is returned as the output. The indexer overwrites a
            // repeated frequency instead of throwing.
            SortedList<int, double> receiverOutput = new SortedList<int, double>();

            SortedList<int, double> valuesWithCorrectFreqDefintions = new SortedList<int, double>( frequencySetProvider.FrequencyCount );

            //subtract out modeling

            for ( int index = 0; index < frequencySetProvider.FrequencyCount; index++ )
            {

                valuesWithCorrectFreqDefintions[frequencySetProvider.CurveFrequencies[index]] = receiverInput[index].Value;
            }

            receiverOutput = iModel.CalculateResponse( ModelCalculationType.TgspToReceiver, StimulisMode.BsplSilence, 0, valuesWithCorrectFreqDefintions );

            return receiverOutput;
        }


        /// <summary>
        /// Writes the algorithm control area with memory-write, masterize and RAM/M2 EEPROM
        /// options, passing false to WriteTransaction. It then triggers the burst sequence and
        /// waits up to 5 seconds, polling every 200 ms, until the firmware is no longer busy.
        /// Engineering exceptions from any step are mapped.
        /// </summary>
        protected void PlayIndicator( Side side, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType )
        {
            try
            {
                InstrumentHandle instrumentPhysical = hiaHandle.EngineeringHandle;

                // for !SSI
                // need to only set new SSI params; masterize in firmware
                // this leaves the volume setting values alone
                WriteTransactionInstructions writeTransactionInstructions = new WriteTransactionInstructions( side,
                                                                                                              InstrumentContentTypes.AlgorithmControlArea_A,
                                                                                                              InstrumentWriteOptions.WriteMemoryAndMasterize
                                                                                                                      | InstrumentWriteOptions.RamAndM2EepromRx );

                // Captured from the handle's current instrument state, so the values set just
                // before are included.
                IInstrumentWriteTransaction transaction = hiaHandle.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction( hiaHandle, writeTransactionInstructions );

                _ProgrammingService.WriteTransaction( hiaHandle, transaction, false );

                // The trigger follows the write, so the firmware plays with the values just sent.
                _instrumentProgrammer.GetFirmwareCommands( instrumentPhysical ).TriggerBurstToneSequence( toneSequenceType );

                _instrumentProgrammer.GetFirmwareCommands( instrumentPhysical ).WaitForNotBusy( new TimeSpan( 0, 0, 5 ), new TimeSpan( 0, 0, 0, 0, 200 ) );
            }
            catch ( EngineeringException engineeringException )
            {
                ExceptionMapper.MapAndThrowEngineeringException( engineeringException );
            }
        }

        #region Bug Fix Tools


        /// <summary>
        /// ApplyFieldFixesRequiringRawMemoryWrites is a method that allows IProgrammingService's to write directly to audiology instrument, programmer firmware data and device data independene 
        /// of any memory class' storage class to resolve field issues that can't as easily be done via Engineering memory class definitions. The advantage to this approach is that depeding on the
        /// type of memory selected to write to any future brand operations (either call. after the fix is sent subsequently to this method) would have this fix persist through unless explictly cleared.
        /// 
        /// The case of using MemoryTypeID.M2C_MemoryID in HANSA 2.0.23.4 is that this is writing to mem block for M2, but the storage class of the MemoryRange is StorageClass.LIVE. As a result the HIAComm infrastructure
        /// will always read the on device value from this location no matter what, quite simply because the storage class of the memory block is LIVE. Just make sure to always note the memory block address and use the Firmware Specification Browser to double check
        /// you are using the right type of memory block. Remember that Trinity/HANSA use a Ram/Eeprom locking mechanism for memory block accesses in firmware data! 
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="audiologyInstrument"></param>
        public void ApplyFieldFixesRequiringRawMemoryWrites( IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument )
        {
            // AllFieldFixes builds its fixes afresh on each enumeration, and each predicate runs
            // once here. For every applicable fix, each byte is stored in the instrument's block
            // and then sent as a one-byte range from the handle's firmware data. Where that is the
            // instrument's data, as Brand arranges, the byte sent is the one just stored.
            foreach ( var rawMemoryFieldFix in AllFieldFixes.Where( fix => fix.IsApplicable( audiologyInstrument ) ) )
            {
                HiaAudiologyInstrumentHandle hiaHandle = ( HiaAudiologyInstrumentHandle ) audiologyHandle;
                EngineeringInstrument engineeringInstrument = ( ( Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument ) audiologyInstrument ).EngineeringInstrument;
                InstrumentHandle hiaHandleEngHandle = hiaHandle.EngineeringHandle;
                IFirmwareData hiaHandleFirmwareData = hiaHandle.FirmwareData;
                IFirmwareProtocol firmwareProtocol = _instrumentProgrammer.FirmwareProtocols[hiaHandleEngHandle];

                foreach ( var proposedWrite in rawMemoryFieldFix.MemoryToWrite )
                {
                    IMemoryBlockData instrumentMemoryBlock = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind( proposedWrite.MemoryBlock );
                    uint baseMemoryAddress = instrumentMemoryBlock.MemoryBlockSpecification.BaseInstrumentAddress;
                    var memoryToSend = new MemoryRange[] { new MemoryRange() { StartAddress = proposedWrite.MemoryAddress, MemoryTypeName = proposedWrite.MemoryBlock.ToString(), MemoryTypeID = proposedWrite.MemoryBlock, Length = 1 } };
                    instrumentMemoryBlock.Data( proposedWrite.MemoryAddress, proposedWrite.ValueToWrite );
                    // A length-1 range, so each call sends exactly one byte; the two flags are
                    // passed as given.
                    firmwareProtocol.Write( hiaHandleEngHandle, hiaHandleFirmwareData.MemoryBlockCollection, memoryToSend, false, true );
                }
            }
        }

        /// <summary>
        /// AllFieldFixes is a list of patches which can be applied via ApplyFieldFixesRequiringRawMemoryWrites method. Device IProgrammingService's then can attach patches that require a memory write that
        /// can not be done via conventional Engineering memory class definitions/framework.
        /// </summary>
        private IEnumerable<RawMemoryFieldFix> AllFieldFixes
        {
            get
            {
                yield return new RawMemoryFieldFix( instrument => instrument.GetFirmwareVersion() == new Version( "4.17.1.3" ),
                new List<RawMemoryWrite>(){ new RawMemoryWrite( MemoryTypeID.M1_MemoryID, 204879, 0xDD ) });
            }
        }

        #endregion //End Bug Fix Tools

        #endregion
    }
}
