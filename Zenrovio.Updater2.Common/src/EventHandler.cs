/*
 * Generic event-handler delegate whose handlers return a result to the raiser.
 */
using System;

namespace Zenrovio.Updater2.Common
{
	public delegate TReturn EventHandler<TEventArgs, TReturn>(object sender, TEventArgs e) where TEventArgs : EventArgs;
}
