/*
 * Asks the user, through a notifier extension supplied by the host, whether to leave the
 * communication session, then idles the workflow on a named bookmark until the host resumes it
 * with the answer. Execute throws when no notifier extension is registered. A true answer becomes
 * the Result, while a false answer resets navigation and cancels the workflow.
 */
#region " Imports "

using System.Activities;
using System.Activities.Hosting;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using Zenrovio.Hia.Audiology;

#endregion " Imports "

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Activity to ask the user whether they really want to exit communication.
    /// </summary>
    public sealed class PromptToExitSession : NativeActivity<bool>
    {
        #region " Public Properties "

        public InArgument<string> BookmarkName { get; set; }

        public InArgument<ICommunicationAgentAdapter> Agent { get; set; }
        public InOutArgument<NavigateViewType> ViewType { get; set; }

        public InArgument<GenericPair<IStartFittingAid>> StartFittingAids { get; set; }
        public InArgument<string> SavePromptOverride { get; set; }

        #endregion ' Public Properties '

        #region " Protected Methods "

        protected override void Execute( NativeActivityContext context )
        {
            string bookmarkName = BookmarkName.Get( context );

            var notifier = context.GetExtension<IPromptToExitSessionNotifier>();

            if( notifier != null )
            {
                // The notifier receives the bookmark name so the host can resume that bookmark
                // with the user's answer.
                notifier.PromptToExitSession( bookmarkName, StartFittingAids.Get( context ),
                    SavePromptOverride.Get( context ) );
            }
            else
            {
                throw new WorkflowExtensionNotExistsException( typeof( IPromptToExitSessionNotifier ).Name, "StartFittingWorkflow" );
            }

            context.CreateBookmark( bookmarkName, Resumed );
        }

        /// <summary>
        /// Returning true lets Execute create a bookmark that idles the workflow while the prompt
        /// is open.
        /// </summary>
        protected override bool CanInduceIdle
        {
            get
            {
                return true;
            }
        }

        #endregion ' Protected Methods '

        #region " Private Methods "

        private void Resumed( NativeActivityContext context, Bookmark bookmark, object value )
        {
            // The resume payload must be a boxed bool, and any other value, or null, makes this
            // unboxing throw.
            bool result = (bool)value;
            ICommunicationAgentAdapter agent = Agent.Get( context );

            Result.Set( context, result );

            if( !result )
            {
                ViewType.Set( context, NavigateViewType.None );

                // On a No answer, FittingStarting is cleared only when both the agent and its
                // CommunicationsMgr exist, and this happens before the cancel exception ends the
                // workflow.
                if( agent != null && agent.CommunicationsMgr != null )
                {
                    agent.CommunicationsMgr.FittingStarting = false;
                }

                //user selected No to leaving Communications, cancel this workflow
                throw new WorkflowCancelException();
            }
        }

        #endregion
    }
}
