/*
 * Event arguments carrying only the side on which a tone or sweep is presented.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Communications
{
    public class TonePresentationEventArgs : EventArgs
    {
        public readonly Side Side;

        public TonePresentationEventArgs(Side side)
        {
            this.Side = side;
        }
    }
}
