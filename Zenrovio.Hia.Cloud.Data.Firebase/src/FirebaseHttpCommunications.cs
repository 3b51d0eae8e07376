/*
 * Sends HTTP requests for the cloud data layer through one shared HttpClient and turns each
 * outcome into a string body and a status code. Callers pass a URI and usually a string, which is
 * wrapped as UTF-8 JSON or form content and handed to a sender. The blocking senders wait on
 * .Result, and the async ones await with ConfigureAwait(false). Before each send, a delay read
 * once from app settings is slept. An exception thrown while sending is caught and reported as
 * RequestTimeout with an empty body, or a null body in the authorized GET, so the status alone
 * cannot tell a timeout from another failure.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    internal static class FirebaseHttpCommunications
    {
        // ### Private Fields ###

        private const int TIMEOUT_IN_SECONDS = 60;
        private const HttpStatusCode EXCEPTION_STATUS_CODE = HttpStatusCode.RequestTimeout;
        /// <summary>
        /// Guards only the creation of the shared client.
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// Created on first use and then reused by every request for the life of the process;
        /// nothing here disposes it.
        /// </summary>
        private static HttpClient _httpClient = null;
        /// <summary>
        /// Null until first read, then holds the parsed delay in milliseconds, or 0.
        /// </summary>
        private static int? _simulatedDelay;

        // ### Private Properties ###

        private static HttpClient HTTPClient
        {
            // Double-checked creation: the outer check skips the lock once the client exists, and
            // the inner check stops two threads that both saw null from each creating a client.
            get
            {
                if (_httpClient == null)
                    lock (_lock)
                    {
                        if (_httpClient == null)
                        {
                            _httpClient = new HttpClient();
                            _httpClient.Timeout = new TimeSpan(0, 0, TIMEOUT_IN_SECONDS);
                        }
                    }
                return _httpClient;
            }
        }

        private static int SimulatedConnectionDelay
        {
            get
            {
                // The setting is read and parsed only once, so changes to it after the first
                // request are not picked up.
                if (_simulatedDelay == null)
                {
                    int prop_value_int_var = 0;
                    // Parsed with NumberStyles.Any and invariant culture, so "1,500" gives 1500
                    // ms; a null or unparsable value gives 0, and a negative value is stored but
                    // fails the senders' greater-than-zero check, so no sleep happens.
                    _simulatedDelay =
                        int.TryParse(SDKAppSettings.GetAppSettingFromAnywhere("SimulatedCloudConnectionDelay"),
                            System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture,
                            out prop_value_int_var) == true
                            ? prop_value_int_var
                            : 0;
                }
                return (int)_simulatedDelay;
            }
        }

        // ### Public Methods ###

        public static string PerformHttpPostRequestWithJson(string uri, string jsonContent,
            out HttpStatusCode statusCode)
        {
            // Blocking JSON POST: the returned string is the body only for a success status,
            // otherwise empty, with the real status in statusCode.
            var httpContent = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            return PerformHttpPostRequest(uri, httpContent, out statusCode);
        }

        /// <summary>
        /// Same as the JSON POST, but a Bearer token is put on this request's own headers by
        /// PerformHttpPostRequestWithAuthorizationToken.
        /// </summary>
        public static string PerformHttpPostRequestWithJsonAndAuthorizationHeader(string uri, string jsonContent, string authorizationToken, out HttpStatusCode statusCode)
        {
            var httpContent = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            return PerformHttpPostRequestWithAuthorizationToken(uri, httpContent, authorizationToken, out statusCode);
        }

        /// <summary>
        /// Each pair goes onto the content headers, not the request headers, and this happens
        /// before any try block, so an exception from Headers.Add, such as one for a request-only
        /// header name, reaches the caller instead of becoming RequestTimeout.
        /// </summary>
        public static string PerformHttpPostRequestWithJson(string uri, string jsonContent, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> headers, out HttpStatusCode statusCode)
        {
            var httpContent = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            if (headers != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, string> thisPair in headers)
                    httpContent.Headers.Add(thisPair.Key, thisPair.Value);
            }
            // After the headers are added, the success and failure rules of PerformHttpPostRequest
            // apply.
            return PerformHttpPostRequest(uri, httpContent, out statusCode);
        }

        /// <summary>
        /// Async POST that keeps the response body whatever the status, so error JSON from the
        /// server reaches the caller; only a thrown exception yields an empty body and
        /// RequestTimeout.
        /// </summary>
        public static async Task<StringHttpResponse> PerformHttpPostRequestWithJsonWithErrorsReturnedAsync(string uri, string jsonContent)
        {
            var httpContent = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            return await PerformHttpPostRequestWithErrorsReturnedAsync(uri, httpContent).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Blocking form of the POST that keeps error bodies; headers are handled as in the JSON
        /// overload above.
        /// </summary>
        public static string PerformHttpPostRequestWithJsonWithErrorsReturned(string uri, string jsonContent, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> headers, out HttpStatusCode statusCode)
        {
            var httpContent = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            if (headers != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, string> thisPair in headers)
                    httpContent.Headers.Add(thisPair.Key, thisPair.Value);
            }
            // Waiting on Result works here because every await in the async sender uses
            // ConfigureAwait(false), so its continuation does not need the caller's
            // synchronization context.
            StringHttpResponse response = PerformHttpPostRequestWithErrorsReturnedAsync(uri, httpContent).Result;
            statusCode = response.HttpStatusCode;
            return response.Data;
        }

        /// <summary>
        /// Blocking PUT with headers; the sender it waits on discards the body of a non-success
        /// reply, so only statusCode carries the error.
        /// </summary>
        public static string PerformHttpPutRequestWithJsonWithErrorsReturned(string uri, string jsonContent, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> headers, out HttpStatusCode statusCode)
        {
            var httpContent = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            if (headers != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, string> thisPair in headers)
                    httpContent.Headers.Add(thisPair.Key, thisPair.Value);
            }
            StringHttpResponse response = PerformHttpPutRequestWithErrorsReturned(uri, httpContent).Result;
            statusCode = response.HttpStatusCode;
            return response.Data;
        }

        /// <summary>
        /// Sends the string as form URL-encoded content; it is passed through unchanged, so the
        /// caller must already have encoded the key and value pairs.
        /// </summary>
        public static string PerformHttpPostRequestWithEncodedUrl(string uri, string urlContent,
            out HttpStatusCode statusCode)
        {
            var httpContent = new StringContent(urlContent, Encoding.UTF8, "application/x-www-form-urlencoded");
            return PerformHttpPostRequest(uri, httpContent, out statusCode);
        }

        /// <summary>
        /// Shared blocking POST sender: sleeps the simulated delay, waits on PostAsync, and returns
        /// the body only for a 2xx status, otherwise an empty string with the real status.
        /// </summary>
        private static string PerformHttpPostRequest(string uri, StringContent content, out HttpStatusCode statusCode)
        {
            var httpClient = HTTPClient;
            try
            {
                // The delay is slept before the request starts, so it does not count against the
                // client's 60-second timeout.
                if (SimulatedConnectionDelay > 0)
                    Thread.Sleep(SimulatedConnectionDelay);
                // Result wraps failures in AggregateException; the catch below treats that, the
                // timeout and any other failure alike.
                var response = httpClient.PostAsync(uri, content).Result;
                statusCode = response.StatusCode;
                if (response.IsSuccessStatusCode == true)
                {
                    string results = response.Content.ReadAsStringAsync().Result;
                    return results;
                }

                return String.Empty;
            }
            catch
            {
                // The out parameter must be assigned on every path, so every failure reports
                // RequestTimeout whatever its cause.
                statusCode = HttpStatusCode.RequestTimeout;
                return String.Empty;
            }
        }

        /// <summary>
        /// Blocking POST with a Bearer token; it follows the same success and failure rules as
        /// PerformHttpPostRequest.
        /// </summary>
        private static string PerformHttpPostRequestWithAuthorizationToken(string uri, StringContent content, string authorizationToken, out HttpStatusCode statusCode)
        {
            var httpClient = HTTPClient;
            try
            {
                if (SimulatedConnectionDelay > 0)
                    Thread.Sleep(SimulatedConnectionDelay);

                // The bearer token is set on this request only, so requests sent from other
                // threads during this call do not carry it.
                var request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = content };
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authorizationToken);

                var response = httpClient.SendAsync(request).Result;
                statusCode = response.StatusCode;

                if (response.IsSuccessStatusCode == true)
                {
                    string results = response.Content.ReadAsStringAsync().Result;
                    return results;
                }

                return String.Empty;
            }
            catch
            {
                statusCode = HttpStatusCode.RequestTimeout;
                return String.Empty;
            }
        }

        /// <summary>
        /// Async POST sender that returns the body and status for every HTTP reply, whether or not
        /// it succeeded.
        /// </summary>
        private static async Task<StringHttpResponse> PerformHttpPostRequestWithErrorsReturnedAsync(string uri, StringContent content)
        {
            var httpClient = HTTPClient;
            try
            {
                // Thread.Sleep runs before the first await, so the calling thread is blocked for
                // the delay even though the method is async.
                if (SimulatedConnectionDelay > 0)
                    Thread.Sleep(SimulatedConnectionDelay);
                var response = await httpClient.PostAsync(uri, content).ConfigureAwait(continueOnCapturedContext: false);
                return new StringHttpResponse(await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false), response.StatusCode); // this read the contents of the response into a string (JSON from server)
            }
            catch
            {
                // Only an exception reaches here; an HTTP error status is returned above with its
                // real code.
                return new StringHttpResponse(String.Empty, HttpStatusCode.RequestTimeout);
            }
        }

        /// <summary>
        /// Async PUT sender: the body is read only for a 2xx reply, otherwise Data is empty while
        /// the real status is kept.
        /// </summary>
        private static async Task<StringHttpResponse> PerformHttpPutRequestWithErrorsReturned(string uri, StringContent content)
        {
            var httpClient = HTTPClient;
            try
            {
                if (SimulatedConnectionDelay > 0)
                    Thread.Sleep(SimulatedConnectionDelay);
                var response = await httpClient.PutAsync(uri, content).ConfigureAwait(continueOnCapturedContext: false);
                return new StringHttpResponse((response.IsSuccessStatusCode == true
                    ? await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false)
                    : String.Empty), response.StatusCode);  // this read the contents of the response into a string (JSON from server)
            }
            catch
            {
                return new StringHttpResponse(String.Empty, HttpStatusCode.RequestTimeout);
            }
        }

        /// <summary>
        /// Async GET: a 2xx reply returns its body, any other status returns an empty body with
        /// that status, and an exception returns an empty body with RequestTimeout.
        /// </summary>
        public static async Task<StringHttpResponse> PerformHttpGetRequestAsync(string uri)
        {
            var httpClient = HTTPClient;
            try
            {
                if (SimulatedConnectionDelay > 0)
                    Thread.Sleep(SimulatedConnectionDelay);
                var response = await httpClient.GetAsync(uri).ConfigureAwait(continueOnCapturedContext: false);
                return new StringHttpResponse((response.IsSuccessStatusCode == true
                    ? await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false)
                    : String.Empty), response.StatusCode);  // this read the contents of the response into a string (JSON from server)
            }
            catch
            {
                return new StringHttpResponse(String.Empty, HttpStatusCode.RequestTimeout);
            }
        }

        /// <summary>
        /// Runs synchronously, waiting on SendAsync, and returns the finished response rather than
        /// a Task.
        /// </summary>
        public static StringHttpResponse PerformHttpGetRequestWithAuthorizationHeaderAsync(string uri, string authorizationToken)
        {
            var httpClient = HTTPClient;
            try
            { 
                if (SimulatedConnectionDelay > 0)
                    Thread.Sleep(SimulatedConnectionDelay);

                // Using a per-request message keeps the request disposed, and the token is set on
                // this request's own headers.
                using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authorizationToken);

                    var res = httpClient.SendAsync(request).Result;
                    String stringResponse = res.IsSuccessStatusCode == true
                        ? res.Content.ReadAsStringAsync().Result
                        : String.Empty;

                    return new StringHttpResponse(stringResponse, res.StatusCode);
                }
            }
            catch
            {
                // Here a failure gives null Data instead of an empty string, so callers must check
                // for null.
                return new StringHttpResponse(null, HttpStatusCode.RequestTimeout);
            }
        }

        /// <summary>
        /// Builds a PATCH request message by hand and sends it blocking; results follow the same
        /// rules as PerformHttpPostRequest.
        /// </summary>
        public static string PerformHttpPatchRequest(string uri, string jsonContent,
            out HttpStatusCode statusCode)
        {
            var httpContent = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            var method = new HttpMethod("PATCH");
            // An unparsable uri throws from the HttpRequestMessage constructor, which is outside
            // the try, so the exception reaches the caller instead of becoming RequestTimeout.
            var request = new HttpRequestMessage(method, uri)
            {
                Content = httpContent
            };
            var httpClient = HTTPClient;
            try
            {
                if (SimulatedConnectionDelay > 0)
                    Thread.Sleep(SimulatedConnectionDelay);
                var response = httpClient.SendAsync(request).Result;
                statusCode = response.StatusCode;
                if (response.IsSuccessStatusCode == true)
                {
                    string results = response.Content.ReadAsStringAsync().Result;
                    return results;
                }

                return String.Empty;
            }
            catch
            {
                statusCode = HttpStatusCode.RequestTimeout;
                return String.Empty;
            }
        }

        /// <summary>
        /// Blocking PUT built the same way as the PATCH request: a 2xx reply returns the body, and
        /// anything else returns an empty string with its status.
        /// </summary>
        public static string PerformHttpPutRequest(string uri, string jsonContent, out HttpStatusCode statusCode)
        {
            var httpContent = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            var method = new HttpMethod("PUT");
            var request = new HttpRequestMessage(method, uri)
            {
                Content = httpContent
            };
            var httpClient = HTTPClient;
            try
            {
                if (SimulatedConnectionDelay > 0)
                    Thread.Sleep(SimulatedConnectionDelay);
                var response = httpClient.SendAsync(request).Result;
                statusCode = response.StatusCode;
                if (response.IsSuccessStatusCode == true)
                {
                    string results = response.Content.ReadAsStringAsync().Result;
                    return results;
                }

                return String.Empty;
            }
            catch
            {
                statusCode = HttpStatusCode.RequestTimeout;
                return String.Empty;
            }
        }
    }
}
