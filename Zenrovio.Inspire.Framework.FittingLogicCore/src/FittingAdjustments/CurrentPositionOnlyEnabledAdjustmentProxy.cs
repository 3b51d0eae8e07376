using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    /// <summary>
    /// This class was created to handle a special case like VR shut off. 
    /// With VR shut off, the user can only choose On, so the Taper needs to be set to enable the position that is in the adjustment.
    /// </summary>
    public class CurrentPositionOnlyEnabledAdjustmentProxy : FittingAdjustmentProxy
    {
        /// <summary>
        /// This is a separate Taper copy, so the enabled states set here do not touch the real
        /// adjustment's taper.
        /// </summary>
        private readonly Taper _taper;
        public CurrentPositionOnlyEnabledAdjustmentProxy(IAdjustment adjustment) : base(adjustment)
        {
            _taper = new Taper(adjustment.Taper.ToArray());
            UpdateEnabledStates(adjustment);
        }

        /// <summary>
        /// Enables only the current position and disables every other one. For example, at Position
        /// 2 with 4 states the result is {false, false, true, false}. The adjustment must be an
        /// IPositionAdjustment or the cast throws.
        /// </summary>
        private void UpdateEnabledStates(IAdjustment adjustment)
        {
            var enabledStates = (bool[])adjustment.Taper.EnabledStates.Clone();
            for (var i = 0; i < enabledStates.Length; i++)
            {
                enabledStates[i] = i == ((IPositionAdjustment)adjustment).Position;
            }

            _taper.EnabledStates = enabledStates;
        }

        protected override void OnPositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs positionChangeAttemptedArgs)
        {
            base.OnPositionChangeAttempted(positionChangeAttemptedArgs);
            // Runs after the base handler so the enabled state follows the position the real
            // adjustment ends up at.
            UpdateEnabledStates(_RealAdjustment);
        }

        /// <summary>
        /// Gets the taper.
        /// Taper cannot be set.
        /// </summary>
        /// <value>The taper.</value>
        public override Taper Taper
        {
            get
            {
                return _taper;
            }
        }
    }
}
