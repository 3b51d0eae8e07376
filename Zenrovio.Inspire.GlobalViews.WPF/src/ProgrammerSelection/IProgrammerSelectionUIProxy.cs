using System.Windows.Forms;
using Zenrovio.Inspire.Framework.CustomMessageCore;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection {
    /// <summary>
	/// Simple wrapper interface for showing dialog boxes.
	/// </summary>
	public interface IProgrammerSelectionUIProxy
	{
		/// <summary>
		/// Simple messagebox UI proxy function.
		/// </summary>
		string ShowSimpleMessageBox(string text, string title, MessageBoxButtons buttons, CustomMessageBoxIcon icon);
	}
}
