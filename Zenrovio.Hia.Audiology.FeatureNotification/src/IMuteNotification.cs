/*
 * Read-only view carrying the mute state as a single flag.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface IMuteNotification : INotification
    {
        bool MuteState { get; }
    }
}
