namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the two-step ear-to-ear enable adjustments (E2EDynamicDirectionalityEnabled,
    /// E2EMachineNoiseEnabled, E2EWindNoiseManagementEnabled, E2EMusicAdaptationEnabled,
    /// E2ESelfCheckInitializationEnabled), whose taper is 0, 1 labelled Off, On.
    /// </summary>
    public enum EnabledLinkedModePosition
    {
        Off = 0,
        On = 1,
    }
}
