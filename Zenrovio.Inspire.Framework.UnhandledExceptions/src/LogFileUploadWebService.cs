/*
 * Uploads one log file to a web service as a multipart form together with the report details, and
 * returns the service's reply as an UploadResult. A caller creates an instance, awaits
 * UploadLogFileAsync and disposes it, which also disposes the HttpClient it owns. The base address
 * comes from the LogFileUploadUrlOverride setting when set, or otherwise from a built-in default.
 * Failures surface as exceptions rather than as a false result.
 */
using Newtonsoft.Json;
using Zenrovio.Hia.Audiology;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public class LogFileUploadWebService : IDisposable
    {
        #region Private Fields
        private readonly HttpClient _httpClient;
        private bool _disposed = false;
        /// <summary>
        /// Sent as the key form field on every upload.
        /// </summary>
        private static readonly Guid API_KEY = new Guid("00000000-0000-0000-0000-000000000000");
        private static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate
        };
        #endregion

        #region Constructor
        public LogFileUploadWebService()
        {
            _httpClient = new HttpClient();
            // Requests carry Expect: 100-continue, so the client waits for the server's go-ahead
            // before it sends the form body.
            _httpClient.DefaultRequestHeaders.ExpectContinue = true;
        }
        #endregion

        #region Private Methods        
        private string GetBaseUrl()
        {
            // An empty or missing override falls back to the default address.
            var logFileUploadUrl = SDKAppSettings.GetAppSettingFromAnywhere("LogFileUploadUrlOverride");
            return string.IsNullOrEmpty(logFileUploadUrl) ? "https://logupload.example" : logFileUploadUrl;
        }
        #endregion

        #region Public Methods        
        public async Task<UploadResult> UploadLogFileAsync(
            string filePath,
            string application,
            string country,
            string targetAudience,
            string locale,
            string applicationVersion,
            bool isZenrovioMachine,
            string description,
            string contactName,
            string emailOrPhone,
            string accountNumber,
            bool contactMe)
        {
            // Checked before any content is built, so a missing file throws without sending a
            // request.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("File not found: " + filePath);
            }

            using (var content = new MultipartFormDataContent())
            {
                // Every field is added even when its value is null, since null becomes an empty
                // string.
                SafeAddStringContent(content.Add, API_KEY.ToString(), "key");
                SafeAddStringContent(content.Add, application, "application");
                SafeAddStringContent(content.Add, country, "country");
                SafeAddStringContent(content.Add, targetAudience, "targetAudience");
                SafeAddStringContent(content.Add, locale, "locale");
                SafeAddStringContent(content.Add, applicationVersion, "applicationVersion");
                // bool.ToString sends True or False.
                SafeAddStringContent(content.Add, isZenrovioMachine.ToString(), "isZenrovioMachine");
                SafeAddStringContent(content.Add, description, "description");
                SafeAddStringContent(content.Add, contactName, "contactName");
                SafeAddStringContent(content.Add, emailOrPhone, "emailOrPhone");
                SafeAddStringContent(content.Add, accountNumber, "accountNumber");
                SafeAddStringContent(content.Add, contactMe.ToString(), "contactMe");

                // The whole file is read into memory and sent as application/octet-stream in the
                // logFile field, under its bare file name.
                var fileBytes = File.ReadAllBytes(filePath);
                var fileContent = new ByteArrayContent(fileBytes);
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                content.Add(fileContent, "logFile", Path.GetFileName(filePath));

                // The endpoint path is appended directly to the base address.
                var response = await _httpClient.PostAsync(GetBaseUrl() + "/fittinglogfile/uploadlogfileandretrievecode", content);
                // The body is read before the status check, so the error message can include it.
                var json = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException($"Upload failed: {response.StatusCode} - {json}");
                }

                var uploadedResult = JsonConvert.DeserializeObject<UploadResult>(json, _jsonSerializerSettings);
                // A null result, such as from a response body of null, throws instead of returning
                // null.
                return uploadedResult ?? throw new InvalidOperationException("Failed to deserialize upload response");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Only the first call with disposing true disposes the client; _disposed is set even when
        /// disposing is false.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                _httpClient?.Dispose();
            }
            _disposed = true;
        }
        #endregion

        #region Private Methods
        private void SafeAddStringContent(Action<StringContent, string> add, string content, string name)
        {
            add(new StringContent(content ?? string.Empty), name);
        }
        #endregion
    }

    /// <summary>
    /// The reply body of an upload; RetrievalCode starts as an empty string rather than null.
    /// </summary>
    public class UploadResult
    {
        public bool Success { get; set; }
        public string RetrievalCode { get; set; } = string.Empty;
    }
}
