/*
 * Serializable holder for one hearing aid's cloud record, pairing patient and aid IDs with two
 * serialized settings strings and lists of custom and professional memories, which stay null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    [Serializable]    
    public class FirebaseHearingAidData : ICloudHearingAidData
    {
        // ### Public Properties ###

        public string PatientID { get; set; }
        public string AidID { get; set; }
        public string ConvertedCurrentGenSerialization { get; set; }
        public string NextGenSerialization { get; set; }
        public List<ICloudCustomMemory> CustomMemories { get; set; }
        public List<ICloudProfessionalMemory> ProfessionalMemories { get; set; }
    }
}
