using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud {
    public partial class CloudFittingChangesetComponents {
        /// <summary>
        /// The parameters of each memory block whose value changed between the baseline and the
        /// current digital serialization (a parameter missing from the baseline counts as changed).
        /// Only blocks present in both are compared, and only relevant ones: an asynchronous remote
        /// fitting changes memories only, so the memory-specific allow-list applies; every other
        /// fitting uses the instrument-wide deny-list. Blocks without a change are left out.
        /// </summary>
        private static Dictionary<MemoryTypeID, IEnumerable<ParamIdentifier>> GetModifiedParametersDuringCloudFitting(
            Dictionary<MemoryTypeID, string> originalMemoryBlockDigitals,
            Dictionary<MemoryTypeID, string> finalMemoryBlockDigitals,
            bool isAsynchronousRemoteFitting) {
            var changedParametersPerMemoryBlock = new Dictionary<MemoryTypeID, IEnumerable<ParamIdentifier>>();
            foreach (KeyValuePair<MemoryTypeID, string> finalBlock in finalMemoryBlockDigitals) {
                bool relevant = isAsynchronousRemoteFitting
                    ? IsMemoryTypeRelevantForMemorySpecificCloudChangesets(finalBlock.Key)
                    : IsMemoryTypeRelevantForInstrumentWideCloudChangesets(finalBlock.Key);
                string originalBlock;
                if (!relevant || !originalMemoryBlockDigitals.TryGetValue(finalBlock.Key, out originalBlock)) {
                    continue;
                }

                Dictionary<string, string> originalValues = ReadParameterValues(originalBlock);
                List<ParamIdentifier> changedParameters = new List<ParamIdentifier>();
                foreach (KeyValuePair<string, string> parameter in ReadParameterValues(finalBlock.Value)) {
                    string originalValue;
                    if (!originalValues.TryGetValue(parameter.Key, out originalValue) || originalValue != parameter.Value) {
                        string id = parameter.Key.Substring(0, parameter.Key.IndexOf('|'));
                        if (ParamIdentifierStrings.Instance.StringToEnumMap.Contains(id)) {
                            ParamIdentifier paramIdentifier = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[id];
                            if (!changedParameters.Contains(paramIdentifier)) {
                                changedParameters.Add(paramIdentifier);
                            }
                        }
                    }
                }

                if (changedParameters.Any()) {
                    changedParametersPerMemoryBlock[finalBlock.Key] = changedParameters;
                }
            }

            return changedParametersPerMemoryBlock;
        }

        /// <summary>
        /// The Value of each Parameter element of a serialized memory block, keyed by "ID|Channel".
        /// </summary>
        private static Dictionary<string, string> ReadParameterValues(string memoryBlockXml) {
            var values = new Dictionary<string, string>();
            XmlDocument document = new XmlDocument();
            document.LoadXml(memoryBlockXml);
            foreach (XmlElement parameter in document.GetElementsByTagName("Parameter")) {
                values[string.Format(CultureInfo.InvariantCulture, "{0}|{1}", parameter.GetAttribute("ID"), parameter.GetAttribute("Channel"))] = parameter.GetAttribute("Value");
            }
            return values;
        }
    }
}
