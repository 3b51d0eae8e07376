namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    /// <summary>
    /// Levels of the first-generation (HIA) experience manager adjustment that the Tesla
    /// generation 2 adjustment swaps and pushes positions with; each value is the HIA adjustment's
    /// position. Expert is the level 3 that the Tesla sync reads as
    /// Experienced, Both the HIA adjustment's starting level 2, which takes no gain offset.
    /// </summary>
    public enum ExperienceLevelGeneration
    {
        Both = 2,
        Expert = 3
    }
}
