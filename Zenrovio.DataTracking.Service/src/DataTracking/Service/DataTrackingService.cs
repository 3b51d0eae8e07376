using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Timers;
using Zenrovio.DataTracking.Service.Properties;
using Zenrovio.Inspire.Framework.GlobalResources;
using Timer = System.Timers.Timer;
namespace Zenrovio.DataTracking.Service;
/// <summary>
///     Windows service that uploads Inspire support files.
/// </summary>
public class DataTrackingService : System.ServiceProcess.ServiceBase
{
    private static string dataTrackingFileLocation;
    private System.ComponentModel.IContainer components;

    /// <summary>
    ///     Keeps track of when to run.
    /// </summary>
    private Timer timer;

    /// <summary>
    ///     Constructor.
    /// </summary>
    public DataTrackingService()
    {
        InitializeComponent();
    }

    /// <summary>
    ///     Called when the service is started.
    /// </summary>
    /// <param name="args"></param>
    protected override void OnStart(string[] args)
    {
        // The first upload run starts about 100 ms after start instead of waiting for the nightly
        // slot.
        ScheduleTimer(true);
    }

    /// <summary>
    ///     Called when the service stops.
    /// </summary>
    protected override void OnStop()
    {
        if (timer is not null)
        {
            timer.Stop();
        }
    }

    /// <summary>
    /// Only files last written before today are sent, so files still being written today are left
    /// for a later run.
    /// </summary>
    private static async Task SendFilesAsync()
    {
        if (Directory.Exists(DataTrackingFileLocation) == false)
        {
            return;
        }

        try
        {
            var fileNames = Directory.GetFiles(DataTrackingFileLocation);

            foreach (var fileName in fileNames)
            {
                // Compares local calendar dates, so a file written at 23:59 yesterday qualifies
                // just after midnight.
                if (File.GetLastWriteTime(fileName).Date < System.DateTime.Today)
                {
                    await SendFileAsync(fileName);
                }
            }
        }
        catch (System.Exception exception)
        {
            //Log the error returning the message
            Logger.Instance.LogException(exception, $"Sending files.");
            // Rethrown after logging; the caller is the timer handler, which still reschedules.
            throw;
        }
    }

    /// <summary>
    /// Errors for one file are logged and swallowed so the remaining files still get processed.
    /// </summary>
    private static async Task SendFileAsync(string fileName)
    {
        try
        {
            Logger.Instance.LogInformation("Preparing file " + fileName);

            var file = new FileInfo(fileName);

            FileInfo compressed;

            // Files ending in .gz are sent as they are, which also picks up archives left by
            // earlier failed uploads.
            if (file.Extension == ".gz")
            {
                Logger.Instance.LogInformation("File already compressed.  Uploading AS IS.");
                compressed = file;
            }
            else
            {
                compressed = Compress(file);
                Logger.Instance.LogInformation($"Compressing and uploading file as {compressed.Name}");
            }

            using var dataTrackingClient =
                new DataTrackingWebService(Settings
                    .Default.Zenrovio_DataTracking_Service_UpdaterWebService_LogUpdateActivity);

            if (await dataTrackingClient.UploadSupportFileAsync(compressed.FullName,
                    MachineInfo.IsZenrovioMachine()))
            {
                Logger.Instance.LogInformation($"Sent file {fileName} compressed as {compressed.Name}");

                Logger.Instance.LogInformation($"Deleting file {compressed.FullName}");

                // Deletes only the uploaded file. A compressed original was already deleted during
                // compression.
                compressed.Delete();
            }
            else
            {
                Logger.Instance.LogInformation($"Failed to send file {fileName}.  Compressed *.gz file remains behind.");
            }
        }
        catch (System.Exception exception)
        {
            Logger.Instance.LogException(exception, $"ERROR Sending file {fileName}");
        }
    }

