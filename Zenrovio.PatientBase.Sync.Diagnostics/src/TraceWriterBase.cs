/*
 * Wraps a TraceSource so that a derived class sets Source once in its constructor and callers
 * trace through simple forwarding methods. The properties expose the source's listeners,
 * attributes, name and switch, and the methods pass events straight to it. Every member
 * dereferences Source, so it must be assigned before any of them is used.
 */
namespace Zenrovio.PatientBase.Sync.Diagnostics {
    using System.Collections.Specialized;
    using System.Diagnostics;

    /// <summary>
    /// The best use for this is to define a singleton class which derives from this and sets 
    /// the Source during construction.
    /// </summary>
    public abstract class TraceWriterBase {

        /// <summary>
        /// Only derived classes can assign this, normally once during construction.
        /// </summary>
        public TraceSource Source {
            get;
            protected set;
        }

        public TraceListenerCollection TraceListeners {
            get {
                return Source.Listeners;
            }
        }

        public StringDictionary Attributes {
            get {
                return Source.Attributes;
            }
        }

        public string Name {
            get {
                return Source.Name;
            }
        }

        public SourceSwitch Switch {
            get {
                return Source.Switch;
            }
        }

        #region methods

        public void Flush() {
            Source.Flush();
        }

        /// <summary>
        /// Overloads without an id pass 0 as the event id.
        /// </summary>
        public void TraceEvent(TraceEventType eventType, string message) {
            Source.TraceEvent(eventType, 0, message);
        }

        public void TraceEvent(TraceEventType eventType, int id, string message) {
            Source.TraceEvent(eventType, id, message);
        }


        /// <summary>
        /// The format and arguments are handed on unformatted; each listener formats them itself.
        /// </summary>
        public void TraceEvent(TraceEventType eventType, string format, params object[] args) {
            Source.TraceEvent(eventType, 0, format, args);
        }

        public void TraceEvent(TraceEventType eventType, int id, string format, params object[] args) {
            Source.TraceEvent(eventType, id, format, args);
        }

        public void TraceInformation(string message) {
            Source.TraceInformation(message);
        }

        public void TraceInformation(string format, params object[] args) {
            Source.TraceInformation(format, args);
        }
        #endregion
    }
}
