using System.Windows.Forms;
namespace Zenrovio.Inspire.Main {
	/// <summary>
	/// The IfittingDialog interface defines the main methods and properties to be implemented 
	/// by various fitting dialogs.
	/// </summary>
	public interface IFittingDialog : IWin32Window {
		/// <summary>
		/// The Inspire fitting controller.
		/// </summary>
		InspireFittingController Controller { get; }

		/// <summary>
		/// Determines whether a particular feature is available.
		/// </summary>
		/// <param name="feature">The feature</param>
		/// <returns>True if available, otherwise false.</returns>
		bool IsFeatureAvailable(Zenrovio.Inspire.Framework.MVC.FittingFeatures feature);

		/// <summary>
		/// Shows the dialog and returns the dialog result.
		/// </summary>
		/// <returns>The dialog result.</returns>
		object ShowFittingDialog();

		/// <summary>
		/// Determines if the dialog close was forced.
		/// </summary>
		bool WasCloseForced { get; }

		/// <summary>
		/// Forces a close of the dialog.
		/// </summary>
		void ForceClose();

		/// <summary>
		/// Determines whether the dialog is disposed.
		/// </summary>
		bool IsDisposed { get; }

		/// <summary>
		/// Disposes the dialog.
		/// </summary>
		void Dispose();
	}
}
