namespace Zenrovio.Hia.Fitting.Communications
{
    /// <summary>
    /// Unit in which a level is expressed: SPL or HL.
    /// </summary>
    public enum LevelUnit
    {
        SPL,
        HL,
        // Other-version names that 063 uses; no file gives their meaning or values.
        Device,
    }
}
