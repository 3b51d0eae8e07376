/*
 * Numbers the alert channels 0 to 5, from Generic to Email.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum ANCSAlertChannelIndex
    {
        Generic = 0,
        IncomingCall = 1,
        Voicemail = 2,
        Social = 3,
        Schedule = 4,
        Email = 5,
    }
}
