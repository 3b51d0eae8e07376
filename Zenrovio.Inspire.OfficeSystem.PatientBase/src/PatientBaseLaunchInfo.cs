namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using Common;
    using Zenrovio.Framework;

    /// <summary>
    /// Provides the Modules with information that allows them to determine if they 
    /// are being launched because a specific user action or if they are being 
    /// launched after being called from another module (module integration).
    /// </summary>
    /// <!-- PatientBase -->
    public class PatientBaseLaunchInfo : IPatientBaseLaunchInfo
    {
        /// <summary>
        /// Used to return the action that has specificly launched the module or null.
        /// </summary>
        /// <value>The action.</value>
        public IPatientBaseAction Action { get; private set; }

        /// <summary>
        /// Used to return the module id of the module that has called this module 
        /// or zero if this module has been launched from the PatientBase.
        /// </summary>
        /// <value>The module id.</value>
        /// <!-- PatientBase -->
        public int ModuleId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PatientBaseLaunchInfo"/> class.
        /// This constructor is internal to the office system and does not allow the caller to set the
        /// actionToken and this module.
        /// <!-- PatientBase -->   
        /// </summary>
        /// <param name="actionToken">The action token.</param>
        /// <param name="moduleId"></param>
        public PatientBaseLaunchInfo(int moduleId, IPatientBaseActionToken actionToken)
        {
            // A zero module id means the module was launched from the PatientBase rather than
            // called from another module.
            ModuleId = moduleId;
            // The action token passed in is not read here, so Action is always null for launch
            // info built by this constructor.
            Action = null;
        }
    }
}
