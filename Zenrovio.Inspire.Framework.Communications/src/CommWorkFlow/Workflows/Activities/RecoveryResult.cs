/*
 * Four outcomes: one valid result and three distinct kinds of exception.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public enum RecoveryResult
	{
		Valid,
		NormalException,
		RemoteException,
		AbortedException,
	}
}
