/*
 * Event data carrying a new position; unlike the other event args here, NewPosition has a public
 * setter.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class TinnitusEnableParameterChangedEventArgs : EventArgs
    {
        public TinnitusEnableParameterChangedEventArgs(int newPosition)
        {
            this.NewPosition = newPosition;
        }

        public int NewPosition { get; set; }
    }
}
