/**
 * Enumeration for features in a hearing instrument.
 */
namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// Values are fixed codes with gaps, not positions, so a new member needs a code not already
    /// used unless it is meant as an alias.
    /// </summary>
    public enum EngineeringInstrumentFeature
    {
        SingleMicrophoneDirectionality = 1,
        Omni                           = 2,
        ProgrammableTelecoil           = 4,
        AutomaticTelecoil              = 5,
        AnalogVolumeControl            = 6,
        MultipleMemories               = 22,
        DualMicrophoneDirectionality   = 23,
        Telecoil                       = 47,
        AutoSwitch                     = 48,

        /// <summary>
        /// SingleMemory and OneMemory both equal 41, so turning 41 back into a name may give either
        /// one.
        /// </summary>
        SingleMemory                   = 41,
        OneMemory                      = 41,
        
        TwoMemory                      = 45,
        ThreeMemory                    = 49,
        FourMemory                     = 46,
        /// <summary>
        /// The next four lines are aliases of earlier members and add no new codes.
        /// </summary>
        OmniDirectionalMicrophone = Omni,
        DirectionalSingleMicrophone = SingleMicrophoneDirectionality,
        DirectionalDualMicrophone = DualMicrophoneDirectionality,
        MultiMemory = MultipleMemories,
        MemoryCountSingleAndDual = 50,
        MultiplememoryAndDual = 51,
        // Roxo 100 microphone manager (Zenrovio.Hia.Engineering.Instrument.Roxo)
        MicManager = 52,
    }
}
