/*
 * Maps each memory or global parameter key to a string; memory keys use the implementers' Equals
 * and GetHashCode for lookups.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class ConvertedNextGenFootprints
    {
        public Dictionary<ICloudProfessionalMemory, string> ProfessionalMemories { get; set; }
        public Dictionary<ICloudCustomMemory, string> CustomMemories { get; set; }
        public Dictionary<string, string> GlobalParameters { get; set; }
    }
}
