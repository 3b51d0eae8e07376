using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// The transaction state and the instrument service registry that a derived instrument reads
    /// and extends under the names its code uses.
    /// </summary>
    public abstract partial class AudiologyInstrumentBase
    {
        /// <summary>
        /// The instrument services a derived instrument offers through GetInstrumentService; each
        /// is built on first request.
        /// </summary>
        protected readonly TypeMappedFactory<IInstrumentService> instrumentServiceFactory = new TypeMappedFactory<IInstrumentService>();

        /// <summary>
        /// The depth of open adjustment change transactions. A derived instrument raises it while
        /// it makes follow-up changes at the end of a transaction, so those changes open no
        /// sequence of their own.
        /// </summary>
        protected ref int m_countCurrentlyInAdjustmentsChangeTransaction
        {
            get { return ref m_adjustmentChangeTransactionDepth; }
        }

        /// <summary>
        /// 1 while an exclude-parameters-from-deserialization transaction is open (it holds its
        /// source instrument), else 0.
        /// </summary>
        protected int m_countCurrentlyInExcludeParametersFromDeserializationTransaction
        {
            get { return m_excludeParametersSourceInstrument != null ? 1 : 0; }
        }

        /// <summary>
        /// The parameters the open exclusion transaction names; null when the source's copy
        /// fitting aspect is to name them.
        /// </summary>
        protected IList<ParamIdentifier> m_paramsToExcludeFromDeserializationDuringTransaction
        {
            get { return m_paramsExcludedFromDeserialization; }
        }

        /// <summary>
        /// The source instrument of the open exclusion transaction.
        /// </summary>
        protected IAudiologyInstrument m_sourceInstrumentForDeserializationParameterExclusion
        {
            get { return m_excludeParametersSourceInstrument; }
        }

        /// <summary>
        /// The lowest hearing level (dB HL) the in-situ audiometer presents, the lower limit of
        /// the playable range: 0 dB HL (audiometric zero); a family with a raised floor overrides it.
        /// </summary>
        public virtual double AudiometerNoiseFloor
        {
            get { return 0; }
        }

        /// <summary>
        /// True while the adjustment position change sequence finished event is held back.
        /// </summary>
        protected bool SuppressFiringAdjustmentPositionChangeSequenceFinished()
        {
            return m_suppressFiringAdjustmentPositionChangeSequenceFinished;
        }
    }
}
