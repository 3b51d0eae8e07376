using System;
using Himsa.Noah.Modules;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// Wraps a patient setup record; every getter allows for a null record.
    /// </summary>
    public class PatientSetupWrapper: IPatientSetup
    {
        private PatientSetup _patientSetup;

        public PatientSetupWrapper(PatientSetup patientSetup)
        {
            _patientSetup = patientSetup;
        }

        /// <summary>
        /// Gets the patient setup ID.
        /// </summary>
        /// <returns>
        /// The patient setup ID.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public Int32 ID { get { return _patientSetup?.ID ?? -1; } }

        /// <summary>
        /// Gets the create date.
        /// </summary>
        /// <returns>
        /// The create date.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public DateTime CreateDate { get { return _patientSetup?.CreateDate ?? DateTime.Now; } }

        /// <summary>
        /// Gets the patient ID.
        /// </summary>
        /// <returns>
        /// The patient ID.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public Int32 PatientId { get { return _patientSetup?.PatientId ?? -1; } }

        /// <summary>
        /// Gets the module ID.
        /// </summary>
        /// <returns>
        /// The module ID.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public Int32 ModuleId { get { return _patientSetup?.ModuleId ?? -1; } }

        /// <summary>
        /// Gets the setup.
        /// </summary>
        /// <returns>
        /// The setup.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public Byte[] Setup { get { return _patientSetup?.Setup; } }
    }
}
