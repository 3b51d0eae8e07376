/*
 * Carries a notification text in an event, fixed at construction.
 */
using System;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
	public class NotificationPromptEventArgs : EventArgs
	{
		public NotificationPromptEventArgs(string notification)
		{
			Notification = notification;
		}

		public string Notification { get; private set; }
	}
}
