/*
 * Internal carrier for a synch flag and a current DTMF position, read-only to subscribers.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class DTMFChangeNotification : IDTMFChangeNotification
    {
        public bool Synch { get; set; }

        public int DTMFCurrentPosition { get; set; }
    }
}
