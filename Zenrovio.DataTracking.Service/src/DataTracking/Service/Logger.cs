using System;
using System.Diagnostics;
using Zenrovio.DataTracking.Service.Properties;
namespace Zenrovio.DataTracking.Service;
/// <summary>
///     Wrapper around event log logging provider.
/// </summary>
public class Logger
{
    /// <summary>
    /// The instance is created lazily on first use, with no locking.
    /// </summary>
    private static Logger instance;

    /// <summary>
    ///     Log for this service.
    /// </summary>
    private readonly EventLog eventLog;

    /// <summary>
    ///     The Constructor.
    /// </summary>
    private Logger()
    {
        // Create Add event source and log.
        if (!EventLog.SourceExists(sourceName))
        {
            // Creating an event source needs administrative rights, so the first log call fails
            // when the process does not have them.
            EventLog.CreateEventSource(sourceName, "Application");
        }

        eventLog = new EventLog();

        eventLog.Source = sourceName;
    }

    /// <summary>
    ///     A constant name for this service.
    /// </summary>
    private string sourceName = Settings.Default.ServiceName;

    /// <summary>
    ///     Singleton pattern called to get this object's only instance.
    /// </summary>
    public static Logger Instance
    {
        get
        {
            if (instance is null)
            {
                instance = new Logger();
            }

            return instance;
        }
    }

    /// <summary>
    ///     Logs an exception.
    /// </summary>
    /// <param name="exception"></param>
    /// <param name="message"></param>
    public void LogException(Exception exception, string message)
    {
        message += Environment.NewLine + GetExceptionText(exception);

        eventLog.WriteEntry(message, EventLogEntryType.Error);
    }

    /// <summary>
    ///     Logs informational item.
    /// </summary>
    /// <param name="message"></param>
    public void LogInformation(string message)
    {
        eventLog.WriteEntry(message, EventLogEntryType.Information);
    }

    private static string GetExceptionText(Exception exception)
    {
        // Example output: "System.IO.IOException: msg", a newline, the stack trace, then two
        // blank-line newlines.
        return string.Format("{0}: {1}{2}{3}{2}{2}",
            exception.GetType().ToString(),
            exception.Message,
            Environment.NewLine,
            exception.StackTrace);
    }
}
