using System;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// Event arguments that are associated with the checked
	/// changed events of an option.
	/// </summary>
	public class OptionCheckedChangedEventArgs : EventArgs
	{
		private bool _OptionChecked;
		/// <summary>
		/// The -1 default is always overwritten by the constructor, so Index is only -1 when a
		/// caller passes it.
		/// </summary>
		private int _Index = -1; // -1 to represent not found in the OptionGroup

		#region Constructor

		public OptionCheckedChangedEventArgs(int index, bool optionChecked)
		{
			_Index = index;
			_OptionChecked = optionChecked;
		}
		#endregion

		#region properties
		public int Index
		{
			get { return _Index; }
		}

		public bool Checked
		{
			get { return _OptionChecked; }
		}
		#endregion
	}
}
