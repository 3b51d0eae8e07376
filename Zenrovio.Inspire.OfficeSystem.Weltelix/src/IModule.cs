namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// IModule interface
    /// </summary>
    public interface IModule
    {
        #region Properties

        /// <summary>
        /// Gets or sets the module ID.
        /// </summary>
        int ModuleId { get; set; }

        /// <summary>
        /// Gets or sets the module name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        string Path { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// Determines whether this instance is set.
        /// </summary>
        /// <returns>True if set, False otherwise</returns>
        bool IsSet();

        #endregion
    }
}
