/*
 * A mutable, serializable bag of office-system, launch-module and patient fields; PatientBirthDate
 * is nullable, so an unknown birth date stays null.
 */
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class CloudTokenGenerationOfficeSystemMetadata
    {
        public string OfficeSystemIdentifier { get; set; }
        public string LaunchModuleIdentifier { get; set; }
        public string PatientIdentifier { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientLastName { get; set; }
        public DateTime? PatientBirthDate { get; set; }
        public string NoahEsUserId { get; set; }
    }
}
