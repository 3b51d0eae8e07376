/*
 * Workflow step that evaluates its Text argument in the current context and touches no adapter,
 * notifier or workflow output.
 */
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class EndFitting : CodeActivity
    {
        public InArgument<string> Text { get; set; }
        
        protected override void Execute(CodeActivityContext context)
        {
            string text = context.GetValue<string>(Text);
        }

    }
}
