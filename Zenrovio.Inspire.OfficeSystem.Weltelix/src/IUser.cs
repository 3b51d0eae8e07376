namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// IUser interface
    /// </summary>
    public interface IUser
    {
        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        #endregion
        #region Methods

        /// <summary>
        /// Gets the setup data.
        /// </summary>
        /// <returns>The setup data bytes</returns>
        byte[] GetSetupData();

        /// <summary>
        /// Sets the setup data.
        /// </summary>
        /// <param name="data">The data.</param>
        void SetSetupData(byte[] data);

        /// <summary>
        /// Determines whether this instance is set.
        /// </summary>
        /// <returns>True if set, False otherwise</returns>
        bool IsSet();

        #endregion
    }
}
