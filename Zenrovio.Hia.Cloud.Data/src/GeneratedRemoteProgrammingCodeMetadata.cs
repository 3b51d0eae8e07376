/*
 * A mutable bag of strings describing who generated a code and for which patient. Dates are kept
 * as raw strings and never parsed here.
 */
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class GeneratedRemoteProgrammingCodeMetadata
    {
        public string AudId { get; set; }
        public string InsertDate { get; set; }
        public string ModuleId { get; set; }
        public string OSName { get; set; }
        public string PatientBirthdate { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientLastName { get; set; }
        public string PatientId { get; set; }
        public string UpdateDate { get; set; }
    }
}
