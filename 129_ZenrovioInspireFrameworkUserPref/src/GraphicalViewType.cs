namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// The values are stored by position, so adding members in the middle would change stored
    /// choices.
    /// </summary>
    public enum GraphicalViewType
    {
        TwoCCOutput,
        TwoCCGain,
        RealEarResponse,
        SimulatedInsertionGain,
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        REAR_LOF = 4,
        REAR_LTASS = 5,
        RETSPL_LOF = 6,
        RETSPL_LTASS = 7
    }
}
