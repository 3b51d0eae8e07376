/*
 * Declares LogLQADataEvent and a method taking an XmlDocument, with no bookmark name or side.
 */
using System;
using System.Xml;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ILogLQADataNotifier
	{
		event EventHandler<LogLQADataEventArgs> LogLQADataEvent;
		void LogLQAData(XmlDocument lqaData);
	}
}
