/*
 * Supplies fixed register-memory configuration as static read-only properties: four pairs of
 * parameter identifiers, a memory type identifier and a channel count. No state is shared between
 * them, and they can be read in any order.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Audiology.InstrumentBase.Tesla100
{
    public static class TeslaRegisterParameterConstants
    {
        public static List<RegisterMemoryParameterMap> ParameterList
        {
            get
            {
                // Each read builds a new list, so a caller that changes the returned list does not
                // affect later reads or other callers.
                var parameterList = new List<RegisterMemoryParameterMap>
                {
                    new RegisterMemoryParameterMap((ParamIdentifier)9313, (ParamIdentifier)10055),
                    new RegisterMemoryParameterMap((ParamIdentifier)9314, (ParamIdentifier)10056),
                    new RegisterMemoryParameterMap((ParamIdentifier)9315, (ParamIdentifier)10057),
                    new RegisterMemoryParameterMap((ParamIdentifier)9311, (ParamIdentifier)10054),
                };

                return parameterList;
            }
        }

        public static MemoryTypeID RegisterMemoryType
        {
            get
            {
                return (MemoryTypeID)10006;
            }
        }

        /// <summary>
        /// Returns the same constant on every read; nothing in this class depends on it.
        /// </summary>
        public static int MaxChannels
        {
            get
            {
                return 24;
            }
        }
    }
}
