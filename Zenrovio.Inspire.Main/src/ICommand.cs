using System;
using System.Windows.Forms;
namespace Zenrovio.Inspire.Main {
	/// <summary>
	/// Defines a command interface.
	/// </summary>
	public interface ICommand {
		/// <summary>
		/// Takes the action assigned to this command.
		/// </summary>
		void Action();
		/// <summary>
		/// Responsible for updating the display.
		/// </summary>
		/// <returns>The display string for this command.</returns>
		string DisplayString();
		/// <summary>
		/// Handles showing the enabled state of the command representation.
		/// </summary>
        /// 0 is disabled.  1 is enabled.  2 is enabled but does not match module.
		/// <returns>A value of 0, 1, or 2.</returns>
		int EnabledState();
		/// <summary>
		/// Handles showing the checked state of the command representation.
		/// </summary>
		/// 1 is checked. 0 is unchecked.
		/// <returns>A value of 1 or 0.</returns>
		int CheckedState();
		/// <summary>
		/// Handles showing the radio state of the command representation.
		/// </summary>
		/// 1 is selected.  0 is unselected.  2 does not match module.
		/// <returns>A value of 1, 0, or 2.</returns>
		int RadioState();
	}
}
