/*
 * Exception types for workflow handling. Each builder-style type composes its message from the
 * bookmark, extension, event and workflow names it is given. WorkflowCancelException and
 * StartFittingCancelException take no message. StartFittingCancelException instead carries a
 * settable Side that tells the catcher which side was cancelled.
 */
using System;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow
{
    public class WorkflowCancelException : ApplicationException
    {
        public WorkflowCancelException() { }
    }

    public class StartFittingCancelException : ApplicationException
    {
        /// <summary>
        /// Left at its default until the thrower sets it. Nothing here requires it to be set.
        /// </summary>
        public Hia.Audiology.Side Side { get; set; }
    }

    public class WorkflowBookmarkNotExistsException : ApplicationException
    {
        public WorkflowBookmarkNotExistsException(string bookmarkName, string workflowName) : base("'" + bookmarkName + "' bookmark was not found in '" + workflowName + "' bookmark collection.") { }
    }

    public class WorkflowNoBookmarksException : ApplicationException
    {
        public WorkflowNoBookmarksException(string workflowName) : base("'" + workflowName + "' doesn't have any bookmarks.") { }
    }

    public class WorkflowExtensionNotExistsException : ApplicationException
    {
        public WorkflowExtensionNotExistsException(string interfaceName, string workflowName) : base("'" + interfaceName + "' extension was not found in '" + workflowName + "' extension collection.") { }
    }

    public class WorkflowBeginInvokeRequiredException : ApplicationException
    {
        /// <summary>
        /// The message is built from eventName and workflowName, so both should name the failing
        /// event and workflow for the log to be useful.
        /// </summary>
        public WorkflowBeginInvokeRequiredException(string eventName, string workflowName) : base("'" + eventName + "' should be require to be invoked on UI thread for '" + workflowName + "'") { }
    }
}
