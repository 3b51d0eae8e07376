/*
 * Names the thread that runs the workflow, but only if that thread has no name yet.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using System.Threading;

	public class SetThreadName : CodeActivity
	{
		[RequiredArgument]
		public InArgument<string> ThreadName { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			// An existing name is kept, because in .NET Framework a thread's Name can be set only
			// once and a second set throws InvalidOperationException.
			if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
			{
				Thread.CurrentThread.Name = this.ThreadName.Get((ActivityContext)context);
			}
		}
	}
}
