namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// The "on" position of an Off/On (No/Yes) switch: position 0 is Off or No, position 1 is On
    /// or Yes. Used for the MachineNoiseGainReduction and WindNoiseGainReduction children of the
    /// ear-to-ear noise links.
    /// </summary>
    public enum OnOffPositionNoYesPosition
    {
        On = 1,
    }
}
