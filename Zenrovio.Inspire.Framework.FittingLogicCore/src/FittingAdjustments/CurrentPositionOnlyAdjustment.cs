using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    /// <summary>
    /// This class was created to handle a special case like VR shut off. 
    /// With VR shut off, the user can only choose On, so the performance string has to be overridden to just show the current position.
    /// </summary>
    public class CurrentPositionOnlyAdjustment : FittingAdjustment
    {
        private readonly IAdjustment _SourceAdjustment;

        public CurrentPositionOnlyAdjustment(string name, IAdjustment sourceAdjustment)
        {
            _SourceAdjustment = sourceAdjustment;
            _SourceAdjustment.PositionChangeAttempted += SourceAdjustment_PositionChangeAttempted;
            Initialize(name, new[] {_SourceAdjustment.PerformanceString});
        }

        /// <summary>
        /// On each source change, re-initializes with the new string and raises a change at
        /// position 0 so listeners refresh.
        /// </summary>
        void SourceAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            Initialize(Name, new[] { _SourceAdjustment.PerformanceString });
            OnPositionChangeAttempted(new AdjustmentPositionChangeAttemptedEventArgs(0, 0, 0));
        }

        public override void Dispose()
        {
            _SourceAdjustment.PositionChangeAttempted -= SourceAdjustment_PositionChangeAttempted;
        }
    }
}
