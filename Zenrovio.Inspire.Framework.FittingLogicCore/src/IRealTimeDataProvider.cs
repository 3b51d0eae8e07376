/*
 * Serves real-time data of a fitting instrument. Callers can test whether the instrument source is
 * valid and whether data can be got from it, and ask whether a RealTimeSupport command is
 * supported, with a bool? answer that may be null. They can also switch data on or off for given
 * flags and pass an instrument's exception to HandleException.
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
    /// Real-time data of a fitting instrument: support checks, start and stop, polling.
    /// </summary>
    public interface IRealTimeDataProvider
    {
        bool IsInstrumentSourceValidForRealTime(FittingInstrument fittingInstrument);
        bool CanGetRTDFrom(FittingInstrument fittingInstrument);
        bool? IsCommandSupported(FittingInstrument fittingInstrument, Zenrovio.Inspire.Framework.FittingLogicCore.RealTime.RealTimeSupport realTimeSupport);
        void RealtimeDataStartStop(FittingInstrument fittingInstrument, bool turnOn, RealTimeDataFlags realTimeDataFlags);
        void HandleException(FittingInstrument fittingInstrument, Exception exception);
        IRealTimeData[] EndRealtimeDataPolling(FittingInstrument fittingInstrument, IAsyncResult pollingTask);
        /// <summary>
        /// Polling follows the Begin/End asynchronous pattern. This call takes a period, success
        /// and error callbacks and a state object, and its IAsyncResult is later passed to
        /// EndRealtimeDataPolling for the data array.
        /// </summary>
        IAsyncResult BeginRealtimeDataPolling(FittingInstrument fittingInstrument, TimeSpan timeSpan, AsyncCallback successCallback, AsyncCallback errorCallback, object stateObject);
    }
}
