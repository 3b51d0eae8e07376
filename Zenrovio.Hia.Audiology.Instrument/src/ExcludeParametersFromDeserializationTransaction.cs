namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Collections.Generic;

    using Zenrovio.Hia.Engineering.Firmware;

    /// <summary>
    /// The exclude parameters from deserialization transaction.
    /// </summary>
    public class ExcludeParametersFromDeserializationTransaction : IDisposable
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcludeParametersFromDeserializationTransaction"/> class.
        /// </summary>
        /// <param name="instrumentToExclude">
        ///     The instrument to exclude.
        /// </param>
        /// <param name="sourceInstrument">
        ///     The source instrument.
        /// </param>
        internal ExcludeParametersFromDeserializationTransaction(
            IAudiologyInstrument instrumentToExclude,
            IAudiologyInstrument sourceInstrument)
            : this(instrumentToExclude, sourceInstrument, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcludeParametersFromDeserializationTransaction"/> class.
        /// </summary>
        /// <param name="instrumentToExclude">
        ///     The instrument to exclude.
        /// </param>
        /// <param name="sourceInstrument">
        ///     The source instrument.
        /// </param>
        /// <param name="paramsToExclude">
        ///     The params to exclude.
        /// </param>
        internal ExcludeParametersFromDeserializationTransaction(
            IAudiologyInstrument instrumentToExclude,
            IAudiologyInstrument sourceInstrument,
            IList<ParamIdentifier> paramsToExclude)
        {
            this.m_instrumentToExclude = instrumentToExclude;
            this.m_sourceInstrument = sourceInstrument;
            // paramsToExclude is null when the two-argument constructor is used.
            this.m_paramsToExclude = paramsToExclude;
        }
        #endregion                  

        #region Fields

        /// <summary>
        /// The m_instrument to exclude.
        /// </summary>
        private readonly IAudiologyInstrument m_instrumentToExclude;

        /// <summary>
        /// The m_source instrument.
        /// </summary>
        private readonly IAudiologyInstrument m_sourceInstrument;

        /// <summary>
        /// The m_params to exclude.
        /// </summary>
        private readonly IList<ParamIdentifier> m_paramsToExclude;                

        /// <summary>
        /// The m_disposed.
        /// </summary>
        private bool m_disposed;

        #endregion

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // The instrument to exclude must derive from AudiologyInstrumentBase; any other
            // IAudiologyInstrument makes the cast below throw InvalidCastException.
            if (!this.m_disposed)
            {
                // The flag is set before the transaction is ended, so a second Dispose does
                // nothing. If the end call throws, a later Dispose does not retry it.
                this.m_disposed = true;
                ((AudiologyInstrumentBase)this.m_instrumentToExclude).EndExcludeParametersFromDeserializationTransaction();
            }
        }
    }
}
