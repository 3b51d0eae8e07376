namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// IActions interface
    /// </summary>
    public interface IActions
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
        /// Adds the specified action.
        /// </summary>
        /// <param name="action">The action to add.</param>
        void Add(IAction action);

        /// <summary>
        /// Gets the action by action id.
        /// </summary>
        /// <param name="actionId">The action id.</param>
        /// <returns>The action associated with the key actionId</returns>
        IAction GetAction(int actionId);

        /// <summary>
        /// Gets the action by its index (not id!)
        /// </summary>
        /// <param name="id">The index of the action.</param>
        /// <returns>The action located at the particular index specified</returns>
        IAction GetActionById(int id);

        /// <summary>
        /// Determines whether this instance is set.
        /// </summary>
        /// <returns>True if set, False otherwise</returns>
        bool IsSet();

        #endregion
    }
}
