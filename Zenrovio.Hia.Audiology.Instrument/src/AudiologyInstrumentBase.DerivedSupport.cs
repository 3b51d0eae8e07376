using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// What a derived instrument in another assembly needs from this one to answer the base's
    /// abstract members: the model (its constructor is internal here) and the instrument services
    /// that every instrument answers from its fitting data area.
    /// </summary>
    public abstract partial class AudiologyInstrumentBase
    {
        private AudiologyInstrumentBaseLockService m_lockService;
        private AudiologyInstrumentBaseReceiverTypeService m_receiverTypeService;
        private IFittingMdaV1 m_servicesFittingMda;

        /// <summary>
        /// Makes the model of this instrument.
        /// </summary>
        protected Model CreateModel()
        {
            return new Model(this);
        }

        /// <summary>
        /// The lock and receiver-type services, kept on the current V1 fitting data area; null for
        /// any other service or while the instrument has no such data area.
        /// </summary>
        protected T GetFittingMdaInstrumentService<T>() where T : class, IInstrumentService
        {
            IFittingMdaV1 fittingMda = FittingMDA as IFittingMdaV1;
            if (fittingMda == null)
            {
                return null;
            }
            if (!ReferenceEquals(fittingMda, m_servicesFittingMda))
            {
                // A new fitting data area gets services of its own.
                m_servicesFittingMda = fittingMda;
                m_lockService = null;
                m_receiverTypeService = null;
            }
            if (typeof(T) == typeof(IInstrumentLockService))
            {
                return (m_lockService ?? (m_lockService = new AudiologyInstrumentBaseLockService(fittingMda))) as T;
            }
            if (typeof(T) == typeof(IReceiverTypeService))
            {
                return (m_receiverTypeService ?? (m_receiverTypeService = new AudiologyInstrumentBaseReceiverTypeService(fittingMda))) as T;
            }
            return null;
        }
    }
}
