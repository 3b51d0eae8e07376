/*
 * Sends one usage event to a logging server, described by client, machine, application, account
 * and platform fields; updateID may be null.
 */
using System;

namespace Zenrovio.nFusionUpdater.Common
{
    public interface ILoggingServer
    {
        void LogEvent2(String clientId2, Guid? updateID, String machineName, String country, String eventName, String applicationName, String applicationVersion, String manufacturer, String targetAudience, String locale, String billToAccountNumber, String shipToAccountNumber, String oSVersion, Byte sSBit);
    }
}
