/*
 * Contract for an adjustment that can detect and resolve conflicts with a counterpart adjustment
 * and move to a new position.
 */
namespace Zenrovio.Hia.Audiology.Instrument.E2EAdjustments
{
    interface ISynchAdjustment
    {
        bool ConflictExists(ISynchAdjustment conflictingAdjustment);
        void SynchWithSlaveAdjustment(ISynchAdjustment slaveAdjustment);

        IAdjustment Adjustment { get; }
        void SetNewPosition(int position);
    }
}
