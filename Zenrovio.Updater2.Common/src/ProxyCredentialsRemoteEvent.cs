/*
 * Lets a ProxyCredentialsRequiredHandler be called across a remoting boundary: Create wraps the
 * target in this MarshalByRefObject and returns a delegate to its forwarding Handler.
 */
using System;

namespace Zenrovio.Updater2.Common
{
	public class ProxyCredentialsRemoteEvent : MarshalByRefObject
	{
		private ProxyCredentialsRemoteEvent(ProxyCredentialsRequiredHandler target)
		{
			MyEvent += target;
		}

		public event ProxyCredentialsRequiredHandler MyEvent;

		public ProxyCredentialsRequiredEventArgs Handler(object src, ProxyCredentialsRequiredEventArgs args)
		{
			return MyEvent(src, args);
		}

		public static ProxyCredentialsRequiredHandler Create(ProxyCredentialsRequiredHandler target)
		{
			return new ProxyCredentialsRequiredHandler(new ProxyCredentialsRemoteEvent(target).Handler);
		}

		/// <summary>
		/// Returning null gives the remoting object an infinite lease.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
