/*
 * Holds one lazily made logger whose constructor reads the switch once and creates the log file
 * only if the switch is on then, truncating any earlier file. Log checks the switch on every call
 * but writes only when that file exists. Turning the switch on later therefore writes nothing, and
 * if the file could not be opened, every message is dropped silently.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Zenrovio.WirelessProgrammerSDK.Logging
{
    /// <summary>
    /// The SDK's event message log. Messages are written only when the
    /// "WirelessProgrammerSDKEventMessagesSwitch" switch is on (from the application configuration),
    /// to WirelessProgrammerSDK.log in the user's documents folder.
    /// </summary>
    public class Logger
    {
        BooleanSwitch eventMessagesSwitch;
        TextWriterTraceListener logFileListener;

        private static Logger _Instance = null;
        public static Logger Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new Logger();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the path and the timer are ready
        /// when CreateLogFile uses them.
        /// </summary>
        string LogFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        string LogFileName = "WirelessProgrammerSDK.log";

        /// <summary>
        /// Started when the logger is made; each entry is stamped with the milliseconds since then.
        /// </summary>
        Stopwatch m_Timer = Stopwatch.StartNew();

        private Logger()
        {
            eventMessagesSwitch = new BooleanSwitch("WirelessProgrammerSDKEventMessagesSwitch", "WirelessProgrammerSDK Event Messages Logging");

            if (eventMessagesSwitch.Enabled == true)
            {
                CreateLogFile();
            }
        }

        public void Log(string className, string eventName, string message)
        {
            if (eventMessagesSwitch.Enabled == true)
            {
                this.LogMessage(className, eventName, message);
            }
        }

        private void CreateLogFile()
        {
            try
            {
                FileStream logFileStream = new FileStream(Path.Combine(LogFilePath, LogFileName), FileMode.Create);
                logFileListener = new TextWriterTraceListener(logFileStream);
            }
            catch (Exception)
            {
                //rather eat the exception thrown and don't tell the user something went wrong
            }
        }

        private void LogMessage(string className, string eventName, string message)
        {
            if (logFileListener != null)
            {
                logFileListener.Write("[" + m_Timer.ElapsedMilliseconds + "]:");
                // The two-argument WriteLine puts the category first, so a line reads like
                // "[123]:StarcomCommandRequestInfo.ParseResponse: text". Flush sends each entry to
                // the file at once.
                logFileListener.WriteLine(message, className + "." + eventName);
                logFileListener.Flush();
            }
        }
    }
}
