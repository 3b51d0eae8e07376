using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    /// <summary>
    /// Access to the Firmware specification interface
    /// </summary>
    public class FirmwareSpecification : IFirmwareSpecification
    {
        /// <summary>
        /// Shared by every FirmwareSpecification instance, so loading definition files for one
        /// configuration blocks all others.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// The firmware config file entry
        /// </summary>
        private readonly IFirmwareConfigFileEntry _configFileEntry;

        /// <summary>
        /// The firmware definition files supported by this instance.
        /// </summary>
        private readonly Dictionary<string, IFirmwareDefinitionFile> _firmwareDefinitionFiles;

        /// <summary>
        /// The memblock to firmware definition file map.
        /// </summary>
        private Dictionary<MemoryTypeID, IFirmwareDefinitionFile> _memblockToFirmwareDefinitionFileMap;

        /// <summary>
        /// The param set to firmware definition file map.
        /// </summary>
        private Dictionary<ParamSetType, IFirmwareDefinitionFile> _paramSetToFirmwareDefinitionFileMap;

        /// <summary>
        /// The translator factory.
        /// </summary>
        private readonly IParamTranslatorFactory _translatorFactory;

        /// <summary>
        /// The maximum stable gain calculations.
        /// </summary>
        private readonly IMaxStableGainCalculations _maxStableGainCalculations;

        /// <summary>
        /// Maps eeprom memory addresses to the parameters stored at that address.
        /// </summary>
        private MemoryAddressParamMap _memoryAddressToParameterMap;

        /// <summary>
        /// The ram EEPROM specification.
        /// </summary>
        private IMemoryBlockMap _ramEEPROMSpecification;

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareSpecification"/> class.
        /// </summary>
        internal FirmwareSpecification( FirmwareConfigFileEntry configFileEntry )
        {
            // The constructor only succeeds if the config's parameter definition file loads; that
            // first append also creates the lookup maps, so later methods can assume they are not
            // null.
            _configFileEntry = configFileEntry;
            _firmwareDefinitionFiles = new Dictionary<string, IFirmwareDefinitionFile>();
            // A missing or unloadable definition file is an error here, whereas
            // AppendToFirmwareDefinition called later just returns false.
            if (!AppendToFirmwareDefinition( _configFileEntry.ParameterDefinitionFile )) {
                throw new FirmwareDefinitionException( nameof(FirmwareSpecification) + " constructor: Could not create firmware definition!" );
            }
            _translatorFactory = ParameterTranslatorForFirmwareSpecificationFactory.CreateParameterTranslator( configFileEntry );
            _maxStableGainCalculations = MaxStableGainCalculationFactory.CreateMaxStableGainCalculation( configFileEntry );
        }

        /// <summary>
        /// Gets the firmware config file entry.
        /// </summary>
        public IFirmwareConfigFileEntry FirmwareConfigFileEntry { get { return _configFileEntry; } }

        /// <summary>
        /// Gets the maximum stable gain calcs.
        /// </summary>
        public IMaxStableGainCalculations MaxStableGainCalculations { get { return _maxStableGainCalculations; } }

        /// <summary>
        /// Gets the ram EEPROM specification.
        /// </summary>
        public IMemoryBlockMap RamEepromSpecification { get { return _ramEEPROMSpecification; } }

        /// <summary>
        /// Gets the param translator factory.
        /// </summary>
        public IParamTranslatorFactory ParamTranslatorFactory { get { return _translatorFactory; } }

        /// <summary>
        /// Finds a memory specificaiton, if no matching membock type is found then null is returned.
        /// </summary>
        /// <param name="memType">The memory ID.</param>
        /// <param name="mask">The mask to apply when searching.</param>
        /// <returns>Valid IMemoryBlockSpecification otherwise NULL indicates no memory block type found.</returns>
        public IMemoryBlockSpecification FindMemoryBlock( MemoryTypeID memType, List<string> mask )
        {
            // The mask is applied to the file that owns the memory type. If that file is masked
            // out, the result is null rather than a lookup in another file.
            if (!_memblockToFirmwareDefinitionFileMap.ContainsKey( memType )) {
                return null;
            }
            IFirmwareDefinitionFile firmwareDefinitionFile = _memblockToFirmwareDefinitionFileMap[memType];
            return firmwareDefinitionFile.IsAvailable( mask ) ? firmwareDefinitionFile.MemorySpecifications.GetMemoryBlockSpecification( memType ) : null;
        }

        /// <summary>
        /// Get the parameter definition, paramId and channel, for memory type.
        /// </summary>
        /// <param name="memType">The memory ID.</param>
        /// <param name="paramId">The param ID.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="mask">The mask to apply when searching.</param>
        /// <returns>Valid IParamDefinition otherwise NULL indicates no parameter type found.</returns>
        public IParamDefinition GetParamDefinition( MemoryTypeID memType, ParamIdentifier paramId, int channel, List<string> mask )
        {
            if (!_memblockToFirmwareDefinitionFileMap.ContainsKey( memType )) {
                return null;
            }
            // The memory type and its param set can come from different definition files, and each
            // one must pass the mask.
            IFirmwareDefinitionFile defFile = _memblockToFirmwareDefinitionFileMap[memType];
            if (!defFile.IsAvailable( mask )) {
                return null;
            }
            IParamMap paramMap = defFile.MemoryParamMap.FindParameterMap( memType );
            if (paramMap == null) {
                return null;
            }
            ParamSetType paramSetType = paramMap.ParamSetType;
            // The param set named by the memory map must have been registered by some loaded file;
            // otherwise the indexer throws KeyNotFoundException.
            IFirmwareDefinitionFile param_defFile = _paramSetToFirmwareDefinitionFileMap[paramSetType];
            return !param_defFile.IsAvailable( mask ) ? null : param_defFile.ParameterSpecifications.GetParamDefinition( paramSetType, paramId, channel );
        }

        /// <summary>
        /// Get the parameter definition specified by the param set type, paramId and channel.
        /// </summary>
        /// <param name="paramSetType">The param set type that contains this param definition.</param>
        /// <param name="paramId">The param ID.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="mask">The mask to apply when searching.</param>
        /// <returns>IParamDefinition.</returns>
        public IParamDefinition GetParamDefinition( ParamSetType paramSetType, ParamIdentifier paramId, int channel, List<string> mask )
        {
            // Here only the file owning the param set is checked against the mask.
            if (!_paramSetToFirmwareDefinitionFileMap.ContainsKey( paramSetType )) {
                return null;
            }
            IFirmwareDefinitionFile firmwareDefinitionFile = _paramSetToFirmwareDefinitionFileMap[paramSetType];
            return !firmwareDefinitionFile.IsAvailable( mask ) ? null : firmwareDefinitionFile.ParameterSpecifications.GetParamDefinition( paramSetType, paramId, channel );
        }

        /// <summary>
        /// Gets the parameter collection.
        /// </summary>
        /// <param name="memType">The memory ID.</param>
        /// <param name="mask">The mask to apply when searching.</param>
        /// <returns>IParameterCollection.</returns>
        public IParameterCollection GetParameterCollection( MemoryTypeID memType, List<string> mask )
        {
            if (!_memblockToFirmwareDefinitionFileMap.ContainsKey( memType )) {
                return null;
            }
            // The same two-file mask check as GetParamDefinition applies, first for the memory
            // type and then for its param set.
            IFirmwareDefinitionFile defFile = _memblockToFirmwareDefinitionFileMap[memType];
            if (!defFile.IsAvailable( mask )) {
                return null;
            }
            IParamMap paramMap = defFile.MemoryParamMap.FindParameterMap( memType );
            if (paramMap == null) {
                return null;
            }
            ParamSetType paramSetType = paramMap.ParamSetType;
            // The param set is assumed to be registered, as in GetParamDefinition.
            IFirmwareDefinitionFile param_defFile = _paramSetToFirmwareDefinitionFileMap[paramSetType];
            return !param_defFile.IsAvailable( mask ) ? null : param_defFile.ParameterSpecifications.GetParameterCollection( paramSetType );
        }

        /// <summary>
        /// Return a list of supported memory types
        /// </summary>
        /// <param name="mask">The definition file mask to apply when searching.</param>
        /// <returns> A List of supported memory types</returns>
        public List<MemoryTypeID> GetMemoryTypes( List<string> mask )
        {
            List<MemoryTypeID> memoryTypes = new List<MemoryTypeID>();
            // Each available file adds all of its memory types, and no duplicates are removed.
            foreach (KeyValuePair<string, IFirmwareDefinitionFile> entry in _firmwareDefinitionFiles.Where( entry => entry.Value.IsAvailable( mask ) )) {
                memoryTypes.AddRange( entry.Value.MemorySpecifications.MemoryTypes );
            }
            return memoryTypes;
        }

        /// <summary>
        /// Return a list of supported memory param maps.
        /// </summary>
        /// <param name="mask">The definition file mask to apply when searching.</param>
        /// <returns>List of available param maps.</returns>
        public List<IParamMap> GetMemoryParamMap( List<string> mask )
        {
            List<IParamMap> maps = new List<IParamMap>();
            foreach (KeyValuePair<string, IFirmwareDefinitionFile> entry in _firmwareDefinitionFiles.Where( entry => entry.Value.IsAvailable( mask ) )) {
                // Assumes each file's MemoryParamMap is a List<IParamMap>; any other type throws
                // InvalidCastException.
                maps.AddRange( (List<IParamMap>)entry.Value.MemoryParamMap );
            }
            return maps;
        }

        /// <summary>
        /// Gets the parameter step size.
        /// </summary>
        /// <param name="memType">The mem type.</param>
        /// <param name="paramId">The parameter id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns>
        /// The parameter step size.
        /// </returns>
        public double GetParameterStepSize( MemoryTypeID memType, ParamIdentifier paramId, int channel )
        {
            // Unmasked lookups. If memType or paramId does not resolve, paramDef is null and the
            // next line throws NullReferenceException.
            IMemoryBlockSpecification memBlockSpec = FindMemoryBlockNOMASK( memType );
            IParamDefinition paramDef = GetParamDefinitionNOMASK( memType, paramId, channel );
            // The step size is the parameter value the translator produces for the smallest raw
            // DSP value.
            uint one = 1;
            // IntCalc translators get uint.MaxValue (all bits set) as the raw input instead of 1.
            if (paramDef.TranslatorIdentifier == TranslatorTypeID.IntCalc) {
                one = uint.MaxValue;
            }
            return ParamTranslatorFactory.Get( paramDef, memType, null ).DspToParam( paramDef, memBlockSpec, one );
        }

        /// <summary>
        /// Appends the file name to the intenal list of FirmwareDefinitionFiles.
        /// </summary>
        /// <param name="fileName">The extended file name or full path string.</param>
        /// <param name="path">The path.</param>
        /// <returns>bool - indicates whether the file is found/loaded.</returns>
        public bool AppendToFirmwareDefinition( string fileName, string path = null )
        {
            // Null or empty names return false before FileNameToUseForKey, which would throw on
            // null.
            if (string.IsNullOrEmpty( fileName )) {
                return false;
            }
            // Files are keyed by bare file name. Two paths ending in the same file name count as
            // the same file, and only the first is loaded.
            string fileNameToUse = FileNameToUseForKey( fileName );
            // Fast path: an already loaded file returns after a short locked lookup.
            IFirmwareDefinitionFile firmwareDefinitionFile;
            lock (_lock) {
                if (_firmwareDefinitionFiles.TryGetValue( fileNameToUse, out firmwareDefinitionFile )) {
                    return true;
                }
            }
            lock (_lock) {
                // Checked again under the lock because another thread may have loaded the same
                // file after the first check.
                if (!_firmwareDefinitionFiles.TryGetValue( fileNameToUse, out firmwareDefinitionFile )) {
                    // With no explicit path, the location is resolved through FirmwareConfigLoader
                    // and split back into directory and file name.
                    if (string.IsNullOrEmpty( path )) {
                        path = Path.GetDirectoryName( FirmwareConfigLoader.GetFWDefFile( fileName ) );
                        fileName = Path.GetFileName( FirmwareConfigLoader.GetFWDefFile( fileName ) );
                    }
                    firmwareDefinitionFile = FirmwareDefinitionFileCollection.GetFirmwareDefinitionFile( fileName, path, fileNameToUse );
                    if (firmwareDefinitionFile == null) {
                        return false;
                    }
                    // Order matters. MemoryAddressParamMap reads the memory block and param set
                    // maps through FindMemoryBlockNOMASK and GetParamCollection, so both maps must
                    // include this file before the address map is built or appended.
                    _firmwareDefinitionFiles.Add( fileNameToUse, firmwareDefinitionFile );
                    InitializeMemBlockMap( firmwareDefinitionFile );
                    InitializeParamSetMap( firmwareDefinitionFile );
                    // The first loaded file creates the address map, and later files are appended
                    // to it.
                    if (_memoryAddressToParameterMap == null) {
                        _memoryAddressToParameterMap = new MemoryAddressParamMap( firmwareDefinitionFile, this );
                    }
                    else {
                        _memoryAddressToParameterMap.Append( firmwareDefinitionFile, this );
                    }
                    InitializeRamEEPromSpecifications( firmwareDefinitionFile );
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a dictionary of ParameterKeys that can be affected by writing to EEPROM for a range of addresses.
        /// </summary>
        /// <param name="memType">The parent memory for the set of parameters.</param>
        /// <param name="byteOffset">The byte offset.</param>
        /// <param name="length">The number of bytes affected.</param>
        /// <param name="mask">The definition file mask to apply when searching.</param>
        /// <returns>List of parameter keys.</returns>
        public Dictionary<MemoryTypeID, List<ParameterKey>> ReturnParameterKeysFor( MemoryTypeID memType, int byteOffset, int length, List<string> mask )
        {
            Dictionary<MemoryTypeID, List<ParameterKey>> paramKeys;
            lock (_lock) {
                // The valid memory types are those whose owning file passes the mask. Holding the
                // lock keeps the address map from being appended to while it is read.
                List<MemoryTypeID> validMemoryList = _memblockToFirmwareDefinitionFileMap.Where( entry => entry.Value.IsAvailable( mask ) ).Select( entry => entry.Key ).ToList();
                paramKeys = _memoryAddressToParameterMap.ReturnParameterKeysFor( memType, byteOffset, length, validMemoryList );
            }
            return paramKeys;
        }

        /// <summary>
        /// Finds a memory specification without applying a mask, if no matching memblock type is found then null is returned.
        /// </summary>
        /// <param name="memType">The memory ID.</param>
        /// <returns>Valid IMemoryBlockSpecification otherwise NULL indicates no memory block type found.</returns>
        public IMemoryBlockSpecification FindMemoryBlockNOMASK( MemoryTypeID memType )
        {
            // Same as FindMemoryBlock but ignoring availability masks. It is used while building
            // the address map and for step sizes.
            return !_memblockToFirmwareDefinitionFileMap.ContainsKey( memType ) ? null : _memblockToFirmwareDefinitionFileMap[memType].MemorySpecifications.GetMemoryBlockSpecification( memType );
        }

        /// <summary>
        /// Get the parameter definition, paramId and channel, for memory type.
        /// </summary>
        /// <param name="memType">The memory ID.</param>
        /// <param name="paramId">The param ID.</param>
        /// <param name="channel">The channel.</param>
        /// <returns>Valid IParamDefinition otherwise NULL indicates no parameter type found.</returns>
        public IParamDefinition GetParamDefinitionNOMASK( MemoryTypeID memType, ParamIdentifier paramId, int channel )
        {
            if (!_memblockToFirmwareDefinitionFileMap.ContainsKey( memType )) {
                return null;
            }
            IParamMap paramMap = _memblockToFirmwareDefinitionFileMap[memType].MemoryParamMap.FindParameterMap( memType );
            if (paramMap == null) {
                return null;
            }
            ParamSetType paramSetType = paramMap.ParamSetType;
            // The param set is assumed to be registered; otherwise the indexer throws
            // KeyNotFoundException.
            return _paramSetToFirmwareDefinitionFileMap[paramSetType].ParameterSpecifications.GetParamDefinition( paramSetType, paramId, channel );
        }

        /// <summary>
        /// Get the parameter definition specified by the param set type, paramId and channel.
        /// </summary>
        /// <param name="paramSetType">The param set type that contains this param definition.</param>
        /// <param name="paramId">The param ID.</param>
        /// <param name="channel">The channel.</param>
        /// <returns>IParamDefinition.</returns>
        public IParamDefinition GetParamDefinitionNOMASK( ParamSetType paramSetType, ParamIdentifier paramId, int channel )
        {
            return !_paramSetToFirmwareDefinitionFileMap.ContainsKey( paramSetType ) ? null : _paramSetToFirmwareDefinitionFileMap[paramSetType].ParameterSpecifications.GetParamDefinition( paramSetType, paramId, channel );
        }

        /// <summary>
        /// Initializes the ram EE prom specifications.
        /// </summary>
        /// <param name="firmwareDefinitionFile">The firmware definition file.</param>
        private void InitializeRamEEPromSpecifications( IFirmwareDefinitionFile firmwareDefinitionFile )
        {
            // Created on first use; the RAM/EEPROM pairs from every loaded file are gathered into
            // this one map.
            if (_ramEEPROMSpecification == null) {
                _ramEEPROMSpecification = new MemoryBlockMap();
            }

            IMemoryBlockMap memblockMap = firmwareDefinitionFile.RamEepromSpecification;
            if (memblockMap != null) {
                // Pairs already present are skipped, so loading several files that repeat a pair
                // adds it only once.
                foreach (KeyValuePair<MemoryTypeID, MemoryTypeID> pair in memblockMap.Where( memoryTypePair => !_ramEEPROMSpecification.Contains( memoryTypePair ) )) {
                    _ramEEPROMSpecification.Add( pair );
                }
            }
        }

        /// <summary>
        /// Initializes the memory block map.
        /// </summary>
        private void InitializeMemBlockMap( IFirmwareDefinitionFile firmwareDefinitionFile )
        {
            // Created on first use by the first loaded file.
            if (_memblockToFirmwareDefinitionFileMap == null) {
                _memblockToFirmwareDefinitionFileMap = new Dictionary<MemoryTypeID, IFirmwareDefinitionFile>();
            }
            // The first loaded file that declares a memory type owns it. Later files declaring the
            // same type do not replace that entry.
            foreach (MemoryTypeID memType in firmwareDefinitionFile.MemorySpecifications.MemoryTypes.Where( memType => !_memblockToFirmwareDefinitionFileMap.ContainsKey( memType ) )) {
                _memblockToFirmwareDefinitionFileMap.Add( memType, firmwareDefinitionFile );
            }
        }

        /// <summary>
        /// Initializes the param set map.
        /// </summary>
        private void InitializeParamSetMap( IFirmwareDefinitionFile firmwareDefinitionFile )
        {
            if (_paramSetToFirmwareDefinitionFileMap == null) {
                _paramSetToFirmwareDefinitionFileMap = new Dictionary<ParamSetType, IFirmwareDefinitionFile>();
            }
            // The first file to declare a param set owns it. The cast requires
            // ParameterSpecifications to be the concrete ParameterSpecifications class.
            foreach (ParamSetType paramSetType in ((ParameterSpecifications)firmwareDefinitionFile.ParameterSpecifications).ParamSetTypes.Where( paramSetType => !_paramSetToFirmwareDefinitionFileMap.ContainsKey( paramSetType ) )) {
                _paramSetToFirmwareDefinitionFileMap.Add( paramSetType, firmwareDefinitionFile );
            }
        }

        /// <summary>
        /// Get the file name used for the firmware definition file key by splitting the full path name at the \ and taking the
        /// one after the last \.
        /// </summary>
        /// <param name="fileName">The full path name of the firmware definition file.</param>
        /// <returns>The file name of the firmware definition file.</returns>
        public static string FileNameToUseForKey( string fileName )
        {
            // Only backslash is a separator, e.g. "C:\defs\a.xml" gives "a.xml". A name with no
            // backslash comes back unchanged, and forward slashes are not split.
            string[] sa = fileName.Split( '\\' );
            return sa[sa.Length - 1];
        }

        /// <summary>
        /// Gets the new translator factory.
        /// </summary>
        /// <param name="translatorClass">The translator class.</param>
        /// <returns>The IParamTranslator.</returns>
        /// <exception cref="FirmwareDefinitionException">No valid translator found</exception>
        private static IParamTranslatorFactory GetNewTranslatorFactory( string translatorClass )
        {
            // Maps a fully qualified translator class name to its factory; any other name throws
            // FirmwareDefinitionException.
            switch (translatorClass) {
                case "Zenrovio.Hia.Engineering.Firmware.Tatra2.Tatra2ParameterTranslator":
                    return new ParamTranslatorFactoryTatra2();

                case "Zenrovio.Hia.Engineering.Firmware.Tatra1.Tatra1ParameterTranslator":
                    return new ParamTranslatorFactoryTatra1();

                case "Zenrovio.Hia.Engineering.Firmware.Roxo.Roxo102ParameterTranslator":
                    return new ParamTranslatorFactoryRoxo102();

                case "Zenrovio.Hia.Engineering.Firmware.Roxo.Roxo101ParameterTranslator":
                    return new ParamTranslatorFactoryRoxo101();

                case "Zenrovio.Hia.Engineering.Firmware.Roxo.Roxo100ParameterTranslator":
                    return new ParamTranslatorFactoryRoxo100();

                case "Zenrovio.Hia.Engineering.Firmware.ParamTranslator":
                    return new ParamTranslatorFactory();

                default:
                    throw new FirmwareDefinitionException( "No valid translator found" );
            }
        }

        /// <summary>
        /// Gets the parameter collection.
        /// </summary>
        /// <param name="paramSetType">The param set type.</param>
        /// <returns>IParameterCollection.</returns>
        internal IParameterCollection GetParamCollection( ParamSetType paramSetType )
        {
            // Unmasked lookup; returns null when no loaded file declares the param set.
            if (_paramSetToFirmwareDefinitionFileMap.ContainsKey( paramSetType )) {
                return _paramSetToFirmwareDefinitionFileMap[paramSetType].ParameterSpecifications.GetParameterCollection( paramSetType );
            }
            return null;
        }
    }
}
