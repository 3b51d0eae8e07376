namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// The ear-to-ear part that belongs to a gesture adjustment.
    /// </summary>
    public interface IGestureE2EAdjustment : IAdjustment
    {
        /// <summary>
        /// Settable directly; UpdateEnabledState recomputes it from the position.
        /// </summary>
        bool IsSet { get; set;}
        /// <summary>
        /// Points back to the gesture this E2E part belongs to.
        /// </summary>
        IGestureAdjustment GestureAdjustment { get;}

        /// <summary>
        /// Checks the current position of this adjustment and sets the positional-based E2E boolean value.
        /// </summary>
        void UpdateEnabledState();
    }
}
