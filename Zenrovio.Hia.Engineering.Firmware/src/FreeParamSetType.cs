/*
 * Holds one shared FreeValues built from the ParamSetType enum type and hands it out under a lock.
 * ParameterCollection takes new set-type numbers from it through GetNextValue.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia;

namespace Zenrovio.Hia.Engineering.Firmware
{
    internal class FreeParamSetType
    {
        public static FreeValues Instance 
        { 
            get
            {
                lock (_lock)
                {
                    return _instance;
                }
            }
        }

        private static readonly object _lock = new Object();
        static FreeValues _instance = new FreeValues(typeof(ParamSetType));
    }
}
