namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// ISessions Interface
    /// </summary>
    public interface ISessions
    {
        #region Properties

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        int Count { get; }

        #endregion
        #region Methods

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The session of index</returns>
        ISession GetSession(int index);

        /// <summary>
        /// Determines whether this instance is set.
        /// </summary>
        /// <returns>True if set, False otherwise</returns>
        bool IsSet();

        #endregion
    }
}
