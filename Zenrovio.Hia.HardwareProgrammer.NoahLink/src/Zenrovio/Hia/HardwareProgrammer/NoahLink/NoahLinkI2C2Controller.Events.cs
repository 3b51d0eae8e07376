using HI_I2C2Lib;

namespace Zenrovio.Hia.HardwareProgrammer.NoahLink
{
  partial class NoahLinkI2C2Controller
  {
    #region Event Subscriptions

    /// <summary>
    /// Routes the driver's user events to UserEvent, which completes the waiting Read or Write.
    /// </summary>
    private void SubscribeForUserEvents()
    {
      I2C2Handle.OnUserEvent += new _II2C2Events_OnUserEventEventHandler( UserEvent );
    } // End of Function - SubscribeForUserEvents

    /// <summary>
    /// Routes the NOAHlink's own events (battery, channel error, power off, system error) to the
    /// callbacks that publish them through the programmer.
    /// </summary>
    private void SubscribeForNOAHlinkEvents()
    {
      I2C2Handle.OnBatteryStatus += new _II2C2Events_OnBatteryStatusEventHandler( BatteryStatus );
      I2C2Handle.OnChannelError += new _II2C2Events_OnChannelErrorEventHandler( ChannelError );
      I2C2Handle.OnPowerOff += new _II2C2Events_OnPowerOffEventHandler( PowerOff );
      I2C2Handle.OnSysError += new _II2C2Events_OnSysErrorEventHandler( SysError );
    } // End of Function - SubscribeForNOAHlinkEvents

    #endregion
  }
}
