using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    /// <summary>
    /// Holds at most one test mode per side. Add ignores a side that is already present, so
    /// changing a mode takes Remove and then Add.
    /// </summary>
    public class SideTestModeManager
    {
        private Dictionary<Side, TestMode> _SideTestModeMap = new Dictionary<Side, TestMode>();

        public SideTestModeManager()
        {
        }

        ///<summary>Returns a SideHelper, containing the sides that
        ///have the specified test mode. An empty SideHelper is returned if
        ///neither side has this value set.</summary>
        public SideHelper GetTestModeSide(TestMode testMode)
        {
            SideHelper returnValue = new SideHelper();
            foreach (KeyValuePair<Side, TestMode> kvp in _SideTestModeMap)
            {
                if (kvp.Value == testMode)
                {
                    returnValue.Add(kvp.Key);
                }
            }

            return returnValue;
        }

        ///<summary>Returns a SideHelper, containing the sides that
        ///have ANY specified test mode. An empty SideHelper is returned if
        ///neither side has this value set.</summary>
        public SideHelper GetAnyTestModeSide()
        {
            SideHelper returnValue = new SideHelper();
            foreach (KeyValuePair<Side, TestMode> kvp in _SideTestModeMap)
            {
                returnValue.Add(kvp.Key);
            }

            return returnValue;
        }

        /// <summary>
        /// Null means the side has no test mode. Default(TestMode) cannot stand in for that.
        /// </summary>
        public TestMode? GetTestMode(Side side)
        {
            if (_SideTestModeMap.ContainsKey(side))
            {
                return _SideTestModeMap[side];
            }
            return null;
        }


        public void Add(Side side, TestMode testMode)
        {
            if (!_SideTestModeMap.ContainsKey(side))
            {
                _SideTestModeMap.Add(side, testMode);
            }
        }

        public void Remove(Side side)
        {
            if (_SideTestModeMap.ContainsKey(side))
            {
                _SideTestModeMap.Remove(side);
            }
        }
    }
}
