/*
 * Routes trace output into a Windows event log. The constructor reads name=value pairs from the
 * listener's initializeData, checks that the named log and source exist, and opens an EventLog
 * with a fixed maximum size. The two TraceEvent overrides map the trace level to an event log
 * entry type through TranslateTraceEntryType, add the call stack for Error and Critical events,
 * and cut each entry to MaxLogEntryLength characters before writing it. Formatted messages pass
 * through GetFormattedMessage, which falls back to the raw format string when formatting throws.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace Zenrovio.PatientBase.Sync.Diagnostics {

    public class CustomEventLogListener : TraceListener {

        /// <summary>
        /// Character cap per written entry: a 25000-character message keeps only its first 20000
        /// characters.
        /// </summary>
        const int MaxLogEntryLength = 20000;
        /// <summary>
        /// Assigned to the opened log's MaximumKilobytes in the constructor.
        /// </summary>
        const int MaxLogFileSizeinKBs = 8192;

        /// <summary>
        /// Default log name, kept when initializeData has no "log" pair.
        /// </summary>
        private readonly string _eventLogName = "Application";
        private readonly string _eventLogSource = "";

        private readonly EventLog _eventLog;

        /// <summary>
        /// Expects pairs separated by ';' with '=' between key and value, for example
        /// "log=Application;source=MySource"; keys are matched case-insensitively, unknown keys are
        /// ignored, and a repeated key keeps its last value.
        /// </summary>
        public CustomEventLogListener(string initializationData) {

            // The listener's own setup is reported through a separate TraceSource named
            // "TraceTest", so listeners configured for that source see the raw initializeData and
            // the resolved names.
            TraceSource mainTraceSource = new TraceSource("TraceTest");
            mainTraceSource.TraceInformation(string.Format(CultureInfo.InvariantCulture, "CustomEventLogListener initializeData = {0}", initializationData));

            if (string.IsNullOrEmpty(initializationData)) {
                throw new Exception("CustomEventLogListener initialization data not specified.");
            }

            string[] initializationDataSegments = initializationData.Split(';');
            foreach (string segment in initializationDataSegments) {

                string[] nameValue = segment.Split('=');

                if (nameValue[0].ToLower(CultureInfo.InvariantCulture) == "log") {
                    _eventLogName = nameValue[1];
                } else if (nameValue[0].ToLower(CultureInfo.InvariantCulture) == "source") {
                    _eventLogSource = nameValue[1];
                }
            }

            // Both existence checks run before the EventLog is created, so a wrong log or source
            // name fails construction with an ArgumentException instead of failing at the first
            // write.
            if (!EventLog.Exists(_eventLogName)) {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The log name specified in initializationData, {0}, does not exist", _eventLogName), initializationData);
            }

            if (!EventLog.SourceExists(_eventLogSource)) {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The source name specified in initializationData, {0}, does not exist", _eventLogSource), initializationData);
            }

            mainTraceSource.TraceInformation(string.Format(CultureInfo.InvariantCulture, "CustomEventLogListener _eventLogName = {0}", _eventLogName));
            mainTraceSource.TraceInformation(string.Format(CultureInfo.InvariantCulture, "CustomEventLogListener _eventLogSource = {0}", _eventLogSource));
            mainTraceSource.Flush();

            _eventLog = new EventLog(_eventLogName);
            _eventLog.Source = _eventLogSource;
            // This changes the size setting of the log itself, not just this listener's view of
            // it.
            _eventLog.MaximumKilobytes = MaxLogFileSizeinKBs;
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args) {
            string tMsg;
            // Error and Critical events get a blank line and eventCache.Callstack appended;
            // truncation happens afterwards, so a long stack is what gets cut off first.
            if ((eventType == TraceEventType.Error) || (eventType == TraceEventType.Critical)) {
                StringBuilder sb = new StringBuilder();
                sb.Append(GetFormattedMessage(format, args));
                sb.Append("\r\n");
                sb.Append("\r\n");
                sb.Append(eventCache.Callstack);
                tMsg = sb.ToString();
                if (tMsg.Length > MaxLogEntryLength) {
                    tMsg = tMsg.Substring(0, MaxLogEntryLength);
                }
                _eventLog.WriteEntry(tMsg, TranslateTraceEntryType(eventType), id);
            } else {
                tMsg = GetFormattedMessage(format, args);
                if (tMsg.Length > MaxLogEntryLength) {
                    tMsg = tMsg.Substring(0, MaxLogEntryLength);
                }
                _eventLog.WriteEntry(tMsg, TranslateTraceEntryType(eventType), id);
            }
        }

        /// <summary>
        /// Same flow as the format overload, but the message is written without going through
        /// GetFormattedMessage.
        /// </summary>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message) {
            string tMsg;
            if ((eventType == TraceEventType.Error) || (eventType == TraceEventType.Critical)) {
                StringBuilder sb = new StringBuilder();
                sb.Append(message);
                sb.Append("\r\n");
                sb.Append("\r\n");
                sb.Append(eventCache.Callstack);
                tMsg = sb.ToString();
                if (tMsg.Length > MaxLogEntryLength) {
                    tMsg = tMsg.Substring(0, MaxLogEntryLength);
                }
                _eventLog.WriteEntry(tMsg, TranslateTraceEntryType(eventType), id);
            } else {
                tMsg = message;
                if (tMsg.Length > MaxLogEntryLength) {
                    tMsg = tMsg.Substring(0, MaxLogEntryLength);
                }
                _eventLog.WriteEntry(tMsg, TranslateTraceEntryType(eventType), id);
            }
        }

        public override void Write(string message) {

        }

        /// <summary>
        /// Writes with the EventLog default entry type and no event id; only the length cap is
        /// applied.
        /// </summary>
        public override void WriteLine(string message) {
            if (message.Length > MaxLogEntryLength) {
                message = message.Substring(0, MaxLogEntryLength);
            }
            _eventLog.WriteEntry(message);
        }

        /// <summary>
        /// Critical and Error both become Error, Warning stays Warning, and every other level, such
        /// as Verbose, Start or Stop, becomes Information.
        /// </summary>
        private EventLogEntryType TranslateTraceEntryType(TraceEventType eventType) {
            switch (eventType) {
                case TraceEventType.Critical:
                case TraceEventType.Error:
                    return EventLogEntryType.Error;
                case TraceEventType.Warning:
                    return EventLogEntryType.Warning;
                default:
                    return EventLogEntryType.Information;
            }
        }

        /// <summary>
        /// Any exception from string.Format is caught, so "{2}" with a single argument returns the
        /// format string unchanged instead of throwing.
        /// </summary>
        private string GetFormattedMessage(string formatString, object[] args) {
            try {
                string msg = string.Format(CultureInfo.InvariantCulture, formatString, args);
                return msg;
            }
            catch {
                return formatString;
            }
        }
    }
}
