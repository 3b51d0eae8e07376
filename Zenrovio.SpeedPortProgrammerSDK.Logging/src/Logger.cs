/*
 * Writes timestamped diagnostic lines for the SDK to one log file through a single shared instance
 * created on first use. Two switches gate the output. A trace level chooses how much of an
 * exception chain is written, and an on/off switch governs plain and byte-array messages. The file
 * opens when either switch is on at construction or is later turned on through a setter; if
 * opening fails, the listener stays null and writes are silently skipped. Every write passes
 * through LogMessage, which adds the counter reading in milliseconds and flushes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Globalization;

namespace Zenrovio.SpeedPortProgrammerSDK.Logging
{
    public class Logger
    {
        TraceSwitch exceptionsSwitch;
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

        string LogFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// The name already carries its leading backslash, so plain concatenation with the Personal
        /// folder forms the full path.
        /// </summary>
        string LogFileName = "\\SpeedPortProgrammerSDK.log";

        HiPerfTimer m_Timer = new HiPerfTimer();


        private Logger()
        {
            exceptionsSwitch = new TraceSwitch("SpeedPortProgrammerSDKExceptionsSwitch", "SpeedPortProgrammerSDK Exceptions Logging");
            eventMessagesSwitch = new BooleanSwitch("SpeedPortProgrammerSDKEventMessagesSwitch", "SpeedPortProgrammerSDK Event Messages Logging");

            // The initial switch values come from the switch names in the application
            // configuration; a file is created here only if either switch starts out on.
            if ((exceptionsSwitch.Level != TraceLevel.Off) || (eventMessagesSwitch.Enabled == true))
            {
                CreateLogFile();
            }
        }

        /// <summary>
        /// Verbose writes Exception.ToString; Info writes source and message for each nested
        /// exception; Warning and Error write messages only; Off writes nothing.
        /// </summary>
        public void Log(string className, string eventName, Exception ex)
        {
            if (logFileListener != null)
            {
                string exceptionStr = string.Empty;

                if (exceptionsSwitch.Level == TraceLevel.Verbose)
                {
                    exceptionStr = GetExceptionString(ex, ExceptionFormat.Full);
                    this.LogMessage(className, eventName, exceptionStr);
                }
                else if (exceptionsSwitch.Level == TraceLevel.Info)
                {
                    exceptionStr = GetExceptionString(ex, ExceptionFormat.SourceAndMessage);
                    this.LogMessage(className, eventName, exceptionStr);
                }
                else if( (exceptionsSwitch.Level == TraceLevel.Warning) || (exceptionsSwitch.Level == TraceLevel.Error))
                {
                    exceptionStr = GetExceptionString(ex, ExceptionFormat.Message);
                    this.LogMessage(className, eventName, exceptionStr);
                }
            }
        }

        /// <summary>
        /// Only the switch is checked here; LogMessage drops the line when no file is open.
        /// </summary>
        public void Log(string className, string eventName, string message)
        {
            if (eventMessagesSwitch.Enabled == true)
            {
                this.LogMessage(className, eventName, message);
            }
        }
        /// <summary>
        /// Reads dataLength bytes from data, so dataLength must not exceed the array length. Length
        /// 3 with 0x01, 0xAB, 0x10 logs 'Length -&gt; 3 Data -&gt; 0x01,AB,10', and length 0 logs
        /// 'Data -&gt; 0x' with nothing after it.
        /// </summary>
        public void LogArray(string className, string eventName, int dataLength, byte[] data)
        {
            if (logFileListener != null)
            {
                string dataStr = string.Empty;
                int i = 0;
                       
                if (eventMessagesSwitch.Enabled == true)
                {
                    for (i = 0; i < dataLength; i++)
                    {
                        dataStr += data[i].ToString("X2", CultureInfo.InvariantCulture);
                        if (i != (dataLength - 1))
                        {
                            dataStr += ",";
                        }
                    }

                    this.LogMessage(className, eventName, "Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + dataStr);
                }
            }
        }

        /// <summary>
        /// Turning a level on opens the file if none is open; setting Off leaves an already open
        /// file in place.
        /// </summary>
        public void SetExceptionLoggingLevel(TraceLevel Level)
        {
            exceptionsSwitch.Level = Level;
            if ((logFileListener == null) && (Level != TraceLevel.Off))
            {
                CreateLogFile();
            }
        }
        public void SetMessageEventLevel(bool Enable)
        {
            if (Enable == true)
            {
                eventMessagesSwitch.Enabled = true;
                if (logFileListener == null)
                {
                    CreateLogFile();
                }
            }
            else
            {
                eventMessagesSwitch.Enabled = false;
            }
        }

        public bool LoggingEnabled()
        {
            bool bLoggingEnabled = false;
            if ((eventMessagesSwitch.Enabled == true) || (exceptionsSwitch.Level != TraceLevel.Off))
            {
                bLoggingEnabled = true;
            }
            return bLoggingEnabled;
        }

        private void CreateLogFile()
        {
            string filename = LogFilePath;
            filename += LogFileName;

            try
            {
                // FileMode.Create overwrites any existing log, so each new listener starts an
                // empty file.
                FileStream logFileStream = new FileStream(filename, FileMode.Create);
                logFileListener = new TextWriterTraceListener(logFileStream);
            }
            catch(Exception)
            {
                //rather eat the exception thrown and don't tell the user something went wrong
            }
        }

        private void LogMessage(string className, string eventName, string message)
        {
            if (logFileListener != null)
            {
                // The prefix is the absolute counter reading in whole milliseconds, not the time
                // since the logger was created.
                logFileListener.Write("[" + m_Timer.SnapShotInWholeMs + "]:");
                // The two-argument WriteLine puts the category first, giving lines such as
                // '[123456]:Class.Event: text'; flushing keeps the file current after each entry.
                logFileListener.WriteLine(message, className + "." + eventName);
                logFileListener.Flush();
            }
        }
        private enum ExceptionFormat
        {
            Full, SourceAndMessage, Message
        };
        private string GetExceptionString(Exception ex, ExceptionFormat ef)
        {
            string messageStr = string.Empty;
            string exceptionStr = string.Empty;

            if (ef == ExceptionFormat.Full)
            {
                exceptionStr = ex.ToString();
                return exceptionStr;
            }

            // The inner chain is formatted first and appended after the outer text on a new line,
            // so an outer 'A' wrapping 'B' in Message format yields 'Message = A' and then
            // 'Message = B'.
            if (ex.InnerException != null)
            {
                messageStr = GetExceptionString(ex.InnerException, ef);
            }

            if (ef == ExceptionFormat.SourceAndMessage)
            {
                string Source = "Source = Null";
                string Message = "Message = Null";
                if (ex.Source != null)
                {
                    Source = "Source = " + ex.Source.ToString();
                }
                if (ex.Message != null)
                {
                    Message = "Message = " + ex.Message.ToString();
                }

                exceptionStr = Source + ", " + Message;
            }
            else if (ef == ExceptionFormat.Message)
            {
                string Message = "Message = Null";

                if (ex.Message != null)
                {
                    Message = "Message = " + ex.Message.ToString();
                }
                exceptionStr = Message;
            }

            if (string.IsNullOrEmpty(messageStr))
            {
                return exceptionStr;
            }
            return exceptionStr + Environment.NewLine + messageStr;
        }
    }
}
