using System;

namespace Zenrovio.Rpc
{
	/// <summary>
	/// Represents the method that will be used to handle Error events.
	/// </summary>
	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

	/// <summary>
	/// Provides error data.
	/// </summary>
	public class ErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes the ErrorEventArgs class.
		/// </summary>
		/// <param name="error">The Exception that occurred.</param>
		public ErrorEventArgs(Exception error)
		{
			// Stored as given; a null error is not rejected.
			Error = error;
		}

		/// <summary>
		/// Gets the Exception object.
		/// </summary>
		public Exception Error { get; private set; }
	}
}
