using System;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// An eventargs object to be used when a feature is sharing info about an instrument at a specific physical side
    /// </summary>
    public class InstrumentSideEventArgs : EventArgs
    {
        /// <summary>
        /// An eventargs object to be used when a feature is sharing info about an instrument at a specific physical side
        /// </summary>
        /// <param name="side"></param>
        public InstrumentSideEventArgs(Side side)
        {

            // The side is stored as passed and stays writable, so a handler can change it for the
            // handlers that run after it.
            CurrentSide = side;
        }
        
        /// <summary>
        /// The side the current instrument is fit on
        /// </summary>
        public Side CurrentSide { get; set; }
        
    }
}
