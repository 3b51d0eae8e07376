/*
 * Drives the compiled data-tracking service end to end. The static constructor copies its
 * executable into a temporary folder. Serve starts a loopback HttpListener on a free port, points
 * the service configuration at it, records each multipart upload and replies with queued answers.
 * RunOnce starts the service under mono-service, waits until the test's condition holds, then ends
 * it with a signal and expects exit code 0. Tests seed the shared support-file folder with files
 * dated today or earlier, then check what arrives, in what form, and which files remain. The last
 * test calls the upload client directly against the same server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Zenrovio.DataTracking.Service;

// The service runs under mono-service, as the README starts it, from a folder of its own whose configuration file
// points it at an upload server that the test runs on the loopback interface. It reads the support files from its
// default folder under the common application data folder (/usr/share under Mono: the tests run as root).
public class DataTrackingServiceTests : IDisposable
{
    // One received upload: its form fields (the file's bytes as text in Latin-1) and file name.
    class Upload
    {
        /// <summary>
        /// Maps field name to value; a later part with the same name overwrites an earlier one.
        /// </summary>
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        /// <summary>
        /// The part's file name joined by "@" to the request path, so one assertion checks both.
        /// </summary>
        public string FileName;
    }

    /// <summary>
    /// Code page 28591 maps each byte to one character and back, so gzip data read as text survives
    /// and Gunzip can recover the exact bytes.
    /// </summary>
    static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
    static readonly string InspireOS = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zenrovio Laboratories", "InspireOS");
    static readonly string Folder = Path.Combine(InspireOS, "SupportFiles");
    static readonly string ServiceFolder = Path.Combine(Path.GetTempPath(), "DataTrackingServiceTests");
    /// <summary>
    /// Field initializers run before the constructor creates the folders, so these record whether
    /// the test made them, and Dispose removes only those.
    /// </summary>
    readonly bool madeInspireOS = !Directory.Exists(InspireOS);
    readonly bool madeFolder = !Directory.Exists(Folder);

    static DataTrackingServiceTests()
    {
        // Clears anything an earlier test run left behind, since File.Copy fails on an existing
        // file.
        if (Directory.Exists(ServiceFolder)) Directory.Delete(ServiceFolder, true);
        Directory.CreateDirectory(ServiceFolder);
        // The service program with a configuration of its own beside it; its libraries are found beside the tests.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Zenrovio.DataTracking.Service.exe"),
            Path.Combine(ServiceFolder, "Zenrovio.DataTracking.Service.exe"));
    }

    public DataTrackingServiceTests()
    {
        // Tests share this folder, so they rely on xUnit running the tests of one class one at a
        // time.
        Directory.CreateDirectory(Folder);
    }

    public void Dispose()
    {
        // Deletes recursively, taking any support files left by the test with it; folders that
        // already existed are left in place.
        if (madeFolder) Directory.Delete(Folder, true);
        if (madeInspireOS) Directory.Delete(InspireOS, true);
    }

    // The service's configuration file: the upload server's address.
    static void Configure(string server)
    {
        // The settings section whose single setting holds the server's base URL.
        const string section = "Zenrovio.DataTracking.Service.Properties.Settings";
        File.WriteAllText(Path.Combine(ServiceFolder, "Zenrovio.DataTracking.Service.exe.config"),
            "<configuration><configSections>" +
            "<sectionGroup name=\"applicationSettings\" type=\"System.Configuration.ApplicationSettingsGroup, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\">" +
            "<section name=\"" + section + "\" type=\"System.Configuration.ClientSettingsSection, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" />" +
            "</sectionGroup></configSections>" +
            "<applicationSettings><" + section + "><setting name=\"Zenrovio_DataTracking_Service_UpdaterWebService_LogUpdateActivity\" serializeAs=\"String\"><value>" + server +
            "</value></setting></" + section + "></applicationSettings></configuration>");
    }

    // Serves uploads with the given answers in turn (status code, body) and records what came in.
    static List<Upload> Serve(Queue<Tuple<int, string>> answers, out HttpListener listener, out string server)
    {
        int port;
        // Binding port 0 lets the system pick a free port, which is then released for HttpListener
        // to take.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // The base URL has no trailing slash; the request path of each upload shows up in
        // Upload.FileName.
        server = "http://127.0.0.1:" + port;
        // Rewritten before every run, so each RunOnce sees the current server.
        Configure(server);
        var uploads = new List<Upload>();
        var l = listener;
        // Each request takes one answer, and the loop ends once the queue is empty, so a request
        // beyond the queued answers is never answered; the task is not awaited.
        Task.Run(async () =>
        {
            while (answers.Count > 0)
            {
                HttpListenerContext context = await l.GetContextAsync();
                // multipart/form-data: parts between "--boundary" lines, headers, a blank line, the value.
                string boundary = "--" + context.Request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
                string body = new StreamReader(context.Request.InputStream, Latin1).ReadToEnd();
                var upload = new Upload();
                // Skip(1) drops the text before the first boundary, and the filter drops the
                // closing "--" tail.
                foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None).Skip(1).Where(p => !p.StartsWith("--")))
                {
                    // The headers end at the first blank line.
                    int split = part.IndexOf("\r\n\r\n");
                    string headers = part.Substring(0, split);
                    // Takes the text after the first "name=" up to ";" or a line end, which is the
                    // field name as long as name comes before filename.
                    string name = headers.Split(new[] { "name=" }, StringSplitOptions.None)[1].Split(';', '\r')[0].Trim('"');
                    // The value runs from after the blank line to just before the CRLF that
                    // precedes the next boundary. For a 50-character part with the blank line at
                    // 40, that is 4 characters starting at index 44.
                    upload.Fields[name] = part.Substring(split + 4, part.Length - split - 6);
                    if (name == "supportFile") upload.FileName = headers.Split(new[] { "filename=" }, StringSplitOptions.None)[1].Split(';', '\r')[0].Trim('"') + "@" + context.Request.Url.AbsolutePath;
                }
                // The upload is added only after all its fields are parsed, so a test that sees
                // the count can read them.
                lock (uploads) uploads.Add(upload);
                // Each answer is dequeued after its request has been read, so answers go out in
                // queue order.
                Tuple<int, string> answer = answers.Dequeue();
                context.Response.StatusCode = answer.Item1;
                byte[] reply = Encoding.UTF8.GetBytes(answer.Item2);
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        });
        return uploads;
    }

    /// <summary>
    /// The last-write time decides whether a run picks the file up, as the tests show with files
    /// from today and from earlier days.
    /// </summary>
    static string Write(string name, string text, DateTime written)
    {
        string path = Path.Combine(Folder, name);
        File.WriteAllText(path, text);
        File.SetLastWriteTime(path, written);
        return path;
    }

    static void RunOnce(Func<bool> done)
    {
        // A lock file unique to each run, passed to mono-service with -l.
        string lockFile = Path.Combine(ServiceFolder, Guid.NewGuid().ToString("N") + ".lock");
        var info = new ProcessStartInfo("mono-service", "--no-daemon -l:" + lockFile + " \"" + Path.Combine(ServiceFolder, "Zenrovio.DataTracking.Service.exe") + "\"") { UseShellExecute = false };
        // MONO_IOMAP turns on Mono's path mapping, and MONO_PATH lets the copied executable load
        // its assemblies from the test folder.
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        info.EnvironmentVariables["MONO_PATH"] = AppDomain.CurrentDomain.BaseDirectory;
        using (Process service = Process.Start(info))
        {
            try
            {
                // Polls every 50 ms for up to 30 s until the condition holds or the process exits.
                var clock = Stopwatch.StartNew();
                while (!done() && !service.HasExited && clock.Elapsed < TimeSpan.FromSeconds(30)) Thread.Sleep(50);
                // The loop also ends if the process exits, and that case fails here.
                Assert.False(service.HasExited, "the service did not stay up");
                // Leave time for the file work that follows the server's answer.
                Thread.Sleep(500);
                // Ending the service (its OnStop stops the timer) ends the process.
                Process.Start("kill", service.Id.ToString()).WaitForExit();
                // kill sends its default signal, so the service can stop in order, and the zero
                // exit code confirms that it did.
                Assert.True(service.WaitForExit(30000));
                Assert.Equal(0, service.ExitCode);
            }
            finally
            {
                // Forces an end only when the orderly stop did not happen or an assertion threw
                // earlier.
                if (!service.HasExited) service.Kill();
                File.Delete(lockFile);
            }
        }
    }

    /// <summary>
    /// Reverses the Latin-1 reading: the text becomes the exact upload bytes, which are
    /// decompressed and read back as text.
    /// </summary>
    static string Gunzip(string latin1)
    {
        using (var zip = new GZipStream(new MemoryStream(Latin1.GetBytes(latin1)), CompressionMode.Decompress))
        using (var reader = new StreamReader(zip))
            return reader.ReadToEnd();
    }

    [Fact]
    public void StartedServiceUploadsEarlierSupportFilesCompressedAndDeletesThem()
    {
        // Noon yesterday counts as an earlier day; the second file, written now, counts as today.
        string old = Write("support.log", "line 1\nline 2\n", DateTime.Today.AddDays(-1).AddHours(12));
        string current = Write("today.log", "still being written", DateTime.Now);
        HttpListener listener;
        // A single answer of 200 with body "true" accepts the upload.
        List<Upload> uploads = Serve(new Queue<Tuple<int, string>>(new[] { Tuple.Create(200, "true") }), out listener, out _);
        try
        {
            RunOnce(() => uploads.Count == 1);

            Upload upload = uploads.Single();
            // The file goes to the upload path as a .gz named after the original.
            Assert.Equal("support.log.gz@/supportfiles/uploadsupportfile", upload.FileName);
            Assert.Equal("line 1\nline 2\n", Gunzip(upload.Fields["supportFile"]));
            // The key field holds a GUID, and the machine flag is False when the service sends the
            // file.
            Assert.True(Guid.TryParse(upload.Fields["key"], out _));
            Assert.Equal(bool.FalseString, upload.Fields["isZenrovioMachine"]);
            // Acceptance removes both the original and its archive.
            Assert.False(File.Exists(old));
            Assert.False(File.Exists(old + ".gz"));
            // A file written today is left for a later run.
            Assert.True(File.Exists(current));
        }
        finally
        {
            listener.Stop();
            // Removes the file from today, which the service left in place.
            File.Delete(current);
        }
    }

    [Fact]
    public void ARefusedUploadKeepsTheArchiveWhichTheNextRunSendsAsItIs()
    {
        // Dated two days back, so the first run takes it.
        string old = Write("refused.log", "refused once", DateTime.Today.AddDays(-2));
        HttpListener listener;
        // The server fails the first run, then accepts.
        List<Upload> uploads = Serve(new Queue<Tuple<int, string>>(new[] { Tuple.Create(500, "busy"), Tuple.Create(200, "true") }), out listener, out _);
        try
        {
            // In the first run the server answers 500.
            RunOnce(() => uploads.Count == 1);
            // The original is already replaced by its archive, and the refusal leaves the archive
            // in place.
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(old + ".gz"));
            // The first run wrote the archive today, so it is backdated to yesterday for the next
            // run to take it.
            File.SetLastWriteTime(old + ".gz", DateTime.Today.AddDays(-1));

            RunOnce(() => uploads.Count == 2);
            // The archive goes under its own name and needs only one Gunzip, so it was not
            // compressed again.
            Assert.Equal("refused.log.gz@/supportfiles/uploadsupportfile", uploads[1].FileName);
            Assert.Equal("refused once", Gunzip(uploads[1].Fields["supportFile"]));
            Assert.False(File.Exists(old + ".gz"));
        }
        finally
        {
            listener.Stop();
        }
    }

    // A hidden support file is not compressed: it is sent as it is and removed once the server has it.
    [Fact]
    public void AHiddenSupportFileIsSentAsItIsAndThenRemoved()
    {
        // The leading dot makes the file hidden.
        string hidden = Write(".hidden.log", "hidden line", DateTime.Today.AddDays(-1));
        HttpListener listener;
        List<Upload> uploads = Serve(new Queue<Tuple<int, string>>(new[] { Tuple.Create(200, "true") }), out listener, out _);
        try
        {
            RunOnce(() => uploads.Count == 1);

            Upload upload = uploads.Single();
            Assert.Equal(".hidden.log@/supportfiles/uploadsupportfile", upload.FileName);
            Assert.Equal("hidden line", upload.Fields["supportFile"]);
            Assert.False(File.Exists(hidden));
        }
        finally
        {
            listener.Stop();
            File.Delete(hidden);
        }
    }

    [Fact]
    public async Task AnswerOtherThanTrueIsNotAcceptedAndAMissingFileIsAnError()
    {
        // Today's date does not matter here, because the client is called directly, without the
        // service.
        string old = Write("answer.gz", "x", DateTime.Today);
        HttpListener listener;
        string server;
        List<Upload> uploads = Serve(new Queue<Tuple<int, string>>(new[] { Tuple.Create(200, "false") }), out listener, out server);
        try
        {
            // The client is given the server's base URL directly.
            using (var client = new DataTrackingWebService(server))
            {
                // A 200 answer whose body is "false" counts as not accepted; the second argument,
                // true, is sent as the machine flag.
                Assert.False(await client.UploadSupportFileAsync(old, true));
                Assert.Equal(bool.TrueString, uploads.Single().Fields["isZenrovioMachine"]);
                // Only one answer was queued, so the serving loop has already ended; the missing
                // file is reported as FileNotFoundException.
                await Assert.ThrowsAsync<FileNotFoundException>(() => client.UploadSupportFileAsync(old + ".missing", false));
            }
        }
        finally
        {
            listener.Stop();
            File.Delete(old);
        }
    }
}
