using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Main.Directors
{
	public class SideTestModeManager
	{
		/// <summary>
		/// Each side holds at most one test mode; several sides may share the same mode.
		/// </summary>
		Dictionary<Side, TestMode> _SideTestModeMap = new Dictionary<Side, TestMode>();

		public SideTestModeManager()
		{
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Returns a side that has the Test Mode in which it is being set to.
		/// </summary>
		/// <param name="testMode">testMode</param>
		/// <returns>SideHelper</returns>
		public SideHelper GetTestModeSide(TestMode testMode)
		{
			SideHelper returnValue = new SideHelper();
			// Returns an empty SideHelper when no side is mapped to the mode.
			foreach (KeyValuePair<Side, TestMode> setting in _SideTestModeMap)
			{
				if (setting.Value == testMode)
					returnValue.Add(setting.Key);
			}
			return returnValue;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Returns a side that has the Test Mode in which it is being set to.
		/// </summary>
		/// <returns>SideHelper</returns>
		public SideHelper GetAnyTestModeSide()
		{
			SideHelper returnValue = new SideHelper();
			foreach (KeyValuePair<Side, TestMode> setting in _SideTestModeMap)
			{
				// Every mapped side is included whatever its mode, so an empty map yields an empty
				// SideHelper.
				returnValue.Add(setting.Key);
			}
			return returnValue;
		}

		public TestMode? GetTestMode(Side side)
		{
			// Null means the side has no test mode set, not that it is in some default mode.
			if (_SideTestModeMap.ContainsKey(side))
				return (_SideTestModeMap[side]);

			return (null);
		}

		public void Add(Side side, TestMode testMode)
		{
			// The first mode added for a side is kept; to change it, call Remove first and then
			// Add.
			if (!_SideTestModeMap.ContainsKey(side))
				_SideTestModeMap.Add(side, testMode);
		}

		public void Remove(Side side)
		{
			// Removing a side that was never added does nothing.
			if (_SideTestModeMap.ContainsKey(side))
				_SideTestModeMap.Remove(side);
		}
	}
}
