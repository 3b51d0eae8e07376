/*
 * Posts an already serialized statistics JSON string to a fixed HTTPS endpoint.
 */
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Telriria.Programmer.Core.StatisticsCollector
{
    #region Stat sender
    internal sealed class StatsSender
    {
        /// <summary>
        /// Stats endpoint
        /// </summary>
        string _statEndpoint = "https://stats-api.example/prod/stats";

        /// <summary>
        /// One HttpClient shared by every call on this instance.
        /// </summary>
        private readonly HttpClient client = new HttpClient();

        /// <summary>
        /// The text is sent as UTF-8 with content type application/json; a non-success status
        /// throws HttpRequestException to the caller.
        /// </summary>
        public async Task SendStatistics(string serializedObject)
        {
            StringContent content = new StringContent(serializedObject, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(_statEndpoint, content).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
        }
    }
    #endregion
}