    /// <summary>
    /// Writes name + ".gz" beside the source file and deletes the source afterwards, unless it is
    /// hidden and not compressed.
    /// </summary>
    private static FileInfo Compress(FileInfo fileToCompress)
    {
        var returnFile = fileToCompress;

        using (var originalFileStream = fileToCompress.OpenRead())
        {
            // Hidden files are not compressed. The original FileInfo is returned and the file is
            // kept so it is sent as it is.
            if (!((File.GetAttributes(fileToCompress.FullName) & FileAttributes.Hidden) ==
                  FileAttributes.Hidden) & fileToCompress.Extension != ".gz")
            {
                using (var compressedFileStream =
                    File.Create(fileToCompress.FullName + ".gz"))
                {
                    using var compressionStream =
                        new GZipStream(compressedFileStream, CompressionMode.Compress);

                    originalFileStream.CopyTo(compressionStream);

                    Console.WriteLine($@"Compressed {fileToCompress.Name} from {fileToCompress.Length} to {
                            compressedFileStream.Length} bytes.");
                }

                returnFile = new FileInfo(fileToCompress.FullName + ".gz");
            }
        }

        // The read stream is closed by this point, so the delete is not blocked by this process's
        // own handle.
        if (returnFile != fileToCompress)
        {
            fileToCompress.Delete();
        }

        return returnFile;
    }

    /// <summary>
    ///     Gets support file upload path.
    /// </summary>
    private static string DataTrackingFileLocation
    {
        get
        {
            // Built once from the common application data folder plus the relative setting, then
            // cached for the life of the process.
            if (string.IsNullOrEmpty(dataTrackingFileLocation))
            {
                dataTrackingFileLocation = Path.Combine(
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                    Settings.Default.DataTrackingRelativeFileLocation);
                Logger.Instance.LogInformation("Files location = " + dataTrackingFileLocation);
            }

            return dataTrackingFileLocation;
        }
    }

    /// <summary>
    ///     Schedules the timer.
    /// </summary>
    private void ScheduleTimer(bool immediately)
    {
        if (timer is null)
        {
            //Every 24 hours by default.
            timer = new Timer();
            timer.Stop();

            // Single shot: each run schedules the next one after it finishes, so two runs never
            // overlap.
            timer.AutoReset = false;
            timer.Enabled = true;
            timer.Elapsed += timer_Elapsed;
        }

        if (immediately)
        {
            timer.Interval = 100.0;
        }
        else
        {
            // Example: a run at 00:30 picks a time between 01:00 and 02:00 the next day. That
            // spread keeps all machines from connecting at once.
            var random = new Random();
            //Add between one and two hours to the interval so that not all devices are connecting at once.
            var target = System.DateTime.Today + System.TimeSpan.FromDays(1) +
                   System.TimeSpan.FromMinutes(random.Next(60, 120));

            timer.Interval = (target - System.DateTime.Now).TotalMilliseconds;
            Logger.Instance.LogInformation("Set timer for " + target.ToShortDateString() + " " +
                                           target.ToShortTimeString());
        }


        timer.Start();
    }

    /// <summary>
    ///     Handles timer events, wrapper for task-based event handlers.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        // Fire and forget: the handler cannot await, so an exception from the task is not observed
        // here.
        _ = TimerElapsedAsync(sender, e);
    }

    /// <summary>
    ///     Handles timer events and does work.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    private async Task TimerElapsedAsync(object sender, ElapsedEventArgs e)
    {
        Logger.Instance.LogInformation("Timer elapsed at " + System.DateTime.Now.ToShortDateString() + " " +
                                       System.DateTime.Now.ToShortTimeString());
        try
        {
            await SendFilesAsync();
        }
        finally
        {
            // Runs even if SendFilesAsync throws, so further runs are always scheduled.
            ScheduleTimer(false);
        }
    }

    /// <summary>
    ///     Clean up any resources being used.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components is not null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        ServiceName = "Inspire Support Service";
    }

    #endregion
}
