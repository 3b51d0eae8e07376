/*
 * Implements IUpdateWirelessAidLevels by re-raising each UpdateWirelessAidLevels call as
 * UpdateWirelessAidLevelsEvent. The notifier is the sender, and the levels and side are wrapped in
 * event args. With no subscribers, the call does nothing.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class UpdateWirelessAidLevelsNotifier : IUpdateWirelessAidLevels
    {
        #region IUpdateWirelessAidLevels Members

        public event EventHandler<UpdateWirelessAidLevelsEventArgs> UpdateWirelessAidLevelsEvent;

        public void UpdateWirelessAidLevels(WirelessAidLevels wirelessAidLevels, Side side)
        {
            if (this.UpdateWirelessAidLevelsEvent != null)
                this.UpdateWirelessAidLevelsEvent(this, new UpdateWirelessAidLevelsEventArgs(wirelessAidLevels, side));
        }

        #endregion IUpdateWirelessAidLevels Members
    }
}
