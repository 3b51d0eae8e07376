/*
 * Progress and outcome states of a task, from not started to error.
 */
namespace Zenrovio.Updater2.Common
{
	public enum TaskState
	{
		None = 0,
		NotStarted,
		InProgress,
		Completed,
		Canceled,
		Warning,
		Error,
		Attention
	}
}
