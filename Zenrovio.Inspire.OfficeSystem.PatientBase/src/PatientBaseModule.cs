namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

    /// <summary>
    /// Provides the module information for integration with the PatientBase.
    /// </summary>
    /// <!-- PatientBase -->
    public class PatientBaseModule : IPatientBaseModule
    {

        /// <summary>
        /// Gets or sets the module id.
        /// </summary>
        /// <value>The module id.</value>
        /// <!-- PatientBase --> 
        public int ModuleId { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        /// <!-- PatientBase -->   
        public string Name { get; set; }

        /// <summary>
        /// The location of the module
        /// </summary>
        public string Path { get; set; }
    }
}
