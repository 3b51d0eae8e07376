/*
 * Works out which connection status the workflow should carry forward for a side. The
 * communication agent's last recorded status is checked first. If that status is NotConnected, it
 * wins. Otherwise the status already held by the workflow is returned unchanged. Each branch logs
 * which source was used.
 */
using System.Activities;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class GetPreviousConnectionStatus : CodeActivity<Zenrovio.Hia.Audiology.Communications.InstrumentConnectionStatus>
    {
        public InArgument<Zenrovio.Hia.Audiology.Communications.InstrumentConnectionStatus> InPreviousConnectionStatus { get; set; }
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }
        public InArgument<Zenrovio.Hia.Audiology.Side> Side { get; set; }

        protected override Zenrovio.Hia.Audiology.Communications.InstrumentConnectionStatus Execute(CodeActivityContext context)
        {
            InstrumentConnectionStatus adapterStatus = AgentAdapter.Get(context).GetLastInstrumentConnectionStatus(Side.Get(context));

            // Example: the agent reports NotConnected while the workflow still holds a connected
            // status, so NotConnected is returned. Any other agent status leaves the workflow
            // value in place.
            if (adapterStatus == InstrumentConnectionStatus.NotConnected)
            {
                BasicLogManager.GetLogger(GetType()).Info("GetPreviousConnectionStatus: Setting to NotConnected from AgentAdapter");
                return adapterStatus;
            }

            BasicLogManager.GetLogger(GetType()).Info("GetPreviousConnectionStatus: Setting to Previous Status from Workflow");
            return InPreviousConnectionStatus.Get(context);
        }
   }
}
