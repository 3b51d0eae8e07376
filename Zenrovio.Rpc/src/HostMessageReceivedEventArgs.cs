using System;
using System.Text;

namespace Zenrovio.Rpc
{
	/// <summary>
	/// Represents the method that will be used to handle HostMessageReceived events.
	/// </summary>
	/// <param name="sender">The Object the event will be sent to.</param>
	/// <param name="e">The HostMessageReceivedEventArgs object.</param>
	public delegate void HostMessageReceivedEventHandler(object sender, HostMessageReceivedEventArgs e);

	/// <summary>
	/// Provides data for the HostMessageReceived event.
	/// </summary>
	public class HostMessageReceivedEventArgs : EventArgs
	{
		private HostChannel _host;
	
		public HostMessageReceivedEventArgs(HostChannel host, RpcHeader header)
		{
			_host = host;
			this.Header = header;
			this.Response = null;
		}

		public RpcHeader Header
		{
			get; private set;
		}

		public byte[] Response
		{
			get; private set;
		}

		public bool Responded
		{
			get; private set;
		}

		public Exception Error
		{
			get; private set;
		}

		public bool DisposeChannel
		{
			get; private set;
		}

		public string Operation
		{
			get { return this.Header.Operation; }
		}

		public byte[] Data
		{
			get { return this.Header.Data; }
		}

		public string StringData
		{
			get
			{
				// Returns null rather than an empty string when the header carries no data.
				if (this.Data == null)
					return null;
				else
					return Encoding.UTF8.GetString(this.Data);
			}
		}

		/// <summary>
		/// Stores the array as given; a null array still counts as responded.
		/// </summary>
		public void Respond(byte[] response)
		{
			this.Response = response;
			this.Responded = true;
		}

		public void Respond(string response)
		{
			// A null or empty string leaves Response null rather than an empty array.
			if (!string.IsNullOrEmpty(response))
				this.Response = Encoding.UTF8.GetBytes(response);

			this.Responded = true;
		}

		/// <summary>
		/// Response is left untouched, so an earlier byte response is kept alongside the error.
		/// </summary>
		public void Respond(Exception error, bool disposeChannel)
		{
			this.Error = error;
			this.DisposeChannel = disposeChannel;
			this.Responded = true;
		}
	}
}
