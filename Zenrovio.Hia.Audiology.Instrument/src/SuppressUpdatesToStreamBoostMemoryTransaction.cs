namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Represents a series of actions that need to happen in a single action as far as inter-memory updates are concerned.
    /// This class automatically ends the transaction when the transaction object is disposed.
    /// </summary>
    public class SuppressUpdatesToStreamBoostMemoryTransaction : System.IDisposable
    {
        IAudiologyInstrument instrumentBeingSuppressed;
        bool m_disposed = false;

        /// <summary>
        /// Internal, so only this assembly can open the suppression that Dispose ends.
        /// </summary>
        internal SuppressUpdatesToStreamBoostMemoryTransaction(IAudiologyInstrument instrument)
        {
            instrumentBeingSuppressed = instrument;
        }

        #region IDisposable Members

        /// <summary>
        /// Ends the transaction.
        /// </summary>
        public void Dispose()
        {
            if (!m_disposed)
            {
                // The flag is set before the call, so a repeated or re-entrant Dispose does not
                // end the suppression twice. The instrument must derive from
                // AudiologyInstrumentBase, or the cast throws InvalidCastException.
                m_disposed = true;
                ((AudiologyInstrumentBase)instrumentBeingSuppressed).EndSuppressUpdatesToStreamBoostMemoryTransaction();
            }
        }
        #endregion

    }
}
