/*
 * Handles one side's writes: an asynchronous flush of the pending write transaction, a synchronous
 * write of pending updates for the active side, and redisplaying read errors. It also exposes the
 * connected and in-session audiology instruments, connection data and an AFI reinitialization
 * flag.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Writes of one side.
    /// </summary>
    public interface ISideConnectionServices
    {
        void FlushPendingWriteTransactionAsync();
        void RedisplayReadErrors();
        void WritePendingUpdatesSynchronouslyForActiveSide();
        IAudiologyInstrument AudiologyInstrumentConnected { get; }
        IAudiologyInstrument AudiologyInstrumentInSession { get; }
        IInstrumentConnectionData InstrumentConnectionData { get; }
        bool AFINeedsReInitialization { get; }
    }
}
