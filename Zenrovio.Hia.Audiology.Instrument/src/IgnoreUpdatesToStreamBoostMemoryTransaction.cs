/*
 * Disposable handle that, when disposed, ends the ignore-updates-to-stream-boost-memory
 * transaction on the instrument it wraps.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class IgnoreUpdatesToStreamBoostMemoryTransaction : IDisposable
    {
        /// <summary>
        /// Must derive from AudiologyInstrumentBase, because Dispose casts it to that type.
        /// </summary>
        private IAudiologyInstrument instrumentBeingSuppressed;
        internal IgnoreUpdatesToStreamBoostMemoryTransaction(IAudiologyInstrument instrument)
        {
            instrumentBeingSuppressed = instrument;
        }

        private bool m_disposed = false;

        public void Dispose()
        {
            // The flag makes repeated Dispose calls end the transaction only once.
            if (!m_disposed)
            {
                m_disposed = true;
                ((AudiologyInstrumentBase)instrumentBeingSuppressed).EndIgnoreUpdatesToStreamBoostMemoryTransaction();
            }
        }
    }
}
