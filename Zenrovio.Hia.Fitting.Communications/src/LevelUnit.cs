namespace Zenrovio.Hia.Fitting.Communications
{
    /// <summary>
    /// Unit in which a level is expressed: SPL or HL.
    /// </summary>
    public enum LevelUnit
    {
        SPL,
        HL,
        // Names that Zenrovio.Inspire.Main uses.
        Device,
    }
}
