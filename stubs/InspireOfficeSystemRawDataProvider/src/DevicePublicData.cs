// Stand-in for the native half of InspireOfficeSystemRawDataProvider (C++/CLI over the NOAH host's audiological data SDK), which no registry serves: the public fields of a NOAH device record.
namespace InspireOfficeSystemRawDataProvider
{
    public class DevicePublicData
    {
        public string SerialNumber { get; set; }
        public string TypeName { get; set; }
    }
}
