/*
 * Records one reset-to-factory operation on an instrument. It holds the product family, style,
 * serial number, matrix, firmware and side, plus two flags about BLE nonvolatile memory
 * corruption.
 */
namespace Zenrovio.DataTracking.DataTrackingObjects
{
    public class ResetToFactory
    {
        public int ProductFamilyID = default(int);
        public int StyleID = default(int);
        public string SerialNumber = string.Empty;
        public string Matrix = string.Empty;
        public string FirmwareVersion = string.Empty;
        public string Side = string.Empty;
        public bool CanBleNonvolatileMemoryBeCorrupted = default(bool);
        public bool IsBleNonvolatileMemoryCorrupted = default(bool);
    }
}
