/*
 * Exposes four wireless notifications to subscribe to: low battery, channel error, power-off and
 * system error.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public interface IWirelessEvents
    {
        event BatteryLowEventHandler BatteryLow;
        event ChannelErrorEventHandler ChannelError;
        event PowerOffEventHandler PowerOff;
        event SystemErrorEventHandler SystemError;
    }
}
