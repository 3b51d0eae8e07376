/*
 * Declares SetCursorTypeEvent and a method taking a CursorType from the shared WPF controls
 * namespace.
 */
using System;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ISetCursorTypeNotifier
	{
		event EventHandler<SetCursorTypeEventArgs> SetCursorTypeEvent;
		void SetCursorType(CursorType cursorType);
	}
}
