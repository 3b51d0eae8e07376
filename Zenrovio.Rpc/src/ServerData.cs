/*
 * Holds a snapshot of server figures, copied one for one from a GetServerDataResponse message when
 * constructed. Every property has a private setter, so the values never change after construction.
 */
namespace Zenrovio.Rpc
{
	public class ServerData
	{
		/// <summary>
		/// Internal, so only code in this assembly can create one. A null response throws a
		/// NullReferenceException at the first field read.
		/// </summary>
		internal ServerData(Messages.GetServerDataResponse response)
		{
			// Values are assigned without checks, so whatever the response carries, including zero
			// or negative counts, passes through unchanged.
			this.OsVersion = response.OsVersion;
			this.MachineName = response.MachineName;
			this.NumberOfProcessors = response.NumberOfProcessors;
			this.CpuLoad = response.CpuLoad;

			this.MaxWorkerThreads = response.MaxWorkerThreads;
			this.MaxCompletionPortThreads = response.MaxCompletionPortThreads;
			this.MinWorkerThreads = response.MinWorkerThreads;
			this.MinCompletionPortThreads = response.MinCompletionPortThreads;
			this.ActiveWorkerThreads = response.ActiveWorkerThreads;
			this.ActiveCompletionPortThreads = response.ActiveCompletionPortThreads;

			this.ActiveConnections = response.ActiveConnections;
			this.PendingRequests = response.PendingRequests;
			this.WaitingHosts = response.WaitingHosts;
			this.ConnectedHosts = response.ConnectedHosts;

			// Nothing here scales these values, so their units are whatever the response uses.
			this.RequestTimeout = response.RequestTimeout;
			this.HeartbeatInterval = response.HeartbeatInterval;
			this.HostReconnectTimeout = response.HostReconnectTimeout;
			this.ResponseDelay = response.ResponseDelay;
			this.MaxConnections = response.MaxConnections;

			// These figures are held as long, unlike the int counts above, so values beyond the
			// int range fit.
			this.HandleCount = response.HandleCount;
			this.PagedMemory = response.PagedMemory;
			this.PagedSystemMemory = response.PagedSystemMemory;
			this.PeakPagedMemory = response.PeakPagedMemory;
			this.VirtualMemory = response.VirtualMemory;
			this.PeakVirtualMemory = response.PeakVirtualMemory;
			this.PrivateMemory = response.PrivateMemory;
			this.WorkingSet = response.WorkingSet;
			this.PeakWorkingSet = response.PeakWorkingSet;
		}

		public string OsVersion
		{
			get; private set;
		}

		public string MachineName
		{
			get; private set;
		}

		public int NumberOfProcessors
		{
			get; private set;
		}

		/// <summary>
		/// CpuLoad is the only fractional figure; the other numbers are whole int or long values.
		/// </summary>
		public double CpuLoad
		{
			get; private set;
		}

		public int MaxWorkerThreads
		{
			get; private set;
		}

		public int MaxCompletionPortThreads
		{
			get; private set;
		}

		public int MinWorkerThreads
		{
			get; private set;
		}

		public int MinCompletionPortThreads
		{
			get; private set;
		}

		public int ActiveWorkerThreads
		{
			get; private set;
		}

		public int ActiveCompletionPortThreads
		{
			get; private set;
		}

		public int ActiveConnections
		{
			get; private set;
		}

		public int PendingRequests
		{
			get; private set;
		}

		public int WaitingHosts
		{
			get; private set;
		}

		public int ConnectedHosts
		{
			get; private set;
		}

		public int RequestTimeout
		{
			get; private set;
		}

		public int HeartbeatInterval
		{
			get; private set;
		}

		public int HostReconnectTimeout
		{
			get; private set;
		}

		public int ResponseDelay
		{
			get; private set;
		}

		public int MaxConnections
		{
			get; private set;
		}

		public long HandleCount
		{
			get; private set;
		}

		public long PagedMemory
		{
			get; private set;
		}

		public long PagedSystemMemory
		{
			get; private set;
		}

		public long PeakPagedMemory
		{
			get; private set;
		}

		public long VirtualMemory
		{
			get; private set;
		}

		public long PeakVirtualMemory
		{
			get; private set;
		}

		public long PrivateMemory
		{
			get; private set;
		}

		public long WorkingSet
		{
			get; private set;
		}

		/// <summary>
		/// This is the last copied figure. A new property also needs a matching assignment in the
		/// constructor, or it keeps its default of zero or null.
		/// </summary>
		public long PeakWorkingSet
		{
			get; private set;
		}
	}
}
