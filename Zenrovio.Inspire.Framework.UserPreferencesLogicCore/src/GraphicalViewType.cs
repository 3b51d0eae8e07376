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
        // Zenrovio.Inspire.Framework.FittingLogicCore's names for the stored choices: REAR is the real-ear coupler, RETSPL the 2cc one; LOF is the
        // output view (as its real-ear response), LTASS the gain view.
        REAR_LOF = RealEarResponse,
        REAR_LTASS = SimulatedInsertionGain,
        RETSPL_LOF = TwoCCOutput,
        RETSPL_LTASS = TwoCCGain
    }
}
