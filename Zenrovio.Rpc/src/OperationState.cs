namespace Zenrovio.Rpc
{
	/// <summary>
	/// Whether a HostChannel's message pump is running.
	/// </summary>
	public enum OperationState
	{
		Stopped = 0,
		Started = 1
	}
}
