/*
 * Immutable event data pairing a WirelessAidLevels value with the side it belongs to. Both are set
 * once, in the constructor.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class UpdateWirelessAidLevelsEventArgs : EventArgs
    {
        public WirelessAidLevels WirelessAidLevels { get; private set; }

        public Side Side { get; private set; }

        #region Ctor
        public UpdateWirelessAidLevelsEventArgs(WirelessAidLevels wirelessAidLevels, Side side)
        {
            WirelessAidLevels = wirelessAidLevels;
            Side = side;
        }
        #endregion Ctor
    }
}
