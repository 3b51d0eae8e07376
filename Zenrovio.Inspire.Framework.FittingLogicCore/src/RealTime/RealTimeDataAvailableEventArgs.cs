/*
 * Carries the ear side and the real-time data that became available for it to event handlers. Both
 * values are set once by the internal constructor and exposed only through read-only properties.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    public class RealTimeDataAvailableEventArgs : EventArgs
    {
        private Side _side;
        private IRealTimeData _realTimeData;

        internal RealTimeDataAvailableEventArgs(Side side, IRealTimeData data)
        {
            _side = side;
            _realTimeData = data;
        }

        public Side Side
        {
            get
            {
                return _side;
            }
        }

        public IRealTimeData Data
        {
            get
            {
                return _realTimeData;
            }
        }
    }
}
