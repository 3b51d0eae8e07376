using Zenrovio.Inspire.OfficeSystem.PatientBase;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    /// <summary>
    /// Custom implementation of OfficeSystemUser for PatientBase.
    /// </summary>
    public class PatientBaseOfficeSystemUser : OfficeSystemUser
    {
        #region Public Constructor
        /// <summary>
        /// Creates a new instance of type PatientBaseOfficeSystemUser.
        /// </summary>
        public PatientBaseOfficeSystemUser()
        {
            // The constructor calls base.Initialize explicitly instead of the overridden
            // Initialize, so Description is not set here unless the base calls the virtual method
            // itself.
            base.Initialize();

            // Fetch runs only while a PatientBase office system connection exists, so an offline
            // instance keeps its defaults.
            if (PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
                this.Fetch();
        }
        #endregion

        #region Protected Variables

        private const string DESCRIPTION = "PatientBase Office System User";
        #endregion

        #region Protected Methods

        /// <summary>
        /// Initializes the values for this instance to the default values.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Description is assigned after the base defaults so this value replaces any
            // description the base sets.
            this.Description = DESCRIPTION;
        }
        #endregion
    }
}
