/*
 * Reports, through an optional notifier, that the aid on the given side needs a newer software
 * version. It passes the side and a handle parsed from the communication agent's ProgrammerHandle.
 * When it reports, it also sets ShouldDisplayTerminateFittingDialog to false.
 */
using System.Activities;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class DisplayHybridIDNotFoundException : CodeActivity
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> Side { get; set; }
        public InArgument<ICommunicationAgentAdapter> CommunicationAgentAdapter { get; set; }
        public OutArgument<bool> ShouldDisplayTerminateFittingDialog { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            IIdentifyErrorsNotifier notifier = context.GetExtension<IIdentifyErrorsNotifier>();
            Zenrovio.Hia.Audiology.Side side = this.Side.Get(context);
            ICommunicationAgentAdapter commAgent = this.CommunicationAgentAdapter.Get(context);

            // Unlike most activities here, a missing notifier does not throw. Nothing is reported,
            // and ShouldDisplayTerminateFittingDialog is left unwritten.
            if(notifier != null)
            {
               notifier.NotifyAidNeedsNewVersionOfInspire(side, ProgrammerHandleParser.ParseHandle(commAgent.ProgrammerHandle, false));
               ShouldDisplayTerminateFittingDialog.Set(context, false);
            }
      }
   }
}
