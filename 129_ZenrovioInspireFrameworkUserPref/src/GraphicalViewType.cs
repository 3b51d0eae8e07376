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
        SimulatedInsertionGain
    }
}
