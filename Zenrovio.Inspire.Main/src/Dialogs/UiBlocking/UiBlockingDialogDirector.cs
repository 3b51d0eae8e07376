// The UI-blocking dialog of the report printer, which builds and prints its pages while the user cannot change the
// fitting.
using System;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Zenrovio.Inspire.Main.Dialogs.UiBlocking
{
	/// <summary>
	/// Shows a modal dialog with a message and runs an action once the dialog is up; the dialog closes when the action
	/// ends, also when it throws (the exception is then rethrown to the caller).
	/// </summary>
	public static class UiBlockingDialogDirector
	{
		public static void BlockUiAndExecuteAction(WPFDialog dialog, Action action, string message)
		{
			Exception failure = null;
			dialog.Title = message;
			dialog.ShowSystemMenu = false;
			dialog.SizeToContent = SizeToContent.WidthAndHeight;
			dialog.Content = new TextBlock { Text = message, Margin = new Thickness(24) };
			dialog.ContentRendered += (sender, e) => dialog.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
			{
				try
				{
					action();
				}
				catch (Exception ex)
				{
					failure = ex;
				}
				finally
				{
					dialog.PerformClose();
				}
			}));
			dialog.ShowDialog();
			if (failure != null)
			{
				ExceptionDispatchInfo.Capture(failure).Throw();
			}
		}
	}
}
