using System.Windows.Forms;
using Zenrovio.Shared.Controls.BalloonWindow;
using Zenrovio.Shared.Controls.WPF;
namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// The IDialogOwner interface.
	/// </summary>
	public interface IDialogOwner : IWin32Window, ITopMostDialogOwner
	{
		/// <summary>
		/// Sets the dialog owners of the form passed to the method.
		/// </summary>
		/// <param name="form">
		/// The form to which the dialog owners as set as the owner.
		/// </param>
		void SetAsOwnerOfForm(Form form);
	}
}
