namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    using Zenrovio.Inspire.OfficeSystem.Interfaces;

    /// <summary>
    /// Null implementation of office system module for PMS functionality.
    /// </summary>
    internal class NullOfficeSystemModule : IModule
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="NullOfficeSystemModule"/> class.
        /// </summary>
        /// <param name="moduleId">The module ID.</param>
        /// <param name="name">The module name.</param>
        public NullOfficeSystemModule(int moduleId, string name)
        {
            // Only stores the values; Path is left null until it is assigned.
            this.ModuleId = moduleId;
            this.Name = name;
        }

        /// <summary>
        /// Gets or sets the module ID.
        /// </summary>
        public int ModuleId { get; set; }

        #region IModule Members

        /// <summary>
        /// Gets or sets the module name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        public string Path { get; set; }

        /// <summary>
        /// Determines whether [is set].
        /// </summary>
        /// <returns> Always returns true in the NullOfficeSystemModule implementation.
        /// </returns>
        public bool IsSet()
        {
            // Reports set even though no hub is behind it, so callers treat this module as
            // present.
            return true;
        }
        #endregion


    }
}
