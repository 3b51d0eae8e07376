/*
 * Declares a bookmark name and two sides as required inputs, but its Execute body is empty. The
 * activity therefore completes at once, without reading any of them.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;


namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckFirmwareUpdateStatus : NativeActivity
    {
        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }

        [RequiredArgument]
        public InArgument<Side>  BranchSide  { get; set; }

        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }


        protected override void Execute(NativeActivityContext context)
        {
        }
    }
}
