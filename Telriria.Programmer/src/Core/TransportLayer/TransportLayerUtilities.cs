/*
 * Maps a transport type to its environment settings: a fixed signaling base address for each
 * remote environment, and an RPC response deadline taken from Constants.
 */
using System;

namespace Telriria.Programmer.Core.TransportLayer
{
	internal sealed class TransportLayerUtilities
	{
		public static string GetBaseURL(TransportLayerType transportLayerType)
		{
			switch (transportLayerType)
			{
				case TransportLayerType.DevelopmentRemoteTransport:
					return "https://signaling-dev.example";

				case TransportLayerType.StagingRemoteTransport:
					return "https://signaling-staging.example";

				case TransportLayerType.ProductionRemoteTransport:
					return "https://signaling.example";

				// The local mockup gets an empty address, and any type not listed above falls
				// through to null.
				case TransportLayerType.LocalMockupTransport:
					return "";
			}

			return null;
		}

		public static TimeSpan GetRPCDeadlineTimeout(TransportLayerType transportLayerType)
		{
			switch (transportLayerType)
			{
				// Only the local mockup uses the local deadline of 10 seconds. Every other type
				// falls through to the remote one of 50 seconds.
				case TransportLayerType.LocalMockupTransport:
					return Constants.RPCResponseDeadlineTimeoutLocalTransport;
			}

			return Constants.RPCResponseDeadlineTimeoutRemoteTransport;
		}
	}
}
