using System;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Represents the method that will handle an event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event data for the event.</param>
    public delegate TReturn EventHandler<TEventArgs, TReturn>(object sender, TEventArgs e) where TEventArgs : EventArgs;
}
