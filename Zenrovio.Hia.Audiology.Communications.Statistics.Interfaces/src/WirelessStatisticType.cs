/*
 * Selects a reading's earlier snapshot, later snapshot, or their difference.
 */
namespace Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces {
    public enum WirelessStatisticType : int {
        Before = 0,
        After = 1,
        Delta = 2
    }
}
