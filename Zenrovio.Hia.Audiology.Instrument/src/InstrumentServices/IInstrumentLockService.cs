/*
 * Service contract holding an integer lock code and a subscription flag, with an event carrying
 * details of an attempted adjustment position change.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument.InstrumentServices
{
    public interface IInstrumentLockService : IInstrumentService
    {
        void SetLockCode(int lockCode);
        int GetLockCode();
        void ClearLockCode();
        bool GetSubscriptionEnabled();
        void SetSubscriptionEnabled(bool val);
        event EventHandler<AdjustmentPositionChangeAttemptedEventArgs> SubscriptionEnabledChanged;
    }
}
