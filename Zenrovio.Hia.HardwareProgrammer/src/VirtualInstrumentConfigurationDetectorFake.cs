/*
 * Stands in for a configuration detector by returning fixed configuration strings in the
 * serial,channel form that VirtualInstConfigID parses.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering;
using System.Reflection;
namespace Zenrovio.Hia.HardwareProgrammer
{
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class VirtualInstrumentConfigurationDetectorFake : IVirtualInstrumentConfigDetector, IDisposable
    {
        static bool _bAddLeftAid = false;
        static bool _bAddLeftAid2 = false;
        static bool _bAddRightAid = false;
        static bool _bAddRightAid2 = false;
        
        public VirtualInstrumentConfigurationDetectorFake()
        {
        }
        /// <summary>
        /// The four static flags start false and no member of this class sets them, so the result
        /// is normally just "0,0" and "0,1". When a flag is set, its entry is added ahead of those
        /// two and duplicates one of them.
        /// </summary>
        public List<string> GetCurrentConfigurations()
        {
            List<string> strList = new List<string>();
            if (_bAddLeftAid)
            {
                strList.Add("0,0");
            }
            if (_bAddRightAid)
            {
                strList.Add("0,1");
            }
            if (_bAddLeftAid2)
            {
                strList.Add("0,0");
            }
            if (_bAddRightAid2)
            {
                strList.Add("0,1");
            }

            strList.Add("0,0");
            strList.Add("0,1");

            return strList;
        }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

    }
}
