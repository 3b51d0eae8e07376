/*
 * Event data pairing a side with a new-session flag; both properties stay settable after
 * construction.
 */
using System;

namespace Zenrovio.Hia.Audiology
{
    public class SidesLinkedEventArgs : EventArgs
    {
        public SidesLinkedEventArgs(bool newSession, Side side)
        {
            IsNewSession = newSession;
            CurrentSide = side;
        }

        public Side CurrentSide { get; set; }
        public bool IsNewSession { get; set; }
    }
}
