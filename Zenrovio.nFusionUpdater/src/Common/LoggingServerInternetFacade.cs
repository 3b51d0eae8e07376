/*
 * Implements ILoggingServer by packing the event fields into a LogEvent2Model and sending it, with
 * the stored web service URL, through WebUtilities.LogEvent2. Failures are logged through ErrorLog
 * and then dropped, so a failed report does not stop the caller. The one exception passed on to
 * the caller is ServiceManagerNotRunningException.
 */
using System;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.Common
{
   public class LoggingServerInternetFacade : ILoggingServer
   {
      /// <summary>
      /// Set once by the constructor and passed unchanged on every LogEvent2 call; nothing here
      /// checks it for null or format.
      /// </summary>
      private string webServiceUrl;


      public LoggingServerInternetFacade(string webServiceUrl)
      {
         this.webServiceUrl = webServiceUrl;
      }

      /// <summary>
      /// Explicit interface implementation, so it can be called only through an ILoggingServer
      /// reference and not through a LoggingServerInternetFacade variable.
      /// </summary>
      void ILoggingServer.LogEvent2(string clientId2, Guid? updateID, string machineName, string country, string eventName,
                                    string applicationName, string applicationVersion, string manufacturer, 
                                    string targetAudience, string locale, string billToAccountNumber,
                                    string shipToAccountNumber, string oSVersion, byte oSBit)
      {
         try
         {
            WebUtilities.LogEvent2(
               new LogEvent2Model(clientId2, updateID, machineName, country, eventName, applicationName, applicationVersion, 
                   manufacturer, targetAudience, locale, billToAccountNumber, shipToAccountNumber, 
                   oSVersion, oSBit), webServiceUrl);
         }
         catch (NoInternetConnectionException e)
         {
            // A missing connection is logged with a short context string, and the event is dropped
            // without a retry.
            ErrorLog.LogException(e, "Logging event");
         }
         catch (ServiceManagerNotRunningException)
         {
            // Rethrown with its original stack trace; this is the only failure the caller sees.
            throw;
         }
         catch (System.Net.WebException e)
         {
            // Log any web exceptions that happen, but ignore them.
            ErrorLog.LogException(e, "Logging event");
         }
         catch (InvalidOperationException e)
         {
            // Log exceptions that can happen when trying to handle logging event on open database connections.
            ErrorLog.LogException(e, "Logging event");
         }
         catch (Exception e)
         {
            // Catch-all: the context string records every argument so the lost event can be read
            // back from the error log, and InvariantCulture keeps the formatting independent of
            // the machine's culture. A null updateID formats as an empty string between the
            // quotes.
            string errorString = String.Format(System.Globalization.CultureInfo.InvariantCulture,
                "Logging event {0} uniqueClientId = \"{1}\" updateID = \"{2}\" applicationName = \"{3}\" " +
                "applicationVersion = \"{4}\" Machine Name = \"{5}\" TargetAudience = \"{6}\" Locale = \"{7}\" " +
                "Manufacturer = \"{8}\" BillTo = \"{9}\" ShipTo = \"{10}\" OSVersion = \"{11}\" OSBitWidth = \"{12}\"",
                eventName, clientId2, updateID, applicationName, applicationVersion, machineName,
                targetAudience, locale, manufacturer, billToAccountNumber, shipToAccountNumber, oSVersion, oSBit);

            ErrorLog.LogException(e, errorString);
         }
      }
   }
}
