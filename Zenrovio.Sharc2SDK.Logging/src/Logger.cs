using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Globalization;

namespace Zenrovio.Sharc2SDK.Logging
{
    /// <summary>
    /// Class to log exceptions and events to a file.
    /// </summary>
    public partial class Logger
    {
        /// <summary>
        /// Exception detail level; its switch name can also be set from application configuration,
        /// and it decides both whether the log file is opened and how much of each exception is
        /// written.
        /// </summary>
        TraceSwitch exceptionsSwitch;
        BooleanSwitch eventMessagesSwitch;

        TextWriterTraceListener logFileListener;
        /// <summary>
        /// File names below begin with a backslash and are simply appended to this folder path.
        /// </summary>
        string LogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        string LogFileNameFormat = @"\Sharc2SDK_{0}.log";
        string SharcTraceFileNameFormat = @"\SHARC trace dump {0}.bin";

        private enum ExceptionFormat { Full, SourceAndMessage, Message }

        private static Logger _Instance;
        /// <summary>
        /// Lazily created on first access with no lock, so two threads touching it first at the
        /// same moment can each build a Logger.
        /// </summary>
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
        
        Stopwatch m_Timer = new Stopwatch();

        DateTime m_StartTime = DateTime.Now;

        private Logger()
        {
            // Started before anything is logged; its elapsed milliseconds form the first field of
            // every timestamp, counting from the Logger's creation.
            m_Timer.Start();
            exceptionsSwitch = new TraceSwitch("Sharc2SDKExceptionsSwitch", "Sharc2SDK Exceptions Logging");

            eventMessagesSwitch = new BooleanSwitch("Sharc2SDKEventMessagesSwitch", "Sharc2SDK Event Messages Logging");

            // The file is opened only when some logging is on at construction; the setters below
            // open it later if logging is turned on afterward.
            if ((exceptionsSwitch.Level != TraceLevel.Off) || (eventMessagesSwitch.Enabled == true))
            {
                CreateLogFile();
            }
        }
        
        ~Logger()
        {
            m_Timer.Stop();
        }

        /// <summary>
        /// Log an exception to file.
        /// </summary>
        /// <param name="className">Source class name</param>
        /// <param name="eventName">Name of event that preceded the exception</param>
        /// <param name="ex">Exception to log</param>
        public void Log(string className, string eventName, Exception ex)
        {
            if (logFileListener != null)
            {
                string exceptionString = string.Empty;

                // Verbose writes the whole exception text; Info writes source and message; Warning
                // and Error write the message only; Off writes nothing.
                if (exceptionsSwitch.Level == TraceLevel.Verbose)
                {
                    exceptionString = GetExceptionString(ex, ExceptionFormat.Full);
                    LogMessage(className, eventName, exceptionString);
                }
                else if (exceptionsSwitch.Level == TraceLevel.Info)
                {
                    exceptionString = GetExceptionString(ex, ExceptionFormat.SourceAndMessage);
                    LogMessage(className, eventName, exceptionString);
                }
                else if ((exceptionsSwitch.Level == TraceLevel.Warning) || (exceptionsSwitch.Level == TraceLevel.Error))
                {
                    exceptionString = GetExceptionString(ex, ExceptionFormat.Message);
                    LogMessage(className, eventName, exceptionString);
                }
            }
        }

        /// <summary>
        /// Log a message to file.
        /// </summary>
        /// <param name="className">Source class name</param>
        /// <param name="eventName">Name of event that generated message</param>
        /// <param name="message">Event message</param>
        public void Log(string className, string eventName, string message)
        {
            if (eventMessagesSwitch.Enabled)
            {
                LogMessage(className, eventName, message);
            }
        }

