using Zenrovio.Shared.Controls.BalloonWindow;
using Zenrovio.Shared.Controls.WPF;
using System.ComponentModel;
namespace Zenrovio.Inspire.Main {
	/// <summary>
	/// The INativeWindow Interface is the interface for native windows such as forms.
	/// </summary>
	public interface INativeWindow : IDialogOwner, ITopMostDialogOwner {
		/// <summary>
		/// The dialog result.
		/// </summary>
		object DialogResult { get; }
		/// <summary>
		/// Determines if using a modal wrapper.
		/// </summary>
		bool UsingModalWrapper { set; }
        /// <summary>
        /// Gets whether to skip the show.
        /// </summary>
        bool ShouldSkipShow { get; }
		/// <summary>
		/// Covers the dialog close.
		/// </summary>
		event CancelEventHandler Closing;
		/// <summary>
		/// Notifies when the owned dialog closes.
		/// </summary>
		event System.EventHandler Closed;

		/// <summary>
		/// Shows the dialog under the specified owner.
		/// </summary>
		/// <param name="owner">The owner</param>
		void ShowDialog(IDialogOwner owner);

		/// <summary>
		/// Closes the dialog.
		/// </summary>
		void Close();
	}
}
