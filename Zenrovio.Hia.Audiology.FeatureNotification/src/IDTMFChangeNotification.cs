/*
 * Read-only view of a DTMF change: a synch flag and the current position.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface IDTMFChangeNotification : INotification
    {
        bool Synch { get; }
        int DTMFCurrentPosition { get; }
    }
}
