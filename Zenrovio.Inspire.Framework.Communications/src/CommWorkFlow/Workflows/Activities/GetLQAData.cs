/*
 * Fetches wireless programmer channel data as an XmlDocument from the agent adapter and returns it
 * as the activity result.
 */
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Communications;
using System.Activities;
using System.Xml;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class GetLQAData: NativeActivity<XmlDocument>
    {
        /// <summary>
        /// Get or sets the Agent Adapter
        /// </summary>
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            XmlDocument xml = null;
            try
            {
                xml = AgentAdapter.Get(context).GetWirelessProgrammerChannelData();
            }
            catch (ProgrammerException ex)
            {
                // A ProgrammerException is logged at Info level and swallowed, so the step
                // completes without faulting.
                BasicLogManager.GetLogger(this.GetType()).Info("ProgrammerException is being handled by the ProgrammerStatusWorkflow:", ex);
            }
            // After that exception xml is still null, so the workflow receives a null result.
            Result.Set(context, xml);
        }
    }
}
