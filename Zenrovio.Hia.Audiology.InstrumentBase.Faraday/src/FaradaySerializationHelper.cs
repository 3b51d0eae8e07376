/*
 * Reads the active memory index from a serialized instrument section. The XML is searched for a
 * matching Parameter element, and that element's Value text is parsed as a double. The constructor
 * only passes its four arguments to the base helper.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday
{
    public class FaradaySerializationHelper : SerializationHelper
    {
        public FaradaySerializationHelper(MemoryTypeID cm3MemoryBlock,
			ParamIdentifier inUseParamIdentifier,
            MemoryTypeID wirelessInfo1,
            MemoryTypeID wirelessInfo2)
            : base(cm3MemoryBlock, inUseParamIdentifier, wirelessInfo1, wirelessInfo2)
        {
        }

        /// <summary>
        /// Returns the Value of the first Parameter element whose ID equals the in-use parameter
        /// name. A missing element or an unparsable value gives 0, while malformed XML throws from
        /// XDocument.Parse.
        /// </summary>
        public override double GetActiveCM3MemoryIndexFromInstrument(string sectionContents)
        {
            var tActiveCM3MemoryIndex = 0.0;
            var activeCM3MemoryIndexEl = XDocument.Parse(sectionContents)?.Descendants("Parameter")
                ?.FirstOrDefault((el) =>
                {
                    var tInUse = el.Attribute("ID");

                    // Elements without an ID attribute are skipped instead of failing on a null
                    // attribute.
                    if (tInUse == null) return false;

                    var parameterId = tInUse.Value;

                    // The comparison is case-sensitive, so an ID that differs only in letter case
                    // does not match.
                    return parameterId.Equals(InUseParameter.ToString(), StringComparison.InvariantCulture);
                });

            var memoryIndexText = activeCM3MemoryIndexEl?.Attributes("Value")?.FirstOrDefault()?.Value;

            memoryIndexText = memoryIndexText ?? "";

            // Invariant culture with Float style parses "2.0" as 2 whatever the machine's locale.
            // The result flag is ignored because a failed parse sets the output to 0.
            double.TryParse(memoryIndexText, NumberStyles.Float, CultureInfo.InvariantCulture,
                out tActiveCM3MemoryIndex);

            return tActiveCM3MemoryIndex;
        }
    }
}
