/*
 * Internal carrier for the mute flag, exposed read-only through its interface.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class MuteNotification : IMuteNotification
    {
        public bool MuteState { get; set; }
    }
}
