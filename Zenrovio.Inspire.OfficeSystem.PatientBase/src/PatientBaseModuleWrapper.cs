namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using Common;
    /// <summary>
    /// Wraps an IPatientBaseModule object mirroring 
    /// the Noah property signatures for the IModule interface
    /// to improve integration within the system
    /// </summary>
    public class PatientBaseModuleWrapper : IModule
    {
        /// <summary>
        /// Null until the constructor runs; a null module is allowed, so getters fall back to
        /// defaults while setters do not.
        /// </summary>
        private IPatientBaseModule _module = null;

        /// <summary>
        /// Default Constructor to wrap IPatientBaseModule
        /// </summary>
        /// <param name="module"></param>
        public PatientBaseModuleWrapper(IPatientBaseModule module)
        {
            _module = module;
        }

        #region ModuleId
        /// <summary>
        /// Module ID for the PatientBaseModule being wrapped
        /// </summary>
        public int ModuleId
        {
            get 
            {
                // A missing module reads as ModuleId 0 rather than throwing, so callers can query
                // an unset wrapper.
                if (_module == null)
                    return 0;
                else
                    return _module.ModuleId;
            }

            // No null guard here: setting ModuleId on a wrapper built with a null module throws
            // NullReferenceException.
            set
            {
                _module.ModuleId = value;
            }
        }
        #endregion
        #region Name
        /// <summary>
        /// Name property for the PatientBase Module being wrapped
        /// </summary>
        public string Name
        {
            get
            {
                // Returns an empty string for an unset wrapper so display code never sees null
                // from Name.
                if (_module == null)
                    return System.String.Empty;
                else
                    return _module.Name;
            }

            set
            {
                _module.Name = value;
            }
        }
        #endregion

        #region Path
        /// <summary>
        /// Path to the PatientBase Module being wrapped
        /// </summary>
        public string Path
        {
            get
            {
                if (_module == null)
                    return System.String.Empty;
                else
                    return _module.Path;
            }

            // Like the other setters, this throws when the wrapped module is null; check IsSet
            // first.
            set
            {
                _module.Path = value;
            }
        }
        #endregion

        /// <summary>
        /// Determine  whether or not the wrapped object has been initialized
        /// </summary>
        /// <returns>True if the module has been initialized, False otherwise</returns>
        public bool IsSet()
        {
            // The only test for a usable wrapper; the setters depend on this being true.
            return _module != null;
        }
    }
}
