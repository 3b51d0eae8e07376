/*
 * Uploads one support file to a web service as a multipart form post and reads the reply as a
 * yes-or-no result. One HttpClient, created in the constructor, serves every upload on an instance
 * until Dispose releases it.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
namespace Zenrovio.DataTracking.Service;
public class DataTrackingWebService : IDisposable
{
    private readonly HttpClient _httpClient;
    private readonly string _baseUrl;
    private bool _disposed;
    /// <summary>
    /// Sent as the "key" form field of every upload.
    /// </summary>
    private static readonly Guid API_KEY = new Guid("A1B2C3D4-E5F6-7890-ABCD-EF1234567890");
    private static readonly JsonSerializerSettings _jsonSerializerSettings = new()
    {
        DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate
    };
    public DataTrackingWebService(string baseUrl)
    {
        _baseUrl = baseUrl;
        _httpClient = new HttpClient();
        // Sends an Expect: 100-continue header, so the server can refuse a post before the file
        // body follows.
        _httpClient.DefaultRequestHeaders.ExpectContinue = true;
    }
    public async Task<bool> UploadSupportFileAsync(string filePath, bool isZenrovioMachine)
    {
        // A missing file throws before any request is built.
        if (System.IO.File.Exists(filePath) == false)
        {
            throw new System.IO.FileNotFoundException($"File not found: {filePath}");
        }
        using var content = new MultipartFormDataContent();
        content.Add(new StringContent(API_KEY.ToString()), "key");
        content.Add(new StringContent(isZenrovioMachine.ToString()), "isZenrovioMachine");
        // Add file
        var fileContent = new ByteArrayContent(System.IO.File.ReadAllBytes(filePath));
        fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
        content.Add(fileContent, "supportFile", System.IO.Path.GetFileName(filePath));
        var response = await _httpClient.PostAsync($"{_baseUrl}/supportfiles/uploadsupportfile", content);
        var responseContent = await response.Content.ReadAsStringAsync();
        // An error status throws with the status and the reply body. A success body such as true
        // is parsed as JSON into the returned bool.
        if (response.IsSuccessStatusCode == false)
        {
            throw new HttpRequestException($"Upload failed: {response.StatusCode} - {responseContent}");
        }
        return JsonConvert.DeserializeObject<bool>(responseContent, _jsonSerializerSettings);
    }
    
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed && disposing)
        {
            _httpClient?.Dispose();
        }
        // This is set even when disposing is false, so a later Dispose(true) skips releasing the
        // client.
        _disposed = true;
    }
}
