using System;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Interface for a Gaes session
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// Gets the actions.
        /// </summary>
        /// <value>
        /// The actions.
        /// </value>
        IActions Actions { get; }

        /// <summary>
        /// Gets the creation date.
        /// </summary>
        /// <value>
        /// The creation date.
        /// </value>
        DateTime CreationDate { get; }

        /// <summary>
        /// Gets the session id.
        /// </summary>
        /// <value>
        /// The session id.
        /// </value>
        int SessionId { get; }

        /// <summary>
        /// Disposes the specified session.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Determines whether this instance is set.
        /// </summary>
        /// <returns>True if set, False otherwise
        /// </returns>
        bool IsSet();
    }
}
