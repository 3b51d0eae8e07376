using System;

namespace Zenrovio.Rpc
{
	/// <summary>
	/// Represents the method that will be used to DataTransferEvent events.
	/// </summary>
	public delegate void DataTransferEventHandler(object sender, DataTransferEventArgs e);

	/// <summary>
	/// Provides data for the DataTransferEvent event.
	/// </summary>
	public class DataTransferEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the DataTransferEventArgs class.
		/// </summary>
		/// <param name="messageType">The message type. Either a Request or Response.</param>
		/// <param name="channel">The channel that will be used for data transfer.</param>
		/// <param name="dataSize">The size in bytes of the data that was transfered.</param>
		public DataTransferEventArgs(MessageType messageType, BaseChannel channel, int dataSize)
		{
			// DataSize comes from the string length of the serialized header, so it counts
			// characters rather than encoded bytes.
			this.MessageType = messageType;
			this.Channel = channel;
			this.DataSize = dataSize;
		}

		/// <summary>
		/// Gets the message type, either Request or Response.
		/// </summary>
		public MessageType MessageType
		{
			// Request or Response depends on direction: sends use the channel's own type, receives
			// the opposite.
			get;
			private set;
		}

		/// <summary>
		/// Gets the Channel used for data transfer.
		/// </summary>
		public BaseChannel Channel
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the size in bytes of the data that was transfered.
		/// </summary>
		public int DataSize
		{
			get;
			private set;
		}
	}
}
