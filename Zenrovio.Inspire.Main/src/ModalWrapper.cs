// The program's modal-dialog runner: InspireView.ShowForm shows WinForms and WPF dialogs through it and returns their
// results.
using System.Collections.Generic;
using Zenrovio.Shared.Controls.BalloonWindow;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Shows a dialog modally over the window that is on top: the program's window, or the modal dialog shown last
	/// (dialogs opened from a dialog are owned by it). A dialog that asks to be skipped (e.g. disposed) is not shown.
	/// </summary>
	internal class ModalWrapper
	{
		private static readonly Stack<INativeWindow> _ShownWindows = new Stack<INativeWindow>();
		private readonly INativeWindow _Window;

		public ModalWrapper(INativeWindow window)
		{
			_Window = window;
		}

		/// <summary>
		/// The dialog's result after it closed; null while it has not been shown.
		/// </summary>
		public object DialogResult { get; private set; }

		public void ShowFormAsModal()
		{
			if (_Window.ShouldSkipShow)
			{
				return;
			}
			IDialogOwner owner = _ShownWindows.Count > 0 ? _ShownWindows.Peek() : (IDialogOwner)InspireController.Instance.View;
			_Window.UsingModalWrapper = true;
			_ShownWindows.Push(_Window);
			try
			{
				_Window.ShowDialog(owner);
			}
			finally
			{
				_ShownWindows.Pop();
			}
			DialogResult = _Window.DialogResult;
		}
	}
}
