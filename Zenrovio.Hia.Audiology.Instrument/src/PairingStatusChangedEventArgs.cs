/*
 * Event data giving the slot index and side of a pairing status change, both fixed at construction
 * because the properties are get-only.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class PairingStatusChangedEventArgs : EventArgs
    {
        public PairingStatusChangedEventArgs(int slotIndex, Side side)
        {
            SlotIndex = slotIndex;
            Side = side;
        }

        public int SlotIndex { get; }
        public Side Side { get; }
    }
}
