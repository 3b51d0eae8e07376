/*
 * Runs an action inline when already on the dispatcher's thread, otherwise marshals it there,
 * either queued without waiting or blocking until done.
 */
using System;
using System.Windows.Threading;

namespace Zenrovio.Shared.Controls.WPF
{
	public static class DispatcherExtensions
	{
		// ReSharper disable once UnusedMember.Global
		public static void BeginCheckedInvoke(this Dispatcher dispatcher, Action action)
		{
			// On the owning thread the action runs immediately rather than being queued behind
			// pending work.
			if (dispatcher.CheckAccess())
				action?.Invoke();
			else
				dispatcher.BeginInvoke(action);
		}

		public static void CheckedInvoke(this Dispatcher dispatcher, Action action)
		{
			if (dispatcher.CheckAccess())
				action?.Invoke();
			else
				dispatcher.Invoke(action);
		}
	}
}
