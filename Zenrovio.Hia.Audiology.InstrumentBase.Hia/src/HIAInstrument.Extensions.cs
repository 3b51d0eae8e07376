/*
 * Adds HIAInstrument helpers that write or read an indexed parameter one index at a time, starting
 * at index zero. Every write passes false as the last SetParamValue argument.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public static class HIAInstrumentExtensions
    {
        public static void SetIndexedParamValue(this HIAInstrument instrument, MemoryTypeID memoryTypeID, ParamIdentifier paramIdentifier, IList<double> paramIndexValues)
        {
            // An empty list writes nothing; element i goes to parameter index i.
            for (int i = 0; i < paramIndexValues.Count; i++)
            {
                instrument.SetParamValue(memoryTypeID, paramIdentifier, i, paramIndexValues[i], false);
            }
        }

        public static IList<double> GetIndexedParamValue(this HIAInstrument instrument, MemoryTypeID memoryTypeID, ParamIdentifier paramIdentifier, int numberOfIndicesOfParameter)
        {
            var result = new List<double>();
            // Reads indices 0 up to count minus one in order; a count of zero or less returns an
            // empty list.
            for (int i = 0; i < numberOfIndicesOfParameter; i++)
            {
                result.Add(instrument.GetParamValue(memoryTypeID, paramIdentifier, i));
            }

            return result;
        }
    }
}
