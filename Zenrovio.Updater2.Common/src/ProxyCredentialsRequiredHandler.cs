namespace Zenrovio.Updater2.Common
{
	/// <summary>
	/// Defines a delegate interface for a handler that takes proxy credential requirements from the client.
	/// </summary>
	public delegate ProxyCredentialsRequiredEventArgs ProxyCredentialsRequiredHandler(object sender, ProxyCredentialsRequiredEventArgs e);
}
