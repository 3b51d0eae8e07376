/*
 * Forwards one usage event to a remote logging web service: the interface method packs its
 * fourteen arguments into a LogEvent2Model and passes it to WebUtilities.LogEvent2 together with
 * the URL given at construction. Failures are logged locally and not passed to the caller, except
 * ServiceManagerNotRunningException, which is rethrown.
 */
using System;
using System.Globalization;
using System.Net;

namespace Zenrovio.Updater2.Common {
    /// <summary>
    /// Implementation of ILoggingServer that logs activity to the internet using HTTP Web Services
    /// </summary>
    /// <remarks>Use with IUpdaterWebService</remarks>
    public class LoggingServerInternetFacade : ILoggingServer {
        /// <summary>
        /// URL of the logging web service
        /// </summary>
        private string webServiceUrl;

        /// <summary>
        /// The URL is stored as given, with no check here. It is read on every LogEvent2 call.
        /// </summary>
        public LoggingServerInternetFacade(string webServiceUrl) {
            this.webServiceUrl = webServiceUrl;
        }

        /// <summary>
        /// This is an explicit interface implementation, so it can only be called through an
        /// ILoggingServer reference, not through a LoggingServerInternetFacade variable.
        /// </summary>
        void ILoggingServer.LogEvent2(string clientId2,
                                      Guid? updateID,
                                      string machineName,
                                      string country,
                                      string eventName,
                                      string applicationName,
                                      string applicationVersion,
                                      string manufacturer,
                                      string targetAudience,
                                      string locale,
                                      string billToAccountNumber,
                                      string shipToAccountNumber,
                                      string oSVersion,
                                      Byte oSBit) {
            try {
                WebUtilities.LogEvent2(
                    new LogEvent2Model(clientId2,
                                       updateID,
                                       machineName,
                                       country,
                                       eventName,
                                       applicationName,
                                       applicationVersion,
                                       manufacturer,
                                       targetAudience,
                                       locale,
                                       billToAccountNumber,
                                       shipToAccountNumber,
                                       oSVersion,
                                       oSBit),
                    webServiceUrl);
            } catch (NoInternetConnectionException ex) {
                // These three kinds of failure are only logged with a short fixed note, so the
                // caller carries on as if the event had been sent.
                ErrorLog.LogException(ex, "Logging event");
            } catch (ServiceManagerNotRunningException) {
                // Rethrown with its original stack. This clause must stay above the general
                // Exception clause, or that clause would catch and swallow it.
                throw;
            } catch (WebException ex) {
                ErrorLog.LogException(ex, "Logging event");
            } catch (InvalidOperationException ex) {
                ErrorLog.LogException(ex, "Logging event");
            } catch (Exception ex) {
                // Any other failure is logged with every argument except country. The text is
                // built with the invariant culture so it does not depend on the machine's culture,
                // and a null updateID shows as empty quotes.
                string errorAdditionalInfo = String.Format(CultureInfo.InvariantCulture,
                    "Logging event {0} uniqueClientId = \"{1}\" updateID = \"{2}\" applicationName = \"{3}\" applicationVersion = \"{4}\" Machine Name = \"{5}\" TargetAudience = \"{6}\" Locale = \"{7}\" Manufacturer = \"{8}\" BillTo = \"{9}\" ShipTo = \"{10}\" OSVersion = \"{11}\" OSBitWidth = \"{12}\"",
                    eventName, clientId2, updateID, applicationName, applicationVersion, machineName, targetAudience, locale, manufacturer, billToAccountNumber, shipToAccountNumber, oSVersion, oSBit);
                ErrorLog.LogException(ex, errorAdditionalInfo);
            }
        }
    }
}
