/*
 * Turns an audiology product configuration into an engineering instrument and, in the CreateAndSet
 * variants, hooks it onto an HIA instrument's model. Every path first calls
 * ConvertAudiologyInstrumentConfigToEngineeringInstrumentConfig, which validates the fields, looks
 * up an engineering instrument ID in the adapter data and maps the style to a shell code, throwing
 * on any failure. The path then chooses the consumer application type from the ConsumerAppType app
 * setting. It calls EngineeringInstrumentBuilder.Construct with FirmwareDefinition or
 * FirmwareData, and with either the fitting breaking version or an explicit firmware
 * configuration. SetEngineeringInstrument then stores the result on the instrument and switches
 * the model adapter to it; the class itself keeps no state between calls.
 */
using System;
using System.Configuration;
using System.Globalization;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Framework;
using ShellCode = Zenrovio.Hia.Engineering.ShellCode;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Builds engineering instruments from audiology product configurations and attaches them to an
    /// instrument and its model adapter.
    /// </summary>
    public class HIABuilderAdapter
    {
        /// <summary>
        /// Returns the built instrument without attaching it to any instrument or model adapter;
        /// callers that need it attached use a CreateAndSet overload or SetEngineeringInstrument.
        /// </summary>
        internal EngineeringInstrument CreateEngineeringInstrument(AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            // Conversion runs first, so an invalid or unsupported configuration throws before the
            // app setting is read or any firmware configuration is loaded.
            var engineeringInstrumentConfig = ConvertAudiologyInstrumentConfigToEngineeringInstrumentConfig(audiologyInstrumentConfig);
            // The fitting breaking version selects which firmware configuration is loaded.
            var fittingBreakingVersion	= audiologyInstrumentConfig.FittingBreakingVersionToUseForLoadingFirmwareConfig();

            // Without a ConsumerAppType app setting, the HI consumer type is used; the released
            // firmware definition is used in both cases.
            if (ConfigurationManager.AppSettings["ConsumerAppType"] == null)
                return EngineeringInstrumentBuilder.Construct(ConsumerApplicationType.HI,
                                              engineeringInstrumentConfig,
                                              FirmwareDefinitionType.FirmwareDefinition,
                                              fittingBreakingVersion);

            // The setting must match a ConsumerApplicationType name exactly, since Enum.Parse is
            // case-sensitive here and throws on unknown or empty text.
            return EngineeringInstrumentBuilder.Construct((ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), ConfigurationManager.AppSettings["ConsumerAppType"]),
                                                                engineeringInstrumentConfig,
                                                                FirmwareDefinitionType.FirmwareDefinition,
                                                                fittingBreakingVersion);
        }

        /// <summary>
        /// Same as CreateEngineeringInstrument, but with the test firmware definition instead of
        /// the released one.
        /// </summary>
        internal EngineeringInstrument CreateEngineeringInstrumentWithFirmwareData(AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            // Validation and conversion happen before anything is built, in the same order as the
            // FirmwareDefinition path.
            var engineeringInstrumentConfig = ConvertAudiologyInstrumentConfigToEngineeringInstrumentConfig(audiologyInstrumentConfig);
            // The version lookup is the same as in CreateEngineeringInstrument; only the firmware
            // definition type passed to Construct differs.
            var fittingBreakingVersion = audiologyInstrumentConfig.FittingBreakingVersionToUseForLoadingFirmwareConfig();

            // A missing ConsumerAppType setting selects HI; a present value is parsed below and
            // must name a ConsumerApplicationType member.
            if (ConfigurationManager.AppSettings["ConsumerAppType"] == null)
                return EngineeringInstrumentBuilder.Construct(ConsumerApplicationType.HI,
                                                              engineeringInstrumentConfig,
                                                              FirmwareDefinitionType.FirmwareData,
                                                              fittingBreakingVersion);

            // FirmwareData is passed in place of FirmwareDefinition, with the same parsing of the
            // consumer type setting.
            return EngineeringInstrumentBuilder.Construct((ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), ConfigurationManager.AppSettings["ConsumerAppType"]),
                                                                engineeringInstrumentConfig,
                                                                FirmwareDefinitionType.FirmwareData,
                                                                fittingBreakingVersion);
        }

        /// <summary>
        /// Builds with the released firmware definition and then attaches the result through
        /// SetEngineeringInstrument.
        /// </summary>
        public void CreateAndSetEngineeringInstrument(HIAInstrument hiaInstrument, AudiologyInstrumentConfig audiologyInstrumentConfig, HIAModelAdapter hiaModelAdaptor)
        {
            // The conversion can throw AudiologyException or
            // AudiologyInstrumentConfigurationNotSupportedException; in either case the instrument
            // and adapter are left unchanged.
            var engineeringInstrumentConfig = ConvertAudiologyInstrumentConfigToEngineeringInstrumentConfig(audiologyInstrumentConfig);
            // The version is read from the audiology configuration, not from the converted
            // engineering configuration, which holds only an ID and a shell code.
            var fittingBreakingVersion = audiologyInstrumentConfig.FittingBreakingVersionToUseForLoadingFirmwareConfig();

            EngineeringInstrument engineeringInstrument;
            // The consumer type choice is the same as in CreateEngineeringInstrument; the result
            // is kept in a local so it can be attached afterwards.
            if (ConfigurationManager.AppSettings["ConsumerAppType"] == null)
                engineeringInstrument = EngineeringInstrumentBuilder.Construct(ConsumerApplicationType.HI,
                                                                                engineeringInstrumentConfig,
                                                                                FirmwareDefinitionType.FirmwareDefinition,
                                                                                fittingBreakingVersion);
            else
            {
                // Enum.Parse also accepts a numeric string, including a number with no named
                // member, and a comma-separated list of names, so such setting values reach
                // Construct as well.
                engineeringInstrument = EngineeringInstrumentBuilder.Construct((ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), ConfigurationManager.AppSettings["ConsumerAppType"]),
                                                                               engineeringInstrumentConfig,
                                                                               FirmwareDefinitionType.FirmwareDefinition,
                                                                               fittingBreakingVersion);
            }

            // Attaching happens only after construction succeeds, so an exception from Construct
            // leaves the instrument's current engineering instrument and adapter in place.
            SetEngineeringInstrument(hiaInstrument, engineeringInstrument, hiaModelAdaptor);
        }

        /// <summary>
        /// Test firmware definition counterpart of CreateAndSetEngineeringInstrument.
        /// </summary>
        public void CreateAndSetEngineeringInstrumentWithFirmwareData(HIAInstrument hiaInstrument, AudiologyInstrumentConfig audiologyInstrumentConfig, HIAModelAdapter hiaModelAdaptor)
        {
            // Same order as the FirmwareDefinition overload: convert first, then read the fitting
            // breaking version.
            var engineeringInstrumentConfig = ConvertAudiologyInstrumentConfigToEngineeringInstrumentConfig(audiologyInstrumentConfig);
            var fittingBreakingVersion = audiologyInstrumentConfig.FittingBreakingVersionToUseForLoadingFirmwareConfig();

            EngineeringInstrument engineeringInstrument;
            if (ConfigurationManager.AppSettings["ConsumerAppType"] == null)
                engineeringInstrument = EngineeringInstrumentBuilder.Construct(ConsumerApplicationType.HI,
                                                                               engineeringInstrumentConfig,
                                                                               FirmwareDefinitionType.FirmwareData,
                                                                               fittingBreakingVersion);
            else
            {
                // FirmwareData is the only difference from the matching branch of the
                // FirmwareDefinition overload.
                engineeringInstrument = EngineeringInstrumentBuilder.Construct((ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), ConfigurationManager.AppSettings["ConsumerAppType"]),
                                                                               engineeringInstrumentConfig,
                                                                               FirmwareDefinitionType.FirmwareData,
                                                                               fittingBreakingVersion);
            }

            // As in the other CreateAndSet methods, nothing on the instrument changes until this
            // call.
            SetEngineeringInstrument(hiaInstrument, engineeringInstrument, hiaModelAdaptor);
        }

        /// <summary>
        /// Uses the given firmware configuration instead of one chosen by fitting breaking version,
        /// and requires it to be a HiaFirmwareConfiguration or the cast throws.
        /// </summary>
        public void CreateAndSetEngineeringInstrument(HIAInstrument hiaInstrument, AudiologyInstrumentConfig audiologyInstrumentConfig, HIAModelAdapter hiaModelAdaptor, IFirmwareConfiguration firmwareConfiguration)
        {
            // The audiology configuration is still validated and converted even though the
            // explicit firmware configuration replaces the version-based lookup.
            var engineeringInstrumentConfig = ConvertAudiologyInstrumentConfigToEngineeringInstrumentConfig(audiologyInstrumentConfig);
            // The cast runs after the conversion, so an invalid audiology configuration is
            // reported before a wrong firmware configuration type. A null firmwareConfiguration
            // passes the cast and then throws NullReferenceException when FirmwareConfig is read.
            var firmwareConfig = ((HiaFirmwareConfiguration)firmwareConfiguration).FirmwareConfig;
            
            EngineeringInstrument engineeringInstrument;
            // This Construct overload takes the firmware configuration before the definition type
            // and receives no fitting breaking version.
            if (ConfigurationManager.AppSettings["ConsumerAppType"] == null)
                engineeringInstrument = EngineeringInstrumentBuilder.Construct(ConsumerApplicationType.HI,
                                                                               engineeringInstrumentConfig,
                                                                               firmwareConfig,
                                                                               FirmwareDefinitionType.FirmwareDefinition);
            else
            {
                engineeringInstrument = EngineeringInstrumentBuilder.Construct((ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), ConfigurationManager.AppSettings["ConsumerAppType"]),
                                                                               engineeringInstrumentConfig,
                                                                               firmwareConfig,
                                                                               FirmwareDefinitionType.FirmwareDefinition);
            }

            // Attaching uses the same rules as the other overloads: the adapter is replaced only
            // when the model has none.
            SetEngineeringInstrument(hiaInstrument, engineeringInstrument, hiaModelAdaptor);
        }

        /// <summary>
        /// Test firmware definition counterpart of the overload that takes a firmware
        /// configuration.
        /// </summary>
        public void CreateAndSetEngineeringInstrumentWithFirmwareData(HIAInstrument hiaInstrument, AudiologyInstrumentConfig audiologyInstrumentConfig, HIAModelAdapter hiaModelAdaptor, IFirmwareConfiguration firmwareConfiguration)
        {
            var engineeringInstrumentConfig = ConvertAudiologyInstrumentConfigToEngineeringInstrumentConfig(audiologyInstrumentConfig);
            // As in the other explicit-configuration overload, a firmware configuration of another
            // type throws InvalidCastException, and null throws on the FirmwareConfig read.
            var firmwareConfig = ((HiaFirmwareConfiguration)firmwareConfiguration).FirmwareConfig;
            
            EngineeringInstrument engineeringInstrument;
            if (ConfigurationManager.AppSettings["ConsumerAppType"] == null)
                engineeringInstrument = EngineeringInstrumentBuilder.Construct(ConsumerApplicationType.HI,
                                                                               engineeringInstrumentConfig,
                                                                               firmwareConfig,
                                                                               FirmwareDefinitionType.FirmwareData);
            else
            {
                // FirmwareData is passed together with the explicit firmware configuration; the
                // consumer type is parsed as in every other path.
                engineeringInstrument = EngineeringInstrumentBuilder.Construct((ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), ConfigurationManager.AppSettings["ConsumerAppType"]),
                                                                               engineeringInstrumentConfig,
                                                                               firmwareConfig,
                                                                               FirmwareDefinitionType.FirmwareData);
            }

            SetEngineeringInstrument(hiaInstrument, engineeringInstrument, hiaModelAdaptor);
        }

        /// <summary>
        /// Maps a product configuration to an engineering instrument ID and shell code, and throws
        /// instead of returning a partial configuration.
        /// </summary>
        public EngineeringInstrumentConfigManufacturableAcousticModel ConvertAudiologyInstrumentConfigToEngineeringInstrumentConfig(AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            // IDs must be positive, except the style, which may be 0. The matrix must be present
            // with non-negative values and output not below gain; for example, output 40 with gain
            // 50 is rejected. Slope is not checked.
            if (audiologyInstrumentConfig.ProductFamilyID <= 0 ||
                audiologyInstrumentConfig.StyleID < 0 ||
                audiologyInstrumentConfig.Matrix == null ||
                audiologyInstrumentConfig.Matrix.Output < 0 ||
                audiologyInstrumentConfig.Matrix.Gain < 0 ||
                audiologyInstrumentConfig.DesignGroupID <= 0 ||
                audiologyInstrumentConfig.CircuitFeaturePackageID <= 0 ||
                audiologyInstrumentConfig.Matrix.Output < audiologyInstrumentConfig.Matrix.Gain)
            {
                // Short-circuit evaluation keeps Matrix.Output and Matrix.Gain from being read
                // when Matrix is null, because the null test comes before them in the condition.
                throw new AudiologyException("AudiologyInstrumentConfig is missing or has invalid data");
            }

            // A new factory and adapter data object are created for each conversion; nothing is
            // cached in this class.
            var audiologyFactory = new AudiologyDataFactory();
            // The factory is asked for the object by interface name and the result is cast, so an
            // object that does not implement IAudiologyAdapterData throws InvalidCastException
            // here.
            var audiologyAdepterData = (IAudiologyAdapterData)audiologyFactory.Create("IAudiologyAdapterData");
            // All seven values go into the lookup, including the unchecked slope. The product line
            // include ID is not part of it and appears only in the error message.
            int engionneeringInstrumentId = audiologyAdepterData.AudiologyConfigToEngineeringInstrumentID(audiologyInstrumentConfig.ProductFamilyID, audiologyInstrumentConfig.StyleID, audiologyInstrumentConfig.Matrix.Output, audiologyInstrumentConfig.Matrix.Gain, audiologyInstrumentConfig.Matrix.Slope, audiologyInstrumentConfig.DesignGroupID, audiologyInstrumentConfig.CircuitFeaturePackageID);
            // A negative ID means no engineering instrument matches the configuration. The
            // exception message lists every input together with its product line, style and
            // feature package names to help diagnosis.
            if (engionneeringInstrumentId < 0)
            {
                // The message is formatted with the current culture, but the product line ID is
                // converted with the invariant culture. The feature package ID is also shown
                // through its CircuitFeaturePackageID enum name, which prints the plain number
                // when no member matches.
                throw new AudiologyInstrumentConfigurationNotSupportedException(string.Format(CultureInfo.CurrentCulture, "The AudiologyInstrumentConfig provided is either not valid, or a matching EngineeringInstrumentID was not found.\r\nFamily={0}, Product Line ={1}, Style={2}, PeakOutput={3}, Gain={4}, Slope={5}, DesignGroup={6}, CircuitFeaturePackage={7}",
                        audiologyInstrumentConfig.ProductFamilyID,
                        audiologyInstrumentConfig.ProductLineIncludeID.ToString(CultureInfo.InvariantCulture) + "[" + Naming.GetMasterProductLineName_FromProductLineIncludeID(audiologyInstrumentConfig.ProductLineIncludeID, audiologyInstrumentConfig.Style) + "]",
                        audiologyInstrumentConfig.StyleID + "[" + Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(audiologyInstrumentConfig.StyleID, audiologyInstrumentConfig.ProductLineIncludeID, audiologyInstrumentConfig.CircuitFeaturePackageID) + "]",
                        audiologyInstrumentConfig.Matrix.Output,
                        audiologyInstrumentConfig.Matrix.Gain,
                        audiologyInstrumentConfig.Matrix.Slope,
                        audiologyInstrumentConfig.DesignGroupID,
                        audiologyInstrumentConfig.CircuitFeaturePackageID + "[" + (CircuitFeaturePackageID)audiologyInstrumentConfig.CircuitFeaturePackageID + "]"));
            }

            
            // Only the engineering instrument ID and shell code are set on the new configuration;
            // its other members keep their defaults.
            var engineeringInstrumentConfig = new EngineeringInstrumentConfigManufacturableAcousticModel();
            engineeringInstrumentConfig.EngineeringInstrumentId = engionneeringInstrumentId;
            // Unknown styles throw here, after the ID lookup has already succeeded.
            engineeringInstrumentConfig.ShellCode = StyleToShellCode(audiologyInstrumentConfig.StyleID);
           
            // Reaching here means the ID lookup and the shell code mapping both succeeded, so the
            // result is never partially filled.
            return engineeringInstrumentConfig;
        }
        
        /// <summary>
        /// Attaching a null engineering instrument throws before any instrument state is changed.
        /// </summary>
        public void SetEngineeringInstrument(HIAInstrument hiaInstrument, EngineeringInstrument engineeringInstrument, HIAModelAdapter hiaModelAdaptor)
        {
            if (engineeringInstrument == null)
            {
                // No other argument is checked; a null hiaInstrument or a null adapter, when one
                // is needed, fails later with a runtime exception instead.
                throw new AudiologyException("Engineering Instument can NOT be null when hooking up the model");
            }
            // The engineering instrument is set on the instrument before any model adapter is
            // switched to it.
            hiaInstrument.SetEngineeringInstrument(engineeringInstrument);

            // The supplied adapter is used only if the model has none yet; an existing adapter is
            // kept and switched to the new engineering instrument instead.
            if (hiaInstrument.Model.ModelAdapter == null)
            {
                // The supplied adapter is stored on the model before it is switched, so it is
                // already the model's adapter when UseNewEngineeringInstrument runs.
                hiaInstrument.SetModelAdaptor(hiaModelAdaptor);
                // When the model already has an adapter, the supplied one is neither stored nor
                // switched.
                hiaModelAdaptor.UseNewEngineeringInstrument(engineeringInstrument);
            }
            else
            {
                ((HIAModelAdapter)hiaInstrument.Model.ModelAdapter).UseNewEngineeringInstrument(engineeringInstrument);   
            }
        }

        /// <summary>
        /// Several styles share one shell code. Style names do not always match the shell name, for
        /// example CIC maps to ITE and ITE_Half_Shell maps to ITC.
        /// </summary>
        private static ShellCode StyleToShellCode(int styleID)
        {
            // The switch works on the raw integer ID, so each case casts a Style member to int.
            // For example, a StyleID equal to (int)Style.BTE_RIC312 falls through to the RIC
            // return.
            switch (styleID)
            {                
                //BTE
                case (int)Style.BTE_RIC13:
                case (int)Style.BTE_RIC312:
                case (int)Style.BTE_RIC5:
                case (int)Style.BTE_RIC675:
				case (int)Style.BTCell_RIC:
                    return ShellCode.RIC;

                // The two plain BTE styles are the only ones that map to the BTE shell code.
                case (int)Style.Bte:
                case (int)Style.BTE312:
                    return ShellCode.BTE;

                // ITC_Half_Shell also maps to ITE, not to ITC.
                case (int)Style.ITE_Full_Shell:
                case (int)Style.CIC:
                case (int)Style.ITC_Half_Shell:
                    return ShellCode.ITE;

                case (int)Style.ITE_Half_Shell:
                case (int)Style.Mini_CIC:
                    return ShellCode.ITC;

                // The SlimLine RIC styles return RIC as well, so RIC is reached from two separate
                // case groups.
                case (int)Style.SlimLine_RIC13:
                case (int)Style.SlimLine_RIC312:
                    return ShellCode.RIC;

                // CUI covers the two SmartBass styles as well as the CUI style itself.
                case (int)Style.CUI:
                case (int)Style.SmartBass_BTE:
                case (int)Style.SmartBass_SlimLine_BTE:
                    return ShellCode.CUI;
            }

            // A style ID that passes the non-negative check in the conversion but matches no case
            // ends here. The message includes the numeric ID, since no style name can be looked up
            // for it.
            throw new AudiologyException("Can't convert the Style to Engineering ShellCode because the StyleID of " + styleID + " is unknown.");
        }
    }
}
