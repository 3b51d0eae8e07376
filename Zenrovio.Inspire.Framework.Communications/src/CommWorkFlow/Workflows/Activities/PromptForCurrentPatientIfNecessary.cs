#region " Imports "

using System.Activities;
using System.Activities.Hosting;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

#endregion " Imports "

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Activity to ask the user if the currently selected patient needs to be changed to the patient paired to the current instrument.
    /// </summary>
    public sealed class PromptForCurrentPatientIfNecessary : NativeActivity<bool>
    {
        #region " Public Properties "

        public InArgument<string> BookmarkName { get; set; }

        #endregion " Public Properties "

        #region " Protected Methods "

        /// <summary>
        /// When implemented in a derived class, runs the activity's execution logic.
        /// </summary>
        /// <param name="context">The execution context under which the activity executes.</param>
        protected override void Execute( NativeActivityContext context )
        {
            string bookmarkName = BookmarkName.Get( context );

            // The host must register this notifier as a workflow extension, or the activity throws
            // instead of prompting.
            var notifier = context.GetExtension<IPromptForCurrentPatientIfNecessaryNotifier>();

            if ( notifier != null )
            {
                notifier.PromptForCurrentPatientIfNecessary( bookmarkName );
            }
            else
            {
                throw new WorkflowExtensionNotExistsException( typeof( IPromptForCurrentPatientIfNecessaryNotifier ).Name, "StartFittingWorkflow" );
            }

            // The bookmark is created after the prompt is raised, using the same name the notifier
            // received, so the host must resume it by that name.
            context.CreateBookmark( bookmarkName, Resumed );
        }

        #endregion

        /// <summary>
        /// Required for an activity that creates a bookmark; without it, the workflow cannot go
        /// idle while waiting for the user.
        /// </summary>
        protected override bool CanInduceIdle
        {
            get
            {
                return true;
            }
        }

        #region " Private Methods "

        private void Resumed( NativeActivityContext context, Bookmark bookmark, object value )
        {
            // The host must resume with a boolean; any other value fails this cast.
            bool result = ( bool )value;

            Result.Set( context, result );
        }

        #endregion
    }
}
