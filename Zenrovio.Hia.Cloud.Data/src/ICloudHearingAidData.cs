/*
 * Defines the contracts for fittable items and their hearing-aid data. ICloudHearingAidData holds
 * two kinds of memories. Custom memories hold footprints in two formats, each with a parent
 * version, plus a pending next-gen one. Professional memories hold only a pending next-gen
 * footprint.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zenrovio.Hia.Cloud.Data
{
    public interface ICloudFittableItem
    {
        string PatientID { get; }
        string AidOne { get; set; }
        string AidTwo { get; set; }
        /// <summary>
        /// Keyed by string; the values have the OSInfoDetails shape that
        /// ConnectedPatientExtendedInfo also prints.
        /// </summary>
        Dictionary<string, OSInfoDetails> OSInfo { get; set; }
    }

    public interface ICloudHearingAidData
    {
        string PatientID { get; set; }
        string AidID { get; set; }
        string ConvertedCurrentGenSerialization { get; set; }
        string NextGenSerialization { get; set; }
        List<ICloudCustomMemory> CustomMemories { get; set; }
        List<ICloudProfessionalMemory> ProfessionalMemories { get; set; }
    }

    public interface ICloudCustomMemory
    {
        /// <summary>
        /// Gives MemoryIdentifier the JSON name MemoryIndex, which matches the property name that
        /// ICloudProfessionalMemory uses.
        /// </summary>
        [JsonProperty("MemoryIndex")]
        int MemoryIdentifier { get; }
        string HASerialNumber { get; }
        string Name { get; }
        string UniqueId { get; }
        /// <summary>
        /// The only footprint members with setters; the identity members above are get-only.
        /// </summary>
        string FootprintParametersInNextGenFormat { get; set; }
        string ParentFootprintParametersInNextGenFormat { get; set; }
        string FootprintParametersInCurrentGenFormat { get; set; }
        string ParentFootprintParametersInCurrentGenFormat { get; set; }
        string PendingFootprintParametersInNextGenFormat { get; set; }
    }

    public interface ICloudProfessionalMemory
    {
        string HASerialNumber { get; }
        int MemoryIndex { get; }
        string Name { get; }
        string UniqueId { get; }
        string PendingFootprintParametersInNextGenFormat { get; set; }
    }
}
