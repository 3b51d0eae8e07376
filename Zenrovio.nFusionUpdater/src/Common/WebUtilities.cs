using System;
using System.Net;
using System.Runtime.InteropServices;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Posts JSON to the update web service through one shared WebClient that is disposed after
    /// every call.
    /// </summary>
    public static class WebUtilities
    {
        public static bool AreProxyCredentialsRequired(Uri requestUri)
        {
            return false;
        }


        /// <summary>
        ///     Shared instance of the WebClient class
        /// </summary>
        private static WebClient _client;

        /// <summary>
        ///     Importing the InternetGetConnectedState function from Win API
        /// </summary>
        /// <param name="description">parameter for Internet Connection Description</param>
        /// <param name="reservedValue">parameter for Reserved parameter</param>
        /// <returns>Returns true if connection is available</returns>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int description, int reservedValue);


        /// <summary>
        ///     Function to Check For Internet Connection
        /// </summary>
        /// <returns>Returns true if connection is available</returns>
        public static bool IsConnectedToInternet()
        {
            return InternetGetConnectedState(out _, 0);
        }

        /// <summary>
        ///     Returns the shared <code>WebClient</code> object, creating it if needed
        /// </summary>
        /// <returns>Returns the shared <code>WebClient</code> object</returns>
        private static WebClient GetClient(string baseAddress)
        {
            // The base address is only taken when the client is created, so a later call with
            // another URL reuses the old one until Dispose clears it.
            if (_client == null)
            {
                _client = new WebClient
                {
                    BaseAddress = baseAddress,
                    Headers = { [HttpRequestHeader.ContentType] = "application/json" }
                };
            }

            return _client;
        }

        /// <summary>
        /// Called in every finally block so each request starts with a new client and the current
        /// base address.
        /// </summary>
        private static void Dispose()
        {
            _client?.Dispose();
            _client = null;
        }

        /// <summary>
        ///     Check for Update action.
        /// </summary>
        /// <param name="checkUpdatesModel">model is used for serialization</param>
        public static UpdateWrapper GetUpdate(CheckUpdatesModel checkUpdatesModel, string webServiceUrl)
        {
            // Checked before any request so that having no connection shows up as
            // NoInternetConnectionException rather than a WebException.
            if (!IsConnectedToInternet())
            {
                ErrorLog.LogMessage("No internet connection detected when checking for updates.");
                throw new NoInternetConnectionException("Cannot check for Updates without internet connection.");
            }

            // Relative path, resolved against the client's BaseAddress.
            var url = "Update";

            try
            {
                var client = GetClient(webServiceUrl);

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(checkUpdatesModel);

                var responseString = client.UploadString(url, json);

                // Null or empty response text deserializes to null, so callers may receive a null
                // wrapper.
                var serverResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<UpdateWrapper>(responseString);

                LogCheck(json, serverResponse);
                
                return serverResponse;
            }
            finally
            {
                Dispose();
            }
        }

        /// <summary>
        /// Logging must never fail the update check; a null response throws here and is swallowed.
        /// </summary>
        private static void LogCheck(string obj, UpdateWrapper serverResponse)
        {
            try
            {
                var updateDescription = serverResponse.Update != null ? $"Update Found! - Version: {serverResponse.Update.Version}" : "No update available";
                var version = ParseJson(obj, "Version") ?? "";
                var ta = ParseJson(obj, "targetAudience") ?? "";
                var locale = ParseJson(obj, "locale") ?? "";

                ErrorLog.LogMessage(
                    $"Check for update request: Version={version}, TargetAudience={ta}, Locale={locale}...Result={updateDescription}");
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Scans the raw JSON text for a property entry with a matching Name, case-insensitive, and
        /// returns its Value. Only plain string values up to the first quote count, so escaped
        /// quotes cut the value short. Null, non-string or missing values all return null.
        /// </summary>
        private static string ParseJson(string json, string applicationProperty)
        {
            // Search for "Name":"Version"

            var searchPattern = "\"Name\":\"" + applicationProperty + "\"";
            var nameIndex = json.IndexOf(searchPattern, System.StringComparison.OrdinalIgnoreCase);

            if (nameIndex < 0) return null;

            // Search for "Value" with offset = beginning of search (nameIndex)

            var valuePattern = "\"Value\":";
            // Searches from the name match onward, so it finds the first Value after that Name.
            var valueStartIndex = json.IndexOf(valuePattern, nameIndex);
            if (valueStartIndex < 0) return null;

            var valueIndex = valueStartIndex + valuePattern.Length;
            if (valueIndex >= json.Length) return null;

            // Check if key is "null"

            if (json[valueIndex] == 'n') return null;

            // Check if value is a string (starts and ends with "

            if (json[valueIndex] != '"') return null;

            var valueStart = valueIndex + 1;
            var closingQuoteIndex = json.IndexOf('"', valueStart);
            if (closingQuoteIndex < 0) return null;

            return json.Substring(valueStart, closingQuoteIndex - valueStart);
        }

        /// <summary>
        /// Same request pattern as GetUpdate, but it neither logs nor reads the response.
        /// </summary>
        public static void LogEvent2(LogEvent2Model logEvent2Model, string webServiceUrl)
        {
            if (!IsConnectedToInternet())
            {
                throw new NoInternetConnectionException("Cannot check for Updates without internet connection.");
            }

            var url = "Log/LogEvent2";

            try
            {
                var client = GetClient(webServiceUrl);

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(logEvent2Model);

                client.UploadString(url, json);
            }
            finally
            {
                Dispose();
            }
        }
    }
}