        /// <summary>
        /// Log an array to file.
        /// </summary>
        /// <param name="className">Source class name</param>
        /// <param name="eventName">Name of event that generated message</param>
        /// <param name="dataLength">Length of the array</param>
        /// <param name="data">Array itself</param>
        public void LogArray(string className, string eventName, int dataLength, byte[] data)
        {
            // The file check comes before the switch check, so nothing is built when no file is
            // open.
            if (logFileListener != null)
            {
                string arrayContents = string.Empty;

                int i = 0;
                if (eventMessagesSwitch.Enabled)
                {
                    // dataLength is used as the count, not data.Length, so it must not exceed the
                    // array size. Example: {0x0A, 0xFF} with length 2 logs "Length -> 2 Data ->
                    // 0x0A,FF".
                    for (i = 0; i < dataLength; i++)
                    {
                        arrayContents += data[i].ToString("X2", CultureInfo.InvariantCulture);
                        if (i != dataLength - 1)
                        {
                            arrayContents += ",";
                        }
                    }
                    LogMessage(className, eventName, "Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + arrayContents);
                }
            }
        }

        /// <summary>
        /// Set the exception logging level.
        /// </summary>
        /// <param name="Level">Logging level</param>
        public void SetExceptionLoggingLevel(TraceLevel Level)
        {
            exceptionsSwitch.Level = Level;
            
            // Setting the level back to Off leaves an already open file open.
            if ((logFileListener == null) && (Level != TraceLevel.Off))
            {
                CreateLogFile();
            }
        }

        /// <summary>
        /// Set the event logging level.
        /// </summary>
        /// <param name="Enable">Enables or disables logging</param>
        public void SetMessageEventLevel(Boolean Enable)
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

        /// <summary>
        /// Determines whether any logging is enabled
        /// </summary>
        /// <returns>True if logging is enabled</returns>
        public bool LoggingEnabled() {
            bool isEnabled = false;

            if (eventMessagesSwitch.Enabled || exceptionsSwitch.Level != TraceLevel.Off)
            {
                isEnabled = true;
            }

            return isEnabled;
        }

        public bool SaveSharcTraceFileOnFailure { get; set; }

        #region Internal Methods

        /// <summary>
        /// Create a log file.
        /// </summary>
        private void CreateLogFile()
        {
            string fileName = LogFilePath;

            //
            // Create log file name
            //
            fileName += string.Format(CultureInfo.InvariantCulture, LogFileNameFormat, DateTime.Now.ToString("yyy.MM.dd_hh.mm.ss_tt", CultureInfo.InvariantCulture)); 

            FileStream fs = null;
            try
            {
                fs = new FileStream(fileName, FileMode.Create);
                // The stream belongs to the listener from here on; if listener construction
                // throws, the stream opened above is left open.
                logFileListener = new TextWriterTraceListener(fs);
            }
            catch (Exception)
            {
                //
                // Nothing to do if we can't create the log file. Fail silently because a non-logging bug shouldn't prevent the code from running.
                //
            }
        }

        /// <summary>
        /// Format log message and write it to file.
        /// </summary>
        /// <param name="className">Source class name</param>
        /// <param name="eventName">Name of event the generated the message</param>
        /// <param name="message">Message to log</param>
        private void LogMessage(string className, string eventName, string message)
        {
            // Serialises the timestamp write and the message write so lines from different threads
            // do not interleave.
            lock (this)
            {
                if (logFileListener != null)
                {
                    DateTime CurrentTime = DateTime.Now;

                    string timeStamp = string.Format
                        (
                        CultureInfo.InvariantCulture,
                        "[{0} - TS={1}:{2}:{3}.{4}] ",
                        m_Timer.ElapsedMilliseconds,
                        CurrentTime.Hour.ToString("D2", CultureInfo.InvariantCulture),
                        CurrentTime.Minute.ToString("D2", CultureInfo.InvariantCulture),
                        CurrentTime.Second.ToString("D2", CultureInfo.InvariantCulture),
                        CurrentTime.Millisecond.ToString("D3", CultureInfo.InvariantCulture)
                        );

                    //
                    // Write log message to file.
                    //
                    logFileListener.Write(timeStamp);

                    logFileListener.WriteLine(ReplaceCRWithCRLFAndPrefix(timeStamp, message), className + "." + eventName);
                    logFileListener.Flush();
                }
            }
        }

        public void SaveSharcTraceDataToFile(byte[] traceData)
        {
            lock (this)
            {
                string fileName = LogFilePath;

                //
                // Create log file name
                //
                fileName += string.Format(CultureInfo.InvariantCulture, SharcTraceFileNameFormat, DateTime.Now.ToString("yyy.MM.dd_hh.mm.ss_tt", CultureInfo.InvariantCulture));

                try
                {
                    File.WriteAllBytes(fileName, traceData);
                }
                catch (Exception)
                {
                    // Records the failed path and rethrows, so a failed save still reaches the
                    // caller. When no log file is open, nothing is recorded.
                    LogMessage("Logger", "SaveSharcTraceDataToFile", "Could not save SHARC trace file: " + fileName.ToString(CultureInfo.InvariantCulture));
                    throw;
                }
            }
        }

        /// <summary>
        /// Get the exception string with the specified formatting.
        /// </summary>
        /// <param name="ex">The exception</param>
        /// <param name="ef">The desired format</param>
        /// <returns>The string containing the exception information</returns>
        private string GetExceptionString(Exception ex, ExceptionFormat ef)
        {
            string innerExceptionString = string.Empty;
            string exceptionString = string.Empty;

            // Full returns ex.ToString() at once, which already includes inner exceptions, so
            // recursion happens only for the shorter formats.
            if (ef == ExceptionFormat.Full)
            {
                exceptionString = ex.ToString();
                return exceptionString;
            }
            else
            {
                if (ex.InnerException != null)
                {
                    innerExceptionString = GetExceptionString(ex.InnerException, ef);
                }

                if (ef == ExceptionFormat.SourceAndMessage)
                {
                    string Source = "Source = Null";
                    string Message = "Message = Null";

                    if (ex.Source != null) Source = "Source = " + ex.Source.ToString();
                    if (ex.Message != null) Message = "Message = " + ex.Message.ToString();

                    exceptionString = Source + ", " + Message;
                }
                else if (ef == ExceptionFormat.Message)
                {
                    string Message = "Message = Null";

                    if (ex.Message != null) Message = "Message = " + ex.Message.ToString();

                    exceptionString = Message;
                }
            }

            if (string.IsNullOrEmpty(innerExceptionString)) return exceptionString;

            // Inner exceptions follow the outer one, one per line, from outermost to innermost.
            return exceptionString + Environment.NewLine + innerExceptionString;
        }

        /// <summary>
        /// Breaks a string on new-lines and rejoins with new-lines and prefix
        /// </summary>
        /// <param name="prefix">A string to prefix every sub-string</param>
        /// <param name="instring">The original string</param>
        /// <returns></returns>
        private string ReplaceCRWithCRLFAndPrefix(string prefix, string instring)
        {
            // Splits on '\r' only; with CRLF input each continuation keeps its leading '\n'. Every
            // line after the first gets the timestamp prefix and "+++", marking it as a
            // continuation.
            string[] parsedstring = instring.Split(new char[] { '\r' });
            
            StringBuilder sb = new StringBuilder();
            foreach (string substring in parsedstring)
            {
                if (sb.Length == 0)
                {
                    sb.Append(substring);
                }
                else
                {
                    sb.Append(Environment.NewLine).Append(prefix).Append("+++").Append(substring);
                }
            }
            return sb.ToString();
        }

        #endregion
    }
}
