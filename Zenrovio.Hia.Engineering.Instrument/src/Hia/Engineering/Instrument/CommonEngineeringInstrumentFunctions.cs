using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Schema;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Engineering.Data;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Common functions used by the engineering instrument assembly.
    /// </summary>
    public static class CommonEngineeringInstrumentFunctions
    {
        #region MFT Functions

        /// <summary>
        /// This function will parse the Config XML file passed in and create the class
        /// selected by the given group, item and keys.
        /// </summary>
        /// <param name="config">The name of the Config XML file</param>
        /// <param name="schemaName">The name of the .xsd file to validate config file against</param>
        /// <param name="baseGroup">The wildcard expression to be searched in UI and/or Logic config file</param>
        /// <param name="baseItem">ID or wild card expression to be searched in UI and/or Logic config file</param>
        /// <param name="keyOneName">The key associated with the value to be searched</param>
        /// <param name="keyOneValue">The value for the key to be searched</param>
        /// <param name="keyTwoName">The key associated with the value to be searched</param>
        /// <param name="keyTwoValue">The value for the key to be searched</param>
        /// <param name="assembly">The assembly calling the function.</param>
        /// <returns>an object</returns>
        public static object LoadAssembly(string config, string schemaName, string baseGroup, string baseItem,
            string keyOneName, string keyOneValue, string keyTwoName = null, string keyTwoValue = null,
            Assembly assembly = null)
        {
            // Arguments are checked before any file or schema access, so bad input fails with an
            // EngineeringException and no I/O.
            if (string.IsNullOrEmpty(config))
            {
                throw new EngineeringException("Config must not be null or empty.");
            }

            if (string.IsNullOrEmpty(schemaName))
            {
                throw new EngineeringException("SchemaName must not be null or empty.");
            }

            // By default the schema is looked up in this assembly, not the caller's, so callers
            // with their own embedded schema must pass their assembly.
            if (assembly == null)
            {
                assembly = Assembly.GetExecutingAssembly();
            }
            if (string.IsNullOrEmpty(baseGroup))
            {
                throw new EngineeringException("BaseGroup must not be null or empty.");
            }

            if (string.IsNullOrEmpty(baseItem))
            {
                throw new EngineeringException("BaseItem must not be null or empty.");
            }

            if (string.IsNullOrEmpty(keyOneName) || string.IsNullOrEmpty(keyOneValue))
            {
                throw new EngineeringException("KeyOneName and KeyOneValue can't be empty or null");
            }

            // The second key is optional, but its name and value must be given together.
            if ((!string.IsNullOrEmpty(keyTwoName)) && (string.IsNullOrEmpty(keyTwoValue)))
            {
                throw new EngineeringException("If KeyTwoName is not null and not empty, KeyTwoValue must not be null or empty.");
            }

            if ((!string.IsNullOrEmpty(keyTwoValue)) && (string.IsNullOrEmpty(keyTwoName)))
            {
                throw new EngineeringException("If KeyTwoValue is not null and not empty, KeyTwoName must not be null or empty.");
            }

            XmlSchema schema = LateBoundConfigLoader.LocateEmbeddedSchema(assembly, schemaName);

            // The config file name is resolved relative to the SDK configuration path, not the
            // working directory.
            LateBoundConfigLoader configLoader = new LateBoundConfigLoader(Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), config), schema);
            configLoader.SDKPath = SDKAppSettings.EngineeringSDKConfigPath();
            configLoader.Keys.Set(keyOneName, keyOneValue);
            // The second key is set only when a name was given; the checks above ensure a value
            // then exists.
            if (keyTwoName != null && keyTwoName != string.Empty)
            {
                configLoader.Keys.Set(keyTwoName, keyTwoValue);
            }

            try
            {
                // Lookup failures are wrapped so the caller sees which config file was searched.
                configLoader.SelectConfigEntry(baseGroup, baseItem);
            }
            catch (Exception ex)
            {
                throw new EngineeringException("Failed to locate assembly and class values from config file " + config, ex);
            }

            //Check to make sure we have the right values coming back from the xml configuration file
            if (string.IsNullOrEmpty(configLoader.SelectedAssemblyName) || string.IsNullOrEmpty(configLoader.SelectedClassName))
            {
                throw new EngineeringException("Located Config entry in " + config + ", but Assembly and/or class name is missing");
            }

            object CreatedClassObject;
            try
            {
                // Any construction failure is wrapped with the class, assembly and file names
                // involved.
                CreatedClassObject = configLoader.CreateSelectedObject();
            }
            catch (Exception ex)
            {
                throw new EngineeringException("Failure Loading class " + configLoader.SelectedClassName + ", in Assembly " + configLoader.SelectedAssemblyName + " from config file " + config, ex);
            }
            return CreatedClassObject;
        }

        /// <summary>
        /// Lookup a PlatformFirmwareRevision that matches provided values.
        /// </summary>
        /// <param name="FirmwareID">FirmwareDescription.FirmwareId to match</param>
        /// <param name="FirmwareRevision">FirmwareDescription.FirmwareRevision to match.</param>
        /// <param name="PlatformID">PlatformDescription.PlatformId to match</param>
        /// <param name="PlatformRevision">PlatformDescription.PlatformRevision to match</param>
        /// <returns>The matching PlatformFirmwareRevisionID or -1 if no match is found.</returns>
        public static int GetMatchingPlatformFirmwareRevisionID(int FirmwareID, int FirmwareRevision, int PlatformID, int PlatformRevision)
        {
            // A new data object is created on every call; none is cached between lookups.
            IEngineeringBuilderData configData = (IEngineeringBuilderData)new EngineeringDataFactory().Create(typeof(IEngineeringBuilderData).Name);
            int PlatformFirmwareRevisionId = -1;
            object revisionId = configData.IdentityFieldsToPlatformFirmwareRevisionID(FirmwareID, FirmwareRevision, PlatformID, PlatformRevision);
            configData = null;
            // A null result means no match and leaves the -1 sentinel.
            if (revisionId != null)
            {
                // Invariant culture keeps the conversion independent of the current locale when
                // the result is a string.
                PlatformFirmwareRevisionId = Convert.ToInt32(revisionId, CultureInfo.InvariantCulture);
            }
            return PlatformFirmwareRevisionId;
        }


        #endregion
    }
}
