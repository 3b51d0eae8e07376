using System;

namespace Zenrovio.Hia.Cloud.Data
{
    /// <summary>
    /// Details of a single hearing aid; Manufacturer may be empty, in which case owning types fall
    /// back to "Zenrovio".
    /// </summary>
    [Serializable]
    public class DeviceInfo
    {
        public string AidSide { get; set; }
        public string CircuitFeaturePackageId { get; set; }
        public string SerialNumber { get; set; }
        public string Matrix { get; set; }
        public string Model { get; set; }
        public string Style { get; set; }
        public string Manufacturer { get; set; }
    }
}
