/*
 * Pairs an adjustment with its synchronising rule. By default the master copies its Position to a
 * slave whenever the two positions differ, and subclasses can override SynchWithSlaveAdjustment to
 * change that rule.
 */
namespace Zenrovio.Hia.Audiology.Instrument.E2EAdjustments
{
    internal class SynchAdjustmentBase : ISynchAdjustment
    {
        private IAdjustment _adjustment { get; set; }

        public SynchAdjustmentBase(IAdjustment adjustment)
        {
            _adjustment = adjustment;
        }
        public virtual bool ConflictExists(ISynchAdjustment conflictingAdjustment)
        {
            return !(this.Adjustment.Position == conflictingAdjustment.Adjustment.Position);
        }
        public virtual void SynchWithSlaveAdjustment(ISynchAdjustment slaveAdjustment)
        {
            if (ConflictExists(slaveAdjustment))
            {
                slaveAdjustment.Adjustment.Position = this.Adjustment.Position;
            }
        }

        public IAdjustment Adjustment
        {
            get
            {
                return _adjustment;
            }
        }
        /// <summary>
        /// Writes Position only when it would change. For example, if the position is already 1,
        /// SetNewPosition(1) leaves the adjustment untouched.
        /// </summary>
        public void SetNewPosition(int newPosition)
        {
            if (Adjustment.Position != newPosition)
            {
                Adjustment.Position = newPosition;
            }
        }
    }
}
