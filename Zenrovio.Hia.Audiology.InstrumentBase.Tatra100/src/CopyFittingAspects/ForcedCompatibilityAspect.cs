/*
 * Works out which fitting parameters to carry over when a fitting is copied between instruments
 * whose firmware configurations differ, or when there is no source instrument. The aspect is built
 * lazily for each source instrument. Five firmware fields from each instrument's config form two
 * keys, which are used to fetch a post-processing XML rule set. Product elements in that XML are
 * chosen by four filters: global, product family, style and matrix. Their qualifying Parameter
 * entries become memory-access mementos on the destination instrument, with a cleanup step that
 * keeps instrument and memory adjustments in sync.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.CopyFittingAspects;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.CopyFittingAspects
{
    public static class ForcedCompatibilityAspect
    {
        /// <summary>
        /// True when there is no source instrument or when the two firmware configurations do not
        /// compare as equal, so identical firmware never takes this path.
        /// </summary>
        public static bool IsForcedCompatibilitySituation(IAudiologyInstrument sourceInstrument, TatraInstrument destinationInstrument)
        {
            return sourceInstrument == null
                || destinationInstrument.Definition.FirmwareConfig.CompareTo(sourceInstrument.Definition.FirmwareConfig) != 0;
        }

        /// <summary>
        /// The core aspect gets the adjustment-sync cleanup first and is then conditioned on
        /// IsForcedCompatibilitySituation, evaluated against whichever source instrument is
        /// supplied.
        /// </summary>
        public static CopyFittingMementoAspect GetForcedCompatibilityAspectFor(TatraInstrument instrument)
        {
            return GetCoreAspectFor(instrument)
                .WithCleanup(HIACopyFittingMementoAspect.CleanupToSyncInstrumentAndMemoryAdjustmentsFor(instrument))
                .OnlyIf(src => IsForcedCompatibilitySituation(src, instrument));
        }

        /// <summary>
        /// The lambda runs once per source instrument. Parameters whose block, identifier and
        /// channel have no definition on the destination are dropped, so each memento targets a
        /// parameter the destination actually has.
        /// </summary>
        private static CopyFittingMementoAspect GetCoreAspectFor(TatraInstrument instrument)
        {
            return new LazyCopyFittingAspect(sourceInstrument =>
            {
                var aspects = GetParameters(instrument, sourceInstrument).Where(param => instrument.GetParamDefinition(param.MemoryBlock, param.ParameterState.ParamIdentifier, param.ParameterState.ChannelIndex) != null)
                    .Select(param => new CommonMemoryAccessMemento(instrument, param.MemoryBlock, param.ParameterState.ParamIdentifier, param.ParameterState.ChannelIndex)).ToArray();

                return (new CompositeCopyFittingAspect(aspects));
            });
        }

        /// <summary>
        /// Both keys take the form
        /// PlatformID.PlatformVersion.FirmwareID.FittingBreakingVersion.FittingCompatibleVersion,
        /// each written with at least two digits; for example platform 3, version 12, firmware 7,
        /// breaking 1 and compatible 0 give "03.12.07.01.00". The rule file is named from the
        /// source platform ID.
        /// </summary>
        [Obfuscation(Exclude = true)]
        private static IEnumerable<HIAParameterStateExtended> GetParameters(TatraInstrument instrument, IAudiologyInstrument sourceInstrument)
        {
            EngineeringInstrument destInstr = (EngineeringInstrument)instrument;
            string currentFFUDataFile = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}.{4}",
                                destInstr.FirmwareData.FirmwareConfig.PlatformID.ToString("D2", CultureInfo.InvariantCulture),
                                destInstr.FirmwareData.FirmwareConfig.PlatformVersion.ToString("D2", CultureInfo.InvariantCulture),
                                destInstr.FirmwareData.FirmwareConfig.FirmwareID.ToString("D2", CultureInfo.InvariantCulture),
                                destInstr.FirmwareData.FirmwareConfig.FittingBreakingVersion.ToString("D2", CultureInfo.InvariantCulture),
                                destInstr.FirmwareData.FirmwareConfig.FittingCompatibleVersion.ToString("D2", CultureInfo.InvariantCulture));

            // The cast throws InvalidCastException for a source that is not an
            // EngineeringInstrument; a null source has no rule set, so nothing is preserved.
            if (sourceInstrument == null)
            {
                return new List<HIAParameterStateExtended>();
            }

            EngineeringInstrument sourceProd = (EngineeringInstrument)sourceInstrument;

            string incomingFFUDataFile = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}.{4}",
                                sourceProd.FirmwareData.FirmwareConfig.PlatformID.ToString("D2", CultureInfo.InvariantCulture),
                                sourceProd.FirmwareData.FirmwareConfig.PlatformVersion.ToString("D2", CultureInfo.InvariantCulture),
                                sourceProd.FirmwareData.FirmwareConfig.FirmwareID.ToString("D2", CultureInfo.InvariantCulture),
                                sourceProd.FirmwareData.FirmwareConfig.FittingBreakingVersion.ToString("D2", CultureInfo.InvariantCulture),
                                sourceProd.FirmwareData.FirmwareConfig.FittingCompatibleVersion.ToString("D2", CultureInfo.InvariantCulture));

            var outgoingGlobalParameters = new List<HIAParameterStateExtended>();

            // A null result means there is no rule set for this source/destination pair, and an
            // empty list is returned.
            var xmlString =
                CommonFunctions.TatraGetFFUPostProcessingXMLstring(incomingFFUDataFile, currentFFUDataFile,
                    CommonFunctions.GetFFUPostProcessingFilename(sourceProd.FirmwareData.FirmwareConfig.PlatformID));

            if (xmlString != null)
            {
                // The string goes through XmlDocument and is then reparsed as an XDocument from
                // OuterXml, so malformed XML throws here rather than being skipped.
                var firmwareDetailsXDocument = new XmlDocument();
                firmwareDetailsXDocument.LoadXml(xmlString.ToString());

                var productElements =
                    XDocument.Parse(firmwareDetailsXDocument.OuterXml).Descendants("Products").Elements("Product");

                // The four groups are appended in order: global, product family, style, matrix. A
                // Product that matches more than one filter adds its parameters once for each
                // match, and no duplicates are removed.
                foreach (var item in GetGlobalParametersFromXElements(productElements, sourceInstrument))
                {
                    outgoingGlobalParameters.Add(item);
                }

                var productFamilyAI = instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID;
                foreach (var item in GetProductFamilySpecificParametersFromXElements(productElements, productFamilyAI,
                    sourceInstrument))
                {
                    outgoingGlobalParameters.Add(item);
                }

                var styleAI = instrument.Definition.AudiologyInstrumentConfig.StyleID;
                foreach (var item in GetStyleSpecificParametersFromXElements(productElements, styleAI, sourceInstrument)
                )
                {
                    outgoingGlobalParameters.Add(item);
                }

                var matrixAI = instrument.Definition.AudiologyInstrumentConfig.Matrix.ToString();
                foreach (var item in GetMatrixSpecificParameters(productElements, matrixAI, sourceInstrument))
                {
                    outgoingGlobalParameters.Add(item);
                }
            }

            return outgoingGlobalParameters;
        }

        /// <summary>
        /// Only Product elements with no attributes at all count as global; any attribute, even an
        /// unrelated one, removes a Product from this group.
        /// </summary>
        private static IEnumerable<HIAParameterStateExtended> GetGlobalParametersFromXElements(
            IEnumerable<XElement> nodes, IAudiologyInstrument sourceInstrument)
        {
            return
                GetHIAParamStateExtendedFromParameterXList(nodes.Where(parameters => parameters.Attributes().Count()
                       .Equals(0)), sourceInstrument);
        }

        /// <summary>
        /// Products that list the family ID are used. Only when none match does it fall back to
        /// products whose ExcludeProductFamily attribute is present and does not list the ID;
        /// products without that attribute never enter the fallback.
        /// </summary>
        private static IEnumerable<HIAParameterStateExtended> GetProductFamilySpecificParametersFromXElements(
            IEnumerable<XElement> nodes, int productFamilyAI, IAudiologyInstrument sourceInstrument)
        {
            var xml = GetNodesByNameValue(nodes, "ProductFamily", productFamilyAI.ToString(CultureInfo.InvariantCulture));

            if (!xml.Any())
            {
                xml = GetNodesByExcludedNameValue(nodes, "ExcludeProductFamily", productFamilyAI.ToString(CultureInfo.InvariantCulture));
            }

            return GetHIAParamStateExtendedFromParameterXList(xml, sourceInstrument);
        }

        private static IEnumerable<HIAParameterStateExtended> GetStyleSpecificParametersFromXElements(
            IEnumerable<XElement> nodes, int styleAI, IAudiologyInstrument sourceInstrument)
        {
            return GetHIAParamStateExtendedFromParameterXList(GetNodesByNameValue(nodes, "Style",
                styleAI.ToString(CultureInfo.InvariantCulture)), sourceInstrument);
        }

        private static IEnumerable<HIAParameterStateExtended> GetMatrixSpecificParameters(IEnumerable<XElement> nodes, string matrixAI, IAudiologyInstrument sourceInstrument)
        {
            return GetHIAParamStateExtendedFromParameterXList(GetNodesByNameValue(nodes, "Matrix", matrixAI), sourceInstrument);
        }

        /// <summary>
        /// The attribute is split on commas and each piece is compared exactly, with no trimming.
        /// For ID 12, "10,12" matches while "112" and "10, 12" do not. Elements without the
        /// attribute are left out.
        /// </summary>
        private static IEnumerable<XElement> GetNodesByNameValue(IEnumerable<XElement> nodes, string attributeName, string value)
        {
            return nodes.Select(p => new { p, attribute = p.Attribute(attributeName) })
                .Where(c => c.attribute != null && c.attribute.Value.Split(',').Contains(value))
                .Select(c => c.p);
        }

        /// <summary>
        /// Inverse of GetNodesByNameValue, but the attribute must still be present; an element that
        /// lacks it is neither included nor excluded and is simply dropped.
        /// </summary>
        private static IEnumerable<XElement> GetNodesByExcludedNameValue(IEnumerable<XElement> nodes, string attributeName, string value)
        {
            return nodes.Select(p => new { p, attribute = p.Attribute(attributeName) })
                .Where(c => c.attribute != null && !c.attribute.Value.Split(',').Contains(value))
                .Select(c => c.p);
        }

        private static IEnumerable<HIAParameterStateExtended> GetHIAParamStateExtendedFromParameterXList(
            IEnumerable<XElement> nodes, IAudiologyInstrument sourceInstrument)
        {
            // A Parameter is kept if its AidIsKing or UseParamSetValue attribute parses as true,
            // or if its direct parent is FixInvalidParameters (case-insensitive).
            // Convert.ToBoolean accepts only true/false text, so any other value throws
            // FormatException.
            var parameterXmlElements = nodes.Descendants("Parameter").ToList()
                .Where(parameterElement =>
                {
                if (parameterElement.Attributes().Any(attribute => attribute?.Name?.LocalName?.Equals("AidIsKing", StringComparison.OrdinalIgnoreCase) == true) && Convert.ToBoolean(parameterElement?.Attribute("AidIsKing")?.Value ?? "false", CultureInfo.InvariantCulture))
                        return true;
                    else if (parameterElement.Attributes().Any(attribute => attribute?.Name?.LocalName?.Equals("UseParamSetValue", StringComparison.OrdinalIgnoreCase) == true) && Convert.ToBoolean(parameterElement?.Attribute("UseParamSetValue")?.Value ?? "false", CultureInfo.InvariantCulture))
                        return true;
                    else
                        return parameterElement.Parent?.Name?.LocalName?.Equals("FixInvalidParameters", StringComparison.OrdinalIgnoreCase) == true;
                });

            // Count() re-runs the filter on the materialized list only to size the list; the
            // foreach filters it again.
            var items = new List<HIAParameterStateExtended>(parameterXmlElements.Count());

            foreach (var param in parameterXmlElements)
            {
                var chanIndex = 0;
                var chanIndexStart = 0;
                var chanIndexEnd = 0;
                // Name, Chan and Block are required. If one is missing, .Value on null throws
                // NullReferenceException.
                var paramIdentifier = param.Attribute("Name").Value;
                // A Chan that starts with "-" is kept whole so "-1" parses as a single channel
                // rather than a range. Otherwise "2-5" splits into start 2 and end 5, and "3"
                // gives channel 3.
                var chanInfo = param.Attribute("Chan").Value.StartsWith("-", StringComparison.Ordinal) ? new[] { param.Attribute("Chan").Value } : param.Attribute("Chan").Value.Split('-');

                if (chanInfo.Length == 1)
                {
                    chanIndex = int.Parse(chanInfo[0], CultureInfo.InvariantCulture);
                }
                else
                {
                    chanIndexStart = int.Parse(chanInfo[0], CultureInfo.InvariantCulture);
                    chanIndexEnd = int.Parse(chanInfo[1], CultureInfo.InvariantCulture);
                }

                var memoryBlock = param.Attribute("Block").Value;
                // Blocks whose name contains "_Indicator_" are created with overwrite false; every
                // other block gets true.
                var overwrite = memoryBlock.Contains("_Indicator_") ? false : true;

                // EEPROM_MemoryAll (any letter case) expands to EEPROM_Memory1 through
                // EEPROM_MemoryN, where N is the source instrument's memory count. Channel -1
                // further expands to every channel of that source memory, so 2 memories with 4
                // channels each give 8 entries.
                if (memoryBlock.ToLower(CultureInfo.InvariantCulture) == "eeprom_memoryall")
                {
                    for (var memoryIndex = 1; memoryIndex <= sourceInstrument.Memories.Count; memoryIndex++)
                    {
                        if (chanIndex == -1)
                        {
                            for (var i = 0; i < sourceInstrument.Memories[memoryIndex - 1].Channels.Count; i++)
                            {
                                // Enum.Parse is case-sensitive and throws ArgumentException for a
                                // name that is not a ParamIdentifier member. Every entry carries
                                // NaN as its value.
                                items.Add(new HIAParameterStateExtended("EEPROM_Memory" + memoryIndex,
                                    (ParamIdentifier)Enum.Parse(typeof(ParamIdentifier), paramIdentifier), i, double.NaN));
                            }
                        }
                        else
                        {
                            items.Add(new HIAParameterStateExtended("EEPROM_Memory" + memoryIndex,
                            (ParamIdentifier)Enum.Parse(typeof(ParamIdentifier), paramIdentifier), chanIndex, double.NaN));
                        }
                    }
                }
                else if (chanIndexEnd != 0)
                {
                    // The range is inclusive at both ends: "2-5" gives channels 2, 3, 4 and 5 in
                    // the named block.
                    for (var i = chanIndexStart; i <= chanIndexEnd; i++)
                    {
                        items.Add(new HIAParameterStateExtended(memoryBlock,
                            (ParamIdentifier)Enum.Parse(typeof(ParamIdentifier), paramIdentifier), i, double.NaN, overwrite));
                    }
                }
                else
                {
                    items.Add(new HIAParameterStateExtended(memoryBlock,
                        (ParamIdentifier)Enum.Parse(typeof(ParamIdentifier), paramIdentifier), chanIndex, double.NaN, overwrite));
                }
            }

            return items;
        }
    }
}
