/*
 * Four byte CPU usage readings; only this assembly creates one, yet any caller may set them.
 */
namespace Zenrovio.Sharc2SDK
{
    public class CPUUsage
    {
        internal CPUUsage() { }

        public byte CurrentUsage { get; set; }
        public byte AverageUsage { get; set; }
        public byte PeakUsage { get; set; }
        public byte PeakAverageUsage { get; set; }
    }
}
