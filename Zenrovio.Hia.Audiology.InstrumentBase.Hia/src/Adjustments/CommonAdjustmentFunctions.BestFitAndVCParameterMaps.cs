/*
 * Reads instrument parameter values out of XML parameter sets and writes derived settings back to
 * an HIA instrument. GetParameterFromXml scans raw fragments with a forward-only reader. The
 * best-fit and creation lookups each get sets from an AudiologyDataFactory-created data source
 * using the instrument configuration and firmware config string. They then fill caller-supplied
 * ParameterState entries that still hold the -99 placeholder, matching on memory type, ID and
 * channel. Other methods set or read the Auxiliary1 key-map parameters, clamp and store an alert
 * cue speech level, and choose which VC grid maps adjustment names to firmware parameters per VC
 * position. All methods are static and share no state.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Instrument;
using System;
using System.Collections.Generic;
using System.Xml;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Data;
using System.Globalization;
using System.Xml.Linq;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public partial class CommonAdjustmentFunctions
    {
        /// <summary>
        /// Returns one value per DSP channel for the named parameter inside Memory elements whose
        /// Type equals memoryName, or null when no fragment holds a match. Channels never matched
        /// stay 0, so null is the only way to tell "absent" apart from a real zero.
        /// </summary>
        public static double[] GetParameterFromXml(IEnumerable<string> xmlFrags, int dspChannelCount, string memoryName, string parameterName)
        {
            // The namespace manager and parser context let XmlTextReader parse each string as an
            // element fragment rather than a full document.
            NameTable nt = new NameTable();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
            XmlParserContext context = new XmlParserContext(null, nsmgr, null, XmlSpace.None);

            // Holds the Type of the last Memory start element seen. It is not reset per fragment,
            // so a Parameter in a later fragment without its own Memory element is judged against
            // the previous fragment's memory type.
            string memory = string.Empty;
            // Indexed by the Channel attribute, so a channel outside 0..dspChannelCount-1 throws
            // IndexOutOfRangeException.
            double[] values = new double[dspChannelCount];
            int foundChannelCount = default;
            int channelIndex = default;
            bool founded = false;
            foreach (string xmlFrag in xmlFrags)
            {
                XmlTextReader reader = new XmlTextReader(xmlFrag, XmlNodeType.Element, context);

                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        if (reader.LocalName == "Memory")
                        {
                            // GetAttribute gives null when Type is missing, and null never equals
                            // a non-null memoryName, so that memory's parameters are skipped.
                            memory = reader.GetAttribute("Type");
                        }

                        if ((memory == memoryName) && (reader.LocalName == "Parameter"))
                        {
                            if (reader.GetAttribute("ID") == parameterName)
                            {
                                // Throws if Channel is missing or not an invariant-culture
                                // integer.
                                channelIndex = int.Parse(reader.GetAttribute("Channel"), CultureInfo.InvariantCulture);
                                values[channelIndex] = double.Parse(reader.GetAttribute("Value"), CultureInfo.InvariantCulture);
                                // Counts matches, not distinct channels: a repeated channel
                                // overwrites its slot but still adds to the count.
                                foundChannelCount++;
                                founded = true;
                            }

                            // Checked for every Parameter in the matching memory, not only
                            // matching IDs. For example, with dspChannelCount 2, after channels 0
                            // and 1 are found, reading of the current fragment stops. The break
                            // leaves only this fragment's read loop, so later fragments are still
                            // scanned.
                            if (foundChannelCount == dspChannelCount)
                            {
                                break;
                            }
                        }
                    }
                }

                reader.Close();
            }

            if (!founded)
            {
                values = null;
            }

            return values;
        }

        /// <summary>
        /// The as cast yields null if the factory object does not implement
        /// IAudiologyParametersData.
        /// </summary>
        public static Data.IAudiologyParametersData LoadParametersFactory()
        {
            AudiologyDataFactory DataFactory = new AudiologyDataFactory();
            return DataFactory.Create("IAudiologyParametersData") as IAudiologyParametersData;
        }

        /// <summary>
        /// Stores the averaged alert cue speech level into channel 0 of IAADynamic. It does nothing
        /// for ETRDD instruments or when the firmware config is 0.
        /// </summary>
        public static void SetCueIndicatorSpeechLevel(IAudiologyInstrument instrument)
        {
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ETRDD))
            {
                return;
            }

            // Direct cast: throws InvalidCastException if the instrument is not an HIAInstrument.
            HIAInstrument hiaInstrument = (HIAInstrument) instrument;
            if (hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware != 0)
            {
                // 80 dB is the fallback used when the global speech average is NaN or there are no
                // indicator tone adjustments.
                double alertCueSpeechLevel = 80d;
                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorSpeech))
                {
                    var avergeLevel = instrument.IndicatorMgr.GlobalSpeech.AlertCueAverageLevel();
                    alertCueSpeechLevel = double.IsNaN(avergeLevel) ? alertCueSpeechLevel : avergeLevel;
                }
                else
                {
                    // Plain mean of the indicator tone adjustment values, e.g. 70 and 90 give 80.
                    int count = 0;
                    double totalValue = 0;
                    foreach (IInstrumentAdjustment indicatorToneAdjustment in instrument.IndicatorToneAdjustments)
                    {
                        totalValue += indicatorToneAdjustment.Value;
                        count++;
                    }

                    alertCueSpeechLevel = count == 0 ? alertCueSpeechLevel : totalValue / count;
                }

                double maxLimit = hiaInstrument.MaxIndicatorSpeechLevelIn_dB(instrument.Definition.AudiologyInstrumentConfig.ProductType);
                // Only an upper bound is applied, e.g. an average of 95 with a limit of 90 stores
                // 90; low values pass unchanged.
                alertCueSpeechLevel = Math.Min(maxLimit, alertCueSpeechLevel);
                hiaInstrument.SetParamValue(MemoryTypeID.IAADynamic, ParamIdentifierAcoustic.AlertCueSpeechLevel, 0, alertCueSpeechLevel);
            }
        }

        /// <summary>
        /// Writes six Auxiliary1 key-map actions together: fixed action codes when enabled, 15 for
        /// all six when disabled.
        /// </summary>
        public static void SetT2KeyMappings(HIAInstrument hiaInstrument, bool enabled)
        {
            // Only the T2 press definition is checked for existence; when present, the other five
            // parameters are written without their own check.
            IParamDefinition paramDefinition = hiaInstrument.GetParamDefinition(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapT2PressAction, 0);

            if (paramDefinition != null)
            {
                if (enabled)
                {
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapT2PressAction, 9);
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapT2HoldAction, 1);
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapD2PressAction, 4);
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapD2HoldAction, 6);
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapD3PressAction, 7);
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapD1HoldAction, 3);
                }
                else
                {
                    // 15 is the value GetT2KeyMappingsState reads as "disabled", so these writes
                    // and that check must stay in step.
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapT2PressAction, 15);
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapT2HoldAction, 15);
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapD2PressAction, 15);
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapD2HoldAction, 15);
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapD3PressAction, 15);
                    hiaInstrument.SetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapD1HoldAction, 15);
                }
            }
        }

        /// <summary>
        /// Reports enabled when the T2 press action on channel 0 is anything but 15. It reports
        /// false when the parameter is not defined for this instrument.
        /// </summary>
        public static bool GetT2KeyMappingsState(HIAInstrument hiaInstrument)
        {
            bool t2Enabled = false;
            IParamDefinition paramDefinition = hiaInstrument.GetParamDefinition(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapT2PressAction, 0);
            if (paramDefinition != null)
            {
                double value = hiaInstrument.GetParamValue(MemoryTypeID.Auxiliary1, ParamIdentifier.KeyMapT2PressAction, 0);
                if (value != 15)
                {
                    t2Enabled = true;
                }
            }

            return t2Enabled;
        }

        /// <summary>
        /// Fills, in place, each ParameterState whose Value is still -99 from the best-fit sets for
        /// memoryIndex. States with no match keep -99, so the caller reads results from the same
        /// collection.
        /// </summary>
        public static void GetBestFitSettingsForParameters(HIAInstrument hiaInstrument, int memoryIndex, ParameterStates paramsToLookFor)
        {
            AudiologyDataFactory DataFactory = new AudiologyDataFactory();

            // If the as cast yields null, the call below throws NullReferenceException.
            IAudiologyParametersData data = DataFactory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            AudiologyInstrumentConfig audiologyInstrumentConfig = hiaInstrument.Definition.AudiologyInstrumentConfig;

            // Direct cast needed because GetFWConfigString takes an EngineeringInstrument.
            Engineering.Instrument.EngineeringInstrument engineeringInstrument = (Engineering.Instrument.EngineeringInstrument)hiaInstrument;

            string firmwareConfigString = GetFWConfigString(engineeringInstrument);

            var bestFitParameterSets = data.GetBestFitParameterSet(memoryIndex, audiologyInstrumentConfig.ProductFamilyID,
                audiologyInstrumentConfig.StyleID, audiologyInstrumentConfig.Matrix.Output, audiologyInstrumentConfig.Matrix.Gain, audiologyInstrumentConfig.Matrix.Slope,
                audiologyInstrumentConfig.DesignGroupID, audiologyInstrumentConfig.CircuitFeaturePackageID, firmwareConfigString);

            XmlDocument xmlDoc = new XmlDocument();

            // The memory type is resolved from memoryIndex via the firmware memory. Its ToString
            // form is compared with each Memory element's Type attribute.
            MemoryTypeID memory = hiaInstrument.GetMemoryType(GetFirmwareMemory(memoryIndex));

            foreach (var parameterSet in bestFitParameterSets)
            {
                // Each set is loaded into an XmlDocument, which throws on malformed XML, and then
                // re-parsed as an XDocument for the LINQ query.
                xmlDoc.LoadXml(parameterSet.ToString());
                XDocument xDoc = XDocument.Parse(xmlDoc.OuterXml);

                foreach (ParameterState paramToLookFor in paramsToLookFor)
                {
                    // Once a set assigns a value, the state no longer reads -99, so the first set
                    // in query order with a match wins and later sets are ignored for it.
                    if (paramToLookFor.Value == -99d)
                    {
                        // lookup the parameter specification in the parameter list from the best fit param set.
                        XElement foundParam = xDoc.Descendants("Memory").Elements("Parameter")
                            .Where(
                                parameter => (parameter.Parent.Attribute("Type").Value == memory.ToString()) &&
                                             parameter.Attribute("ID").Value ==
                                             paramToLookFor.ParamIdentifier.ToString() &&
                                             parameter.Attribute("Channel").Value ==
                                             paramToLookFor.ChannelIndex.ToString(CultureInfo.InvariantCulture))
                            .FirstOrDefault();

                        // Attribute(...).Value in the query throws NullReferenceException when a
                        // Parameter lacks ID, Channel or Value, or its parent lacks Type. The
                        // channel compares as an invariant string, e.g. index 3 against "3".
                        if (foundParam != null)
                        {
                            paramToLookFor.Value =
                                double.Parse(foundParam.Attribute("Value").Value, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same placeholder-filling scheme as the best-fit lookup, but it uses creation parameter
        /// sets, which take no memory index.
        /// </summary>
        public static void GetCreationSettingsForParameters(HIAInstrument hiaInstrument, ParameterStates paramsToLookFor)
        {
            AudiologyDataFactory DataFactory = new AudiologyDataFactory();

            IAudiologyParametersData data = DataFactory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            AudiologyInstrumentConfig instrumentConfig = hiaInstrument.Definition.AudiologyInstrumentConfig;

            Engineering.Instrument.EngineeringInstrument engineeringInstrument = (Engineering.Instrument.EngineeringInstrument)hiaInstrument;

            string firmwareConfigString = GetFWConfigString(engineeringInstrument);

            // ToArray runs the query once, before the per-set loop.
            var creationParamsets = data.GetCreationParameters(instrumentConfig.ProductFamilyID,
                instrumentConfig.StyleID, instrumentConfig.Matrix.Output, instrumentConfig.Matrix.Gain, instrumentConfig.Matrix.Slope,
                instrumentConfig.DesignGroupID, instrumentConfig.CircuitFeaturePackageID, firmwareConfigString).ToArray();

            XmlDocument xmlDoc = new XmlDocument();

            // Creation settings are always matched against the memory type resolved for
            // IAADynamic.
            MemoryTypeID memory = hiaInstrument.GetMemoryType(MemoryTypeID.IAADynamic);

            foreach (var paramset in creationParamsets)
            {
                xmlDoc.LoadXml(paramset.ToString());
                XDocument xDoc = XDocument.Parse(xmlDoc.OuterXml);

                foreach (ParameterState paramToLookFor in paramsToLookFor)
                {
                    // As with best-fit, the first creation set holding a match supplies the value;
                    // the remaining sets leave the state untouched.
                    if (paramToLookFor.Value == -99d)
                    {
                        // lookup the parameter specification in the parameter list from the creation param set.
                        XElement foundParam = xDoc.Descendants("Memory").Elements("Parameter")
                            .Where(
                                parameter => (parameter.Parent.Attribute("Type").Value == memory.ToString()) &&
                                             parameter.Attribute("ID").Value ==
                                             paramToLookFor.ParamIdentifier.ToString() &&
                                             parameter.Attribute("Channel").Value ==
                                             paramToLookFor.ChannelIndex.ToString(CultureInfo.InvariantCulture))
                            .FirstOrDefault();

                        if (foundParam != null)
                        {
                            paramToLookFor.Value =
                                double.Parse(foundParam.Attribute("Value").Value, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new map from VC adjustment name to per-position firmware parameters. The map
        /// is filled by exactly one of the VC2, VC3 or VC4 grids, chosen by instrument features.
        /// </summary>
        public static Dictionary<string, List<VCIndexAndFirmwareParameter>> GetVCIndexAndFirmwareParameterMapForVCAdjustments(IAudiologyInstrument parentInstrument)
        {
            Dictionary<string, List<VCIndexAndFirmwareParameter>> map = new Dictionary<string, List<VCIndexAndFirmwareParameter>>();

            // True only when the fitting MDA is an IFittingMdaV2 that reports
            // FunctionsLikeDigitalRotaryVC.
            bool fittingMDASupportsVCV1 = parentInstrument.FittingMDA is IFittingMdaV2 fittingMDAV2 && fittingMDAV2.FunctionsLikeDigitalRotaryVC;

            // Range-restricted VC behaviour takes precedence over every other feature check.
            if (parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VcBehavior_RangeRestricted))
            {
                PopulateGridUsingVC4(map);
            }
            else if (parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.RibaEtrdd) || parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HybridVolumeControl) || (parentInstrument.Adjustments["VolumeControlAttenuationLimit"] != null && !parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)))
            {
                // These instruments get VC3 unless the fitting MDA acts like a digital rotary VC,
                // in which case they fall back to VC2. An existing attenuation-limit adjustment
                // without the VolumeControl circuit feature also leads here.
                if (!fittingMDASupportsVCV1)
                {
                    PopulateGridUsingVC3(map);
                }
                else
                {
                    PopulateGridUsingVC2(map);
                }
            }
            else
            {
                // Every instrument not matched above uses VC2.
                PopulateGridUsingVC2(map);
            }

            return map;
        }

        /// <summary>
        /// Each key gets three entries, for positions Zero, _90dB and _180dB in that order.
        /// Dictionary.Add throws ArgumentException on a repeated key, so the grid must not already
        /// hold these names.
        /// </summary>
        private static void PopulateGridUsingVC2(Dictionary<string, List<VCIndexAndFirmwareParameter>> grid)
        {
            // Max tones: Zero and _90dB use the PVCTmFwdAlertMax mute, level and index parameters,
            // while _180dB uses RngFlagMax, RngALDMax and PpcRngAlertRange.
            grid.Add("VCMaxBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>{ new VCIndexAndFirmwareParameter(VCPositionByReserveGain.Zero,    ParamIdentifier.PVCTmFwdAlertMaxMute), new VCIndexAndFirmwareParameter(VCPositionByReserveGain._90dB, ParamIdentifier.PVCTmFwdAlertMaxMute), new VCIndexAndFirmwareParameter(VCPositionByReserveGain._180dB, ParamIdentifier.RngFlagMax)});
            grid.Add("VCMaxBeepTonesLevel",   new List<VCIndexAndFirmwareParameter>{ new VCIndexAndFirmwareParameter(VCPositionByReserveGain.Zero,    ParamIdentifier.PVCTmFwdAlertMaxLevel),new VCIndexAndFirmwareParameter(VCPositionByReserveGain._90dB, ParamIdentifier.PVCTmFwdAlertMaxLevel), new VCIndexAndFirmwareParameter(VCPositionByReserveGain._180dB, ParamIdentifier.RngALDMax)});
            grid.Add("VCMaxBeepTonesIndex",   new List<VCIndexAndFirmwareParameter>{ new VCIndexAndFirmwareParameter(VCPositionByReserveGain.Zero,    ParamIdentifier.PVCTmFwdAlertMaxIndex),new VCIndexAndFirmwareParameter(VCPositionByReserveGain._90dB, ParamIdentifier.PVCTmFwdAlertMaxIndex), new VCIndexAndFirmwareParameter(VCPositionByReserveGain._180dB, ParamIdentifier.PpcRngAlertRange)});

            // Volume control tones: Zero uses the system alert parameters, _90dB the Rng group,
            // and _180dB the Max alert parameters.
            grid.Add("VolumeControlBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>{ new VCIndexAndFirmwareParameter (VCPositionByReserveGain.Zero,    ParamIdentifier.PVCTmFwdAlertSystemMute),new VCIndexAndFirmwareParameter(VCPositionByReserveGain._90dB, ParamIdentifier.RngFlagMax), new VCIndexAndFirmwareParameter(VCPositionByReserveGain._180dB, ParamIdentifier.PVCTmFwdAlertMaxMute)});
            grid.Add("VolumeControlBeepTonesLevel",   new List<VCIndexAndFirmwareParameter>{ new VCIndexAndFirmwareParameter (VCPositionByReserveGain.Zero,    ParamIdentifier.PVCTmFwdAlertSystemLevel),new VCIndexAndFirmwareParameter(VCPositionByReserveGain._90dB, ParamIdentifier.RngALDMax), new VCIndexAndFirmwareParameter(VCPositionByReserveGain._180dB, ParamIdentifier.PVCTmFwdAlertMaxLevel)});
            grid.Add("VolumeControlBeepTonesIndex",   new List<VCIndexAndFirmwareParameter>{ new VCIndexAndFirmwareParameter (VCPositionByReserveGain.Zero,    ParamIdentifier.PVCTmFwdAlertSystemRange),new VCIndexAndFirmwareParameter(VCPositionByReserveGain._90dB, ParamIdentifier.PpcRngAlertRange), new VCIndexAndFirmwareParameter(VCPositionByReserveGain._180dB, ParamIdentifier.PVCTmFwdAlertMaxIndex)});

            // Min tones: Zero uses the Rng group, while _90dB and _180dB both use the system alert
            // parameters. Across the three positions each Rng parameter appears once per enabled,
            // level or index row.
            grid.Add("VCMinBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>{ new VCIndexAndFirmwareParameter(VCPositionByReserveGain.Zero,    ParamIdentifier.RngFlagMax), new VCIndexAndFirmwareParameter(VCPositionByReserveGain._90dB,  ParamIdentifier.PVCTmFwdAlertSystemMute), new VCIndexAndFirmwareParameter(VCPositionByReserveGain._180dB, ParamIdentifier.PVCTmFwdAlertSystemMute)});
            grid.Add("VCMinBeepTonesLevel", new List<VCIndexAndFirmwareParameter>{ new VCIndexAndFirmwareParameter(VCPositionByReserveGain.Zero,    ParamIdentifier.RngALDMax),  new VCIndexAndFirmwareParameter(VCPositionByReserveGain._90dB,  ParamIdentifier.PVCTmFwdAlertSystemLevel), new VCIndexAndFirmwareParameter(VCPositionByReserveGain._180dB, ParamIdentifier.PVCTmFwdAlertSystemLevel)});
            grid.Add("VCMinBeepTonesIndex", new List<VCIndexAndFirmwareParameter>{ new VCIndexAndFirmwareParameter(VCPositionByReserveGain.Zero,    ParamIdentifier.PpcRngAlertRange),  new VCIndexAndFirmwareParameter(VCPositionByReserveGain._90dB,  ParamIdentifier.PVCTmFwdAlertSystemRange), new VCIndexAndFirmwareParameter(VCPositionByReserveGain._180dB, ParamIdentifier.PVCTmFwdAlertSystemRange)});
        }
    }
}
