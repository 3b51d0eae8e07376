/*
 * Hands an XML document of LQA data to subscribers through LogLQADataEvent; the notifier only
 * forwards it and writes nothing itself.
 */
using System;
using System.Xml;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class LogLQADataEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// The same XmlDocument object the caller passed is given to each handler, so a handler
        /// that edits it changes it for the caller and for later handlers too.
        /// </summary>
        public XmlDocument LQAData { get; private set; }

        #endregion Properties

        #region Constructors

        public LogLQADataEventArgs(XmlDocument lqaData)
        {
            this.LQAData = lqaData;
        }

        #endregion Constructors
    }

    public class LogLQADataNotifier : ILogLQADataNotifier
    {
        #region ILogLQADataNotifier Members

        public event EventHandler<LogLQADataEventArgs> LogLQADataEvent;
        public void LogLQAData(XmlDocument lqaData)
        {
            //Notifier: Log LQAData
            if (this.LogLQADataEvent != null)
                this.LogLQADataEvent(this, new LogLQADataEventArgs(lqaData));
        }

        #endregion ILogLQADataNotifier Members
    }
}
