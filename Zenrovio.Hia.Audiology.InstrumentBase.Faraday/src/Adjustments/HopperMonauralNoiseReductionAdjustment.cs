/*
 * Noise-reduction adjustment that decides, for each memory environment, whether monaural noise
 * reduction may be used. IsAnAllowedMemoryEnvironment makes that decision.
 * SetEnabledStateForMemoryEnvironment uses it to refresh the performance strings and set the
 * enabled state. TurnOffBasedOnMemoryEnvironment uses it to force the position to 0.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.Definition;

    public class HopperMonauralNoiseReductionAdjustment : MonauralNoiseReductionAdjustment
    {
        public HopperMonauralNoiseReductionAdjustment(IAudiologyInstrument ai) : base(ai)
        {
        }

        public override bool SetEnabledStateForMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            var setEnabledState = IsAnAllowedMemoryEnvironment(memoryEnvironment);
            // Performance strings are refreshed before the enabled state changes, and both use the
            // same result.
            RefreshPerformanceStringList(setEnabledState);

            SetEnabled(setEnabledState);
            return setEnabledState;
        }

        public override bool IsAnAllowedMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            // Coil or loop, music MECO, Shower and Tinnitus environments are never allowed.
            if (!memoryEnvironment.IsCoilOrLoopEnvironment() && !memoryEnvironment.IsMusicMECOEnvironment() && memoryEnvironment != MemoryEnvironment.Shower && memoryEnvironment != MemoryEnvironment.Tinnitus)
            {
                // ClearinghouseStreaming is disallowed only on product families where
                // IsRomeOrNewer2_4GHZ holds.
                if (m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ() && memoryEnvironment == MemoryEnvironment.ClearinghouseStreaming)
                    return false;

                if (IsE2EPhoneStreamingOn())
                {
                    var otherSideInst = m_parentInstrument.GetOtherSideInstrument();
                    var otherSideMemory = otherSideInst?.GetMemory(m_parentMemory.MemoryIndex);
                    // When there is no other-side instrument or memory this is null, so the check
                    // below fails and the environment stays allowed.
                    var otherSideFieldStrengthChecked = otherSideMemory?.MemoryEnvironment.IsCoilOrLoopEnvironment();
                    if (otherSideFieldStrengthChecked == true)
                        return false;
                }

                return true;
            }

            return false;
        }

        public override bool TurnOffBasedOnMemoryEnvironment(MemoryEnvironment memoryEnvironment, bool isTargetMatchInProgress)
        {
            // Returns true only when the environment is disallowed, after setting Position to 0.
            if (!IsAnAllowedMemoryEnvironment(memoryEnvironment))
            {
                Position = 0;
                return true;
            }

            return false;
        }
    }
}
