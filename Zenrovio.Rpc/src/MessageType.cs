namespace Zenrovio.Rpc
{
	/// <summary>
	/// The direction of an RpcHeader; the values match RpcHeaderImpl.Types.MessageType, which
	/// RpcHeader casts to and from.
	/// </summary>
	public enum MessageType
	{
		Request = 0,
		Response = 1
	}
}
