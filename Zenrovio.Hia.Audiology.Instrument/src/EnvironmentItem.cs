namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A class representing the environments associated with a memory.
    /// </summary>
    [DebuggerDisplay("{m_Environment}, {MemoryEnvironmentType}")]
    public class EnvironmentItem : INotifyPropertyChanged
    {
        /// <summary>
        /// The enumerated MemoryEnvironment that represents the environment.
        /// </summary>
        private readonly MemoryEnvironment m_Environment;

        /// <summary>
        /// The friendly text name for the environment.
        /// </summary>
        private readonly string m_Name = string.Empty;

        /// <summary>
        /// Initializes a new instance of the EnvironmentItem class.
        /// </summary>
        /// <param name="environment">The base environment.</param>
        /// <param name="name">The friendly name for the environment.</param>
        public EnvironmentItem(MemoryEnvironment environment, string name)
        {
            // Both fields are readonly and set only here, so an item never changes after
            // construction. The name is stored as given, and a null name replaces the empty-string
            // default.
            m_Environment = environment;
            m_Name = name;
        }

        #region Properties

        /// <summary>
        /// Gets the base memory environment.
        /// </summary>
        public MemoryEnvironment MemoryEnvironment
        {
            get { return m_Environment; }
        }

        /// <summary>
        /// Gets the friendly text name for the environment.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Gets the memory environment type.
        /// </summary>
        public MemoryEnvironmentType MemoryEnvironmentType
        {
            // Computed from the environment on every read, so it always agrees with
            // MemoryEnvironment.
            get { return m_Environment.GetMemoryEnvironmentType(); }
        }

        #endregion Properties

        /// <summary>
        /// Returns the memory environment type for the provided memory environment.
        /// </summary>
        /// <param name="environment">The memory environment.</param>
        /// <returns>The <see cref="MemoryEnvironmentType"/> for the provided environment.</returns>
        [Obsolete("Please use the GetMemoryEnvironment() extension off of MemoryEnvironment.")]
        public static MemoryEnvironmentType GetMemoryEnvironmentType(MemoryEnvironment environment)
        {
            // Calls the extension method, so both give the same result for the same environment.
            return environment.GetMemoryEnvironmentType();
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The event fired when the properties of this class change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when a property changes.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
