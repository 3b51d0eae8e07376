using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Xml;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using FirmwareVersion = Zenrovio.Hia.Engineering.FirmwareVersion;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Responsible for creating firmware definitions. Define a factory as the full
    /// firmware definition builder. Each begins with a factory having an algorithm to
    /// obtain its sub-elements or deriving classes. If no factory in the builder
    /// can supply the conditions requested, then the default factory is used. The base factory.
    /// will generally use its own algorithm to obtain a file path for which to locate the platform definition files.
    /// 
    /// The build process will typically start with a base platform which is always loaded by default first. 
    /// Then additional platform files will be added to the sourced platform based again on factory algorithms defined specifically
    /// by application - internal, consumer, or fitting for which each factory knows how to obtain a valid platform specific
    /// to the application in question. Each factory may have defined a different platform however.
    /// </summary>
    public class FirmwareDefinitionBuilder
    {
        /// <summary>
        /// Exposed to allow subclassing of this class
        /// </summary>
        public FirmwareDefinitionBuilder()
        { }

        /// <summary>
        /// Nothing happens when no factory has been created yet; once one exists, the file is
        /// appended and the definition is then re-initialised through the same factory.
        /// </summary>
        public static void AppendToFirmwareDefinition( string filePath, FirmwareDefinition platformDef )
        {
            if(_factory != null)
            {
                _factory.AppendToFirmwareDefinition( filePath, platformDef );
                _factory.InitFirmwareDefinition( platformDef );
            }
        }

        /// <summary>
        /// Unlike the file path overload, this one does not call InitFirmwareDefinition after
        /// appending.
        /// </summary>
        public static void AppendToFirmwareDefinition(XmlReader xmlReader, FirmwareDefinition platformDef)
        {
            if(_factory != null)
            {
                _factory.AppendToFirmwareDefinition(xmlReader, platformDef);
            }
        }
        /// <summary>
        /// Builds a platform from the given xml filepath using the given builder object.
        /// Note that certain platform definition xml's do not have a sourced configuration
        /// xml file thus the inability to obtain a FirmwarePath Object which is dependent
        /// upon a firmware configuration loader. In these cases, you may still load the
        /// firmware definition using a xmlReader and FileStream to instantiate
        /// it instead.
        /// 
        /// Note also that certain definition xml's have checksums built into them which will not work
        /// correctly if its parent class or factory is subclassed. The checksum in that case will flag
        /// the definition as invalid since the definition file name is also included in the checksum.
        /// If you wish to return to non-subclassed status the LoadPlatformFromXMLFile should work.
        /// In debug If using FirmwareConverter or FirmwareExplorer, you may set the builder's
        /// </summary>
        /// <param name="filename">
        /// Full path to the platform file. You may sub-class the base builder in order to obtain your
        /// firmware definition based upon a different algorithm given here - this is a required field.
        /// </param>
        /// <returns>
        /// A valid firmware definition or an exception.
        /// A CUE exception can be returned if the given derived builder or the default builder object base algorithm
        /// cannot create a firmware definition from the given file.
        /// </returns>
        public static FirmwareDefinition BuildPlatform(XmlReader xmlReader)
        {
            return BuildPlatform(xmlReader, null, null);
        }

        /// <summary>
        /// Invoke if the desire is to enable private parameter support for any firmware definition
        /// created from FirmwareDefinitionBuilder - GetFirmwareDefinition. This is an expensive operation
        /// unless necessary.
        /// </summary>
        /// <param name="fwDef"></param>
        public static void EnablePrivateParameters(FirmwareDefinition fwDef)
        {
            // The flag makes repeat calls cheap once any private or wireless file has been
            // appended.
            if(fwDef.PrivateParamsLoaded)
            {
                return;
            }
            // Load the ParameterPrivateDefinitionFile(xml) located within the FirmareDef's ConfigFileEntry
            var privateParmDefFilePath = fwDef.ConfigFileEntry.ParameterPrivateDefinitionFile;
            if(privateParmDefFilePath != null && privateParmDefFilePath.Length > 0)
            {
                // Append the private parameter definitions using a FDBuidler
                AppendToFirmwareDefinition( FirmwareConfigLoader.GetFWDefFile( privateParmDefFilePath ), fwDef);
                // The flag is set only when a file name was present, so a definition with neither
                // file will retry both lookups on every call.
                fwDef.PrivateParamsLoaded = true;
            }

            // Load the WirelessParameterDefinitionFile(xml) located within the FirmareDef's ConfigFileEntry
            var wirelessParmDefFilePath = fwDef.ConfigFileEntry.WirelessParameterDefinitionFile;
            if(wirelessParmDefFilePath != null && wirelessParmDefFilePath.Length > 0)
            {
                // Append the wireless parameter definitions using a FDBuidler
                AppendToFirmwareDefinition( FirmwareConfigLoader.GetFWDefFile( wirelessParmDefFilePath), fwDef);
                // Wireless parameters share the private flag, so once either file loads, later
                // calls skip both.
                fwDef.PrivateParamsLoaded = true;
            }
        }

        public static void EnableMonitorParameters(FirmwareDefinition fwDef)
        {         
            // Returns early once monitor definitions are appended, so the monitor file is read at
            // most once per definition.
            if (fwDef.MonitorParamsLoaded)
            {
                return;
            }

            var monitorDefFilePath = fwDef.ConfigFileEntry.MonitorDefinitions;
            // A null, empty or whitespace-only entry leaves MonitorParamsLoaded false.
            if (!String.IsNullOrWhiteSpace(monitorDefFilePath))
            {
                // Append the monitor definitions using a FDBuidler
                AppendToFirmwareDefinition(FirmwareConfigLoader.GetFWDefFile(monitorDefFilePath), fwDef);
                fwDef.MonitorParamsLoaded = true;
            }
        }

        /// <summary>
        /// Builds a platform from the given xml filepath using the given builder object.
        /// Note that certain platform definition xml's do not have a sourced configuration 
        /// xml file thus the inability to obtain a FirmwarePath Object which is dependent 
        /// upon a firmware configuration loader. In these cases, you may still load the 
        /// firmware definition using a xmlReader and FileStream to instantiate 
        /// it instead. 
        ///
        /// Note also that certain definition xml's have checksums built into them which will not work
        /// correctly if its parent class or factory is subclassed. The checksum in that case will flag
        /// the definition as invalid since the definition file name is also included in the checksum.
        /// If you wish to return to non-subclassed status the LoadPlatformFromXMLFile should work.
        /// In debug If using FirmwareConverter or FirmwareExplorer, you may set the builder's
        /// </summary>
        /// <param name="filename">
        /// Full path to the platform file. You may sub-class the base builder in order to obtain your
        /// firmware definition based upon a different algorithm given here - this is a required field.
        ///</param>
        /// <param name="appendToDefinition">
        /// If not null, appends the data of the reader and the filepath to the given firmware definition. 
        /// Useful for monitor/private parameter appends when needed thus deferred for saving time.
        /// </param>
        /// <returns>
        /// A valid firmware definition or an exception.
        /// A CUE exception can be returned if the given derived builder or the default builder object base algorithm
        /// cannot create a firmware definition from the given file.
        /// </returns>
        public static FirmwareDefinition BuildPlatform(XmlReader xmlReader, FirmwareDefinition appendToDefinition, string filePath)
        {
            FirmwareDefinition fd = null;
            // When no definition has been created yet, the factory picked for the default
            // configuration is used.
            if(_factory == null)
            {
                LoadDefaultFactory();
            }

            if(_factory != null)
            {
                fd = _factory.BuildPlatform( xmlReader, appendToDefinition, filePath );
            }
            return fd;
        
        }

        public static FirmwareDefinition CreateBasePlatform()
        {
            FirmwareDefinition fd = null;
            if(_factory == null)
            {
                LoadDefaultFactory();
            }

            if(_factory != null)
            {
                fd = _factory.CreateBasePlatform();
            }
            return fd;
        }

        [System.Obsolete("Use CreateFirmwareDefinition(ConsumerApplicationType, FirmwareConfig)", false)]
        public static FirmwareDefinition CreateFirmwareDefinition(FirmwareConfig firmwareConfig)
        {
            return CreateFirmwareDefinition(ConsumerApplicationType.InternalApplication, firmwareConfig);
        }

        /// <summary>
        /// Creates a firmware definition while being thread safe against the
        /// _factory and its frontend functionality.
        /// </summary>
        /// <param name="firmwareConfig"></param>
        /// <returns></returns>
        public static FirmwareDefinition CreateFirmwareDefinition(ConsumerApplicationType applicationType, FirmwareConfig firmwareConfig)
        {
            FirmwareDefinition fd = null;
             
            // Replacing the shared factory and reading the configuration happen under one lock, so
            // concurrent calls cannot mix one call's factory with another call's keys.
            lock (Lock)
            {
                var loader = new FirmwareConfigLoader();
                // Each call replaces the shared factory, so later static calls such as
                // AppendToFirmwareDefinition use the factory chosen for the most recent
                // configuration.
                _factory = CreateFirmwareDefinitionFactory( applicationType, firmwareConfig );
                _factory.ConfigLoader = loader;

                // _fileFactory is only updated when the new factory also implements the file
                // interface; otherwise it keeps the factory from an earlier call.
                if(_factory is IFirmwareDefinitionFileFactory)
                {
                    _fileFactory = _factory as IFirmwareDefinitionFileFactory;
                }
                loader.Keys.Set("FirmwareId", firmwareConfig.FirmwareID.ToString(CultureInfo.InvariantCulture));
                loader.Keys.Set("PlatformId", firmwareConfig.PlatformID.ToString(CultureInfo.InvariantCulture));
                loader.Keys.Set("PlatformVersion", firmwareConfig.PlatformVersion.ToString(CultureInfo.InvariantCulture));

                // A database version of -1 means none is known, so the fitting breaking and
                // compatible versions are used as selection keys instead.
                if(firmwareConfig.FirmwareDatabaseVersion != -1)
                    loader.Keys.Set("FirmwareDatabaseVersion", firmwareConfig.FirmwareDatabaseVersion.ToString(CultureInfo.InvariantCulture));
                else
                {
                    loader.Keys.Set("FittingBreakingVersion", firmwareConfig.FittingBreakingVersion.ToString(CultureInfo.InvariantCulture));
                    loader.Keys.Set("FittingCompatibleVersion", firmwareConfig.FittingCompatibleVersion.ToString(CultureInfo.InvariantCulture));
                }

                // The argument is true only for fitting applications.
                FirmwareConfigFileEntry fce = loader.SelectConfigEntry( (ConsumerApplicationType.FittingApplication == applicationType) );
                // When no configuration entry matches the keys, a FirmwareDefinitionException is
                // thrown carrying the requested configuration.
                if(fce == null)
                {
                    string errMsg = "Failed to locate entry for Firmware Configuration:  " + firmwareConfig.ToString();
                    throw new FirmwareDefinitionException( errMsg,firmwareConfig );
                }

                fd = _factory.CreateFirmwareDefinition(applicationType, fce);
            }

            return fd;
        }

        public static void InitFirmwareDefinition(FirmwareDefinition firmwareDefinition)
        {
            if (_factory != null)
            {
                _factory.InitFirmwareDefinition(firmwareDefinition);
            }
        }
            
        /// <summary>
        /// Returns a firmware configuration given a FirmwareVersion. 
        /// First queries the firmware_configuration table for a matching fingerprint.
        /// If the firmware_configuration table does not contain a matching fingerprint, gets the platform configuration
        /// from the firmware and gets the firmware configuration from FirmwareDefinitionVersion and PlatformVersion tables.
        /// </summary>
        /// <param name="firmwareVer">The firmware version to use</param>
        /// <returns>The FirmwareConfiguration, if one matching the given FirmwareVersion can be found.</returns>
        public static FirmwareConfig FirmwareConfigFromFirmwareVersion(FirmwareVersion firmwareVer)
        {
            IEngineeringFirmwareData engFwData = (IEngineeringFirmwareData)new EngineeringDataFactory().Create("IEngineeringFirmwareData");

            FirmwareDefinitionVersionDTO fwDefVer = engFwData.GetFirmwareDefinitionVersion(firmwareVer);

            PlatformVersionDTO platVer = engFwData.GetPlatformForFirmware(firmwareVer);

            // The firmware version ID and platform data come from the platform record, and the
            // breaking and compatible versions from the definition version record.
            FirmwareConfig firmwareConfig = new FirmwareConfig(platVer.FirmwareVersionID, fwDefVer.BreakingVersion,
                                                               platVer.PlatformID, platVer.PlatformRevisionID);
            firmwareConfig.FittingCompatibleVersion = fwDefVer.CompatibleVersion;
            return firmwareConfig;
        }

        /// <summary>
        /// Alias for FirmwareConfigFromFirmwareVersion.
        /// </summary>
        /// <param name="firmwareGroup">The firmware group being used</param>
        /// <param name="fwVersion">The version to use</param>
        /// <returns>The FirmwareConfiguration, corresponding to the given version and group.</returns>
        public static FirmwareConfig FirmwareConfigFromFirmwareVersion(int firmwareGroup, Version fwVersion)
        {
            return (FirmwareConfigFromFirmwareVersion(new FirmwareVersion(fwVersion, firmwareGroup)));
        }

            /// <summary>
        /// Alias for FirmwareConfigFromFirmwareVersion.
        /// </summary>
        /// <param name="firmwareGroup">The firmware group being used</param>
        /// <returns>The FirmwareConfiguration, corresponding to the given version and group.</returns>
        public static FirmwareConfig FirmwareConfigFromFirmwareVersion(int firmwareGroup, int major, int minor, int build = 0, int revision = 0)
        {
            return (FirmwareConfigFromFirmwareVersion(new FirmwareVersion(new Version(major, minor, build, revision), firmwareGroup)));
        }

        /// <summary>
        /// Gets a firmware definition, based on the Zenrovio.Hia.Library.Models.FirmwareVersion.
        /// </summary>
        /// <param name="firmwareGroup">The firmware group to use</param>
        /// <param name="major">The major portion of the firmware version</param>
        /// <param name="minor">The minor portion of the firmware version</param>
        /// <param name="build">The build portion of the firmware version</param>
        /// <returns>The firmware definition corresponding to the given version and group</returns>
        public static FirmwareDefinition FirmwareVersionToFirmwareDefinition(int firmwareGroup, int major, int minor, int build)
        {
            return CreateFirmwareDefinition(ConsumerApplicationType.InternalApplication, FirmwareConfigFromFirmwareVersion(firmwareGroup, major, minor, build, 0));
        }
        
        //. Builds a XML document equivalent to the given platform definition
        /// <param name="platformDef">The definition to export.</param>
        public static bool BuildXmlPlatform(FirmwareDefinition platformDef, XmlDocument doc)
        {
            bool success = false;
            try
            {
                FirmwareConfig fwCfg = platformDef.FirmwareConfig;
                // A definition without its own configuration is exported with the factory chosen
                // for the default configuration.
                if(fwCfg == null)
                    fwCfg = BuildDefaultConfig();
        
                IFirmwareDefinitionFactory fac = CreateFirmwareDefinitionFactory( ConsumerApplicationType.InternalApplication, fwCfg );
                // This checks the shared _factory, not the local fac used for the export.
                if ( _factory is IFirmwareDefinitionFileFactory )
                {
                    _fileFactory = _factory as IFirmwareDefinitionFileFactory;
                }

                if (fac != null)
                {
                    success = fac.BuildXmlPlatform(platformDef, doc);
                }
            }
            catch(Exception)
            {
                success = false;
            }

            return success;
        }
        
        private static void FindNextElement( XmlReader reader )
        {
            // Moves forward until the reader sits on an element, leaving it there; if the input
            // ends first, an XmlException is thrown.
            do
            {
                XmlNodeType nT = reader.NodeType;
                if (nT == XmlNodeType.Element)
                    return; // leave while reading...

            } while(reader.Read());

            throw new XmlException();
                 
        }

        
        private static IFirmwareDefinitionFactory CreateFirmwareDefinitionFactory(ConsumerApplicationType applicationType, FirmwareConfig firmwareConfig)
        {
            var loader = new FirmwareFactoryLoader();
            IFirmwareDefinitionFactory fac = null;
            
            if(firmwareConfig != null)
            {
                fac = loader.SelectConfigEntry(firmwareConfig);
            }
         
            // When there is no configuration or no factory entry matches it, the base
            // FirmwareDefinitionFactory is used, so this method never returns null.
            if( fac == null )
            {
                fac = new FirmwareDefinitionFactory();
            }


            return fac;
        }

        /// <summary>
        /// Called by code requesting a service which requires us to load the default firmware
        /// factory.
        /// </summary>
        private static void LoadDefaultFactory()
        {
            FirmwareConfig fwCfg = BuildDefaultConfig();
            _factory = CreateFirmwareDefinitionFactory(ConsumerApplicationType.InternalApplication, fwCfg);
            if (_factory is IFirmwareDefinitionFileFactory)
            {
                _fileFactory = _factory as IFirmwareDefinitionFileFactory;
            }
        }

        private static void SetupFactory()
        {
            // A default factory is loaded only while no file factory exists, so once a
            // configuration has set one, the XML builders keep it.
            if( _fileFactory == null )
            {
                LoadDefaultFactory();
            }
        }

        private static FirmwareConfig BuildDefaultConfig()
        {
            // set up some invalid options to force fw definition factory loading
            FirmwareConfig fwCfg = new FirmwareConfig();
            // These fixed values only select a factory through the factory loader; no definition
            // is built from them here.
            fwCfg.PlatformID = 12;
            fwCfg.PlatformVersion = 1;
            fwCfg.FirmwareID = 1;
            fwCfg.FittingBreakingVersion = 6;
            fwCfg.FittingCompatibleVersion = 1;
            fwCfg.FirmwareDatabaseVersion = 1;

            return fwCfg;
        }



        public static bool BuildXmlCriticalBlockMap(List<String> CriticalBlocks, XmlDocument doc, XmlElement parent)
        {
            SetupFactory();
            // Returns false when the selected factory does not implement
            // IFirmwareDefinitionFileFactory.
            return _fileFactory != null && _fileFactory.BuildXmlCriticalBlockMap(CriticalBlocks, doc, parent);
        }
        public static bool BuildXmlMemoryBlockCollection(MemoryBlockCollection memCollection, XmlDocument doc, XmlElement parent)
        {
            SetupFactory();
            return _fileFactory != null && _fileFactory.BuildXmlMemoryBlockCollection(memCollection, doc, parent);
        }
        public static bool BuildXmlMemoryBlockDefinition(MemoryBlockDefinition memDef, XmlDocument doc, XmlElement parent)
        {
            SetupFactory();
            return _fileFactory != null && _fileFactory.BuildXmlMemoryBlockDefinition(memDef, doc, parent);
        }
        public static bool BuildXmlParamCollection(ParameterCollection paramCol, XmlDocument doc, XmlElement parent)
        {
            SetupFactory();
            return _fileFactory != null && _fileFactory.BuildXmlParamCollection(paramCol, doc, parent);
        }
        public static bool BuildXmlParamDefinition(ParamDefinition paramDef, XmlDocument doc, XmlElement parent)
        {
            SetupFactory();
            return _fileFactory != null && _fileFactory.BuildXmlParamDefinition(paramDef, doc, parent);
        }
        public static bool BuildXmlParamMap(ParamMap paramMap, XmlDocument doc, XmlElement parent)
        {
            SetupFactory();
            return _fileFactory != null && _fileFactory.BuildXmlParamMap(paramMap, doc, parent);
        }

        public static bool BuildXmlParamSets(ParamSets paramSets, XmlDocument doc, XmlElement parent)
        {
            SetupFactory();
            return _fileFactory != null && _fileFactory.BuildXmlParamSets(paramSets, doc, parent);
        }

        public static bool BuildXmlPlatformMap(PlatformMap platformMap, XmlDocument doc, XmlElement parent)
        {
            SetupFactory();
            return _fileFactory != null && _fileFactory.BuildXmlPlatformMap(platformMap, doc, parent);
        }

        public static bool BuildXmlRamEepromMap(Dictionary<String,String> RamEepromMap, XmlDocument doc, XmlElement parent)
        {
            SetupFactory();
            return _fileFactory != null && _fileFactory.BuildXmlRamEepromMap(RamEepromMap, doc, parent);
        }

        //< Firmware Definition factory 
        private static IFirmwareDefinitionFactory _factory = null;

        /// <summary>
        /// Derived from _factory
        /// </summary>
        private static IFirmwareDefinitionFileFactory _fileFactory = null;
        /// <summary>
        /// Guards only CreateFirmwareDefinition; the other static members read and replace _factory
        /// and _fileFactory without taking this lock.
        /// </summary>
        private static Object Lock = new object();
     }


}
