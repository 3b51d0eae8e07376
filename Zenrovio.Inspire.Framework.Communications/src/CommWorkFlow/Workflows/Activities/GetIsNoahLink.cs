/*
 * Decides whether the adapter's programmer handle refers to a Noahlink programmer. It parses the
 * handle with ProgrammerHandleParser and compares the parsed programmer type.
 */
using System;
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class GetIsNoahLink : CodeActivity<Boolean>
    {
        [RequiredArgument]
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

        protected override Boolean Execute(CodeActivityContext context)
        {
            // Any exception thrown while reading or parsing the handle is swallowed. The activity
            // then reports false instead of faulting.
            try
            {
                String handle = AgentAdapter.Get(context).ProgrammerHandle;
                ProgrammerHandleInfo instrumentHandle = ProgrammerHandleParser.ParseHandle(handle, false);
                return instrumentHandle.ProgrammerType == ProgrammerType.Noahlink;
            }
            catch
            {
            }
            return false;
        }
    }
}
