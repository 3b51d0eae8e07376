namespace Zenrovio.PatientBase.Sync.Service
{
    using System;
    using System.Globalization;

    /// <summary>
    /// This class functions primarily as a wrapper for SyncScopeDescription
    /// </summary>
    public class SyncScope
    {
        #region Fields (2)

        /// <summary>
        /// Shared by every machine's scope; the template is created once in the cloud database and
        /// each scope is populated from it.
        /// </summary>
        public static string ScopeTemplateName = "CompanyData_Template";
        private const string BaseScopeName = "CompanyData";

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the SyncScope class.
        /// </summary>
        public SyncScope(Guid machineId)
        {
            MachineId = machineId;
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// The id of the machine relating to this sync scope.
        /// </summary>
        public Guid MachineId { get; set; }

        /// <summary>
        /// Gets the scope name.
        /// </summary>
        /// <value>The name of the scope.</value>
        public string Name
        {
            get
            {
                // One scope per machine, for example "CompanyData_" followed by the machine GUID
                // in its default hyphenated format.
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", BaseScopeName,
                    MachineId);
            }
        }

        #endregion Properties

        #region Methods (1)

        #region Public Methods (1)

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }

        #endregion Public Methods

        #endregion Methods
    }
}
