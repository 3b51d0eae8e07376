/*
 * Adapts a FittingInstrument to the feature-command and connection-status services used for
 * real-time data: checking support, starting and stopping the stream, polling asynchronously and
 * pinging the connection. Polling follows the Begin/End pattern, so the IAsyncResult from
 * BeginRealtimeDataPolling is what EndRealtimeDataPolling must receive for the same instrument.
 * HandleException sorts failures from these calls into communications problems, which the side's
 * services handle, and unexpected ones, which are logged and rethrown.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    class RealTimeDataProvider : IRealTimeDataProvider
    {
        public bool IsInstrumentSourceValidForRealTime(FittingInstrument fittingInstrument)
        {
            return (fittingInstrument.Source == FittingInstrumentSource.Live);
        }

        public bool CanGetRTDFrom(FittingInstrument fittingInstrument)
        {
            return fittingInstrument.CanCommunicateWithLiveInstrument;
        }

        /// <summary>
        /// Returns null instead of false when support cannot be known: there are no usable command
        /// services, or the query throws. InputAndGain asks about the extended start/stop command,
        /// and every other value asks about the plain one.
        /// </summary>
        public bool? IsCommandSupported(FittingInstrument fittingInstrument, Zenrovio.Inspire.Framework.FittingLogicCore.RealTime.RealTimeSupport realTimeSupport)
        {
            IBinauralFeatureCommandServices commandServices = fittingInstrument.GetUsableFeatureCommandServices();
            if (commandServices == null)
            {
                return null;
            }

            try
            {
                FeatureCommand command = realTimeSupport == RealTimeSupport.InputAndGain ? FeatureCommand.RealtimeDataStartStopEx : FeatureCommand.RealtimeDataStartStop;
                return commandServices.FeatureCommandAgent.IsCommandSupported(command);
            }
            catch (Exception) //Could be a timeout, invalid state, incorrect instrument family...doesn't matter
            {
                return null;
            }

        }

        /// <summary>
        /// Unlike IsCommandSupported, this takes the services straight from the side's
        /// communication services without the usability check, so they are expected to be present
        /// for the side.
        /// </summary>
        private FeatureCommandAgent GetFeatureCommandAgent(FittingInstrument fittingInstrument)
        {
            var featureCommandServices = fittingInstrument.SideCommServices.GetInterface<IBinauralFeatureCommandServices>();
            return featureCommandServices.FeatureCommandAgent;
        }

        public void RealtimeDataStartStop(FittingInstrument fittingInstrument, bool turnOn,
            RealTimeDataFlags realTimeDataFlags)
        {
            GetFeatureCommandAgent(fittingInstrument).RealtimeDataStartStop(turnOn, realTimeDataFlags);
        }

        public void HandleException(FittingInstrument fittingInstrument, Exception exception)
        {
            if (exception is CommunicationsException || exception is OperationAbortedException)
            {
                // This test sits inside the outer branch, so an InstrumentHandleNullException gets
                // the forced-disconnect handling only when it is also a CommunicationsException or
                // OperationAbortedException.
                if (exception is InstrumentHandleNullException)
                {
                    //If this gets hit, the side is null, so we need to force the disconnected state here. 
                    fittingInstrument.SideCommServices.GetInterface<ISideConnectionStatusServices>().ForceLiveDisconnectedMode();
                    return;
                }
                // Other communication failures go to the side's error services together with its
                // translated generic communications message.
                var errorServices = fittingInstrument.SideCommServices.GetInterface<ISideErrorAndExceptionServices>();
                errorServices.HandleExceptionIfNeeded(errorServices.TranslatedGenericCommunicationsErrorMessage, exception);
            }
            else
            {
                // Anything else is logged and rethrown in a wrapper, with the original kept as the
                // inner exception.
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).Info("Unexpected exception in RTD", exception);
                throw new Exception("Unexpected RTD exception", exception);
            }
        }

        public IRealTimeData[] EndRealtimeDataPolling(FittingInstrument fittingInstrument, IAsyncResult pollingTask)
        {
            return GetFeatureCommandAgent(fittingInstrument).EndRealtimeDataPolling(pollingTask, true);
        }

        public void StartPing(FittingInstrument fittingInstrument)
        {
            fittingInstrument.SideCommServices.GetInterface<ISideConnectionStatusServices>().StartBeginGetInstrumentConnectionStatus();
        }

        public IAsyncResult BeginRealtimeDataPolling(FittingInstrument fittingInstrument, TimeSpan timeSpan, AsyncCallback successCallback, AsyncCallback errorCallback, object stateObject)
        {
            return GetFeatureCommandAgent(fittingInstrument).BeginRealtimeDataPolling(timeSpan, successCallback, errorCallback, stateObject);
        }
    }
}
