using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces
{
    /// <summary>
    /// Decides whether a new tinnitus reserve output needs the model curve to be flattened, and applies it.
    /// </summary>
    public interface ITinnitusUserControlReserveOutputCalculator
    {
        /// <summary>
        /// Reads the band headroom the later checks compare against.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Whether raising the reserve output from <paramref name="currentReserveOutput"/> to
        /// <paramref name="adjustedReserveOutput"/> exceeds the band headroom.
        /// </summary>
        bool DoesReserveOutputSettingRequireCurveFlatten(int adjustedReserveOutput, int currentReserveOutput);

        /// <summary>
        /// As above, checked per memory; <paramref name="affectedMemories"/> lists every memory over its headroom.
        /// </summary>
        bool DoesReserveOutputSettingRequireCurveFlatten(int adjustedReserveOutput, int currentReserveOutput, out IEnumerable<int> affectedMemories);

        /// <summary>
        /// Sets the new reserve output and tells whether the curve had to be flattened for it.
        /// </summary>
        ReserveOutputModelCurveFlattenAction SetTinnitusReserveOutput(int currentReserveOutput, int adjustedReserveOutput);
    }
}
