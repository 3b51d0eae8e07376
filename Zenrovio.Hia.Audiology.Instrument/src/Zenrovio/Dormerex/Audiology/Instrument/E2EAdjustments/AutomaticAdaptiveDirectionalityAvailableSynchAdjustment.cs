namespace Zenrovio.Hia.Audiology.Instrument.E2EAdjustments
{
    /// <summary>
    /// Aad Synching can be enabled or disabled during E2E configuration
    /// This adjustment will synch these two settings together
    /// </summary>
    internal class AutomaticAdaptiveDirectionalityAvailableSynchAdjustment : SynchAdjustmentBase
    {
        public AutomaticAdaptiveDirectionalityAvailableSynchAdjustment(IAdjustment adjustment) : base(adjustment) { }

        /// <summary>
        /// Any disagreement resolves both sides to position 1 rather than copying the master's
        /// position as the base class does.
        /// </summary>
        public override void SynchWithSlaveAdjustment(ISynchAdjustment slaveAdjustment)
        {
            if (ConflictExists(slaveAdjustment))
            {
                this.SetNewPosition(1);
                slaveAdjustment.SetNewPosition(1);
            }
        }
    }
}
