using System;
using System.Diagnostics;
using System.Reflection;

namespace Telriria.Programmer.Core {
	public static class Globals {
		/// <summary>
		/// Read once at type initialization from the executing assembly's file version.
		/// </summary>
		public static readonly string TelririaProgrammerVersion = Constants.CoreVersion;
		public static readonly int MaximumNumberOfConcurrentBLEConnections = 5;
	}

	internal class Constants {

		#region Dynamic Constants
		/// <summary>
		/// The Lazy is read immediately by CoreVersion's initializer, so it does not defer
		/// anything.
		/// </summary>
		private static readonly Lazy<string> LazyCoreVersion = new Lazy<string>(() => {
			var mainAssembly = Assembly.GetExecutingAssembly();
			var fileVersionInfo = FileVersionInfo.GetVersionInfo(mainAssembly.Location);
			return fileVersionInfo.FileVersion;
		});

		public static string CoreVersion = LazyCoreVersion.Value;
		#endregion


		public static TimeSpan ICEServersReceptionDelay = TimeSpan.FromSeconds(5);
		/// <summary>
		/// Keeps ICE reception plus peer join within 60 s total: 60 − 5 = 55 s.
		/// </summary>
		public static TimeSpan RemotePeerJoinDelay = TimeSpan.FromSeconds(60) - ICEServersReceptionDelay;

		public static bool PrintInternalStatistics = false;
		public static int CallExtabilishTimeoutMs = 3_000;
		public static TimeSpan StatisticsSendDelay = TimeSpan.FromSeconds(30);

		public static TimeSpan SocketTimeout { get; private set; } = TimeSpan.FromSeconds(20);
		public static bool SocketReconnectionAllowed { get; private set; } = true;
		public static int SocketMaximumEmitDuration = 2_000;

		// Every RPC_DEADLINE_CHECK_TIMEOUT while we check how many messages are not responded and we invoke their function with null to let the app know that there has been a deadline timeout
		public static TimeSpan RPCDeadlineCheckTimeout { get; private set; } = TimeSpan.FromMilliseconds(250);
		// Every RPC deadline (RPC_DEADLINE_TIMEOUT ms) that timeout from the latest completed operation we will throw a deadline timeout exception
		public static TimeSpan RPCResponseDeadlineTimeoutRemoteTransport { get; private set; } = TimeSpan.FromSeconds(50);
		// Every RPC deadline (RPC_DEADLINE_TIMEOUT ms) that timeout from the latest completed operation we will throw a deadline timeout exception
		public static TimeSpan RPCResponseDeadlineTimeoutLocalTransport { get; internal set; } = TimeSpan.FromSeconds(10);
	}
}
