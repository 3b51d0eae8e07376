namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Expansion mode that the instrument builder stores in the fitting MDA.
    /// </summary>
    public enum ExpansionMode
    {
        // Off is 0, as in HIAExpansionAdjustment's own ExpansionMode (Off, Low, High).
        Off = 0
    }
}
