using System.Text.Json;
using System.Threading.Tasks;

namespace Telriria.Programmer.Core.StatisticsCollector
{
    /// <summary>
    /// A source that provides statistics information.
    /// </summary>
    internal interface IStatisticsSource
    {
        /// <summary>
        /// Pulls the statistics from the source.
        /// </summary>
        Task<string> PullStatistics();
        /// <summary>
        /// Resets the collected statistics.
        /// </summary>
        void Reset();
        /// <summary>
        /// Gets the collected statistics as a serialized string.
        /// </summary>
        string GetSerializedStats();
        /// <summary>
        /// Gets the collected statistics as a raw JSON element.
        /// </summary>
        JsonElement GetRawSerializedStats();
    }
}
