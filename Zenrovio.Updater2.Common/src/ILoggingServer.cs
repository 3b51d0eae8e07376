/*
 * Contract for reporting a named event together with client, machine, application, account and
 * operating-system details to a logging server.
 */
namespace Zenrovio.Updater2.Common
{
	public interface ILoggingServer
	{
		void LogEvent2(string clientId2, System.Nullable<System.Guid> updateID, string machineName, string country, string eventName, string applicationName, string applicationVersion, string manufacturer, string targetAudience, string locale, string billToAccountNumber, string shipToAccountNumber, string oSVersion, byte sSBit);
	}
}
