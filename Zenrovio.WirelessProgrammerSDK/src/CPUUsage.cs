namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// CPU usage statistics of the USB wireless programmer, one raw byte each.
    /// </summary>
    public class CPUUsage
    {
        internal CPUUsage() { }

        public byte CurrentUsage { get; set; }
        public byte AverageUsage { get; set; }
        public byte PeakUsage { get; set; }
        public byte PeakAverageUsage { get; set; }
    }
}
