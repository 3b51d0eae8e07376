namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Groups the adjustment changes made while it is open into one change sequence of the
    /// instrument. Disposing it ends the transaction.
    /// </summary>
    public class AdjustmentChangeTransaction : System.IDisposable
    {
        IAudiologyInstrument instrumentInTransaction;
        bool m_disposed = false;

        internal AdjustmentChangeTransaction(IAudiologyInstrument instrument)
        {
            instrumentInTransaction = instrument;
        }

        /// <summary>
        /// Ends the transaction.
        /// </summary>
        public void Dispose()
        {
            if (!m_disposed)
            {
                m_disposed = true;
                ((AudiologyInstrumentBase)instrumentInTransaction).EndAdjustmentChangeTransaction();
            }
        }
    }
}
