/*
 * Three string identifiers for one office-system link, used as values in the OSInfo dictionaries.
 */
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class OSInfoDetails
    {
        public string OSName { get; set; }
        public string ModuleId { get; set; }
        public string PatientId { get; set; }
    }
}
