using System;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// IEventPublisher interface
    /// </summary>
    public interface IEventPublisher
    {
        /// <summary>
        /// Notification event for the publisher
        /// </summary>
        event EventHandler Notify;
    }
}
