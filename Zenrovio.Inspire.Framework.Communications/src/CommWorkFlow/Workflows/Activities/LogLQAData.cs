/*
 * Passes an XML document of LQA data to the log notifier extension. A missing extension throws
 * WorkflowExtensionNotExistsException, so the workflow faults instead of dropping the data without
 * notice.
 */
#region

using System.Activities;
using System.Xml;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class LogLQAData : CodeActivity
	{
		public InArgument<XmlDocument> LQAData { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			var xmlDocument = LQAData.Get(context);
			var logLQADataNotifier = context.GetExtension<ILogLQADataNotifier>();

			if (logLQADataNotifier != null)
			{
				if (LQAData != null)
				{
					logLQADataNotifier.LogLQAData(xmlDocument);
				}
			}
			else
			{
				throw new WorkflowExtensionNotExistsException("ILogLQADataNotifier", "ProgrammerStatusWorkflow");
			}
		}
	}
}
