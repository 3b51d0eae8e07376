namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// The enumeration that represents the different types of state of transition.
    /// </summary>
    public enum InstrumentTransitionState
    {
        /// <summary>
        /// the transition state couldn't be determined.
        /// </summary>
        UnknownTransitionState,

        /// <summary>
        /// some aid other than the expected aid connected.
        /// </summary>
        DifferentAidConnected,

        /// <summary>
        /// the aid that is expected is connected.
        /// </summary>
        SameAidConnected,
        // Names that Zenrovio.Inspire.Main uses.
        AboutToChange,
        FinishedChanging,
    }
}
