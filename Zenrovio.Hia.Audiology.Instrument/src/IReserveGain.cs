using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Sharedby VolumeControlSettingAdjustment and DataLoggingAdjustment 
    /// </summary>
    public interface IReserveGain
    {
        /// <summary>
        /// What the maximum available virtual reserve gain is when desired reserve gain cannot preserve the original response curve.
        /// 
        /// Set to -1 until the first call to the method, WillDesiredReserveAffectResponseCurveShape.
        /// </summary>
        int MaxAvailableReserveGainWithoutAffectingResponseCurveShape { get; }

        /// <summary>
        /// Determines whether a targeted virtual reserve gain is possible without affecting the response curve shape.
        /// </summary>
        /// <param name="desiredReserve">The desired virtual gain reserve, in dB, to check.</param>
        /// <param name="affectedMemories">The memories whose response curve shape would be affected.</param>
        bool WillDesiredReserveAffectResponseCurveShape(double desiredReserve, out IEnumerable<IMemory> affectedMemories);

        /// <summary>
        /// This is used to force the firmware reserve gain to a specific value
        /// </summary>
        void ForceRefresh();
    }
}
