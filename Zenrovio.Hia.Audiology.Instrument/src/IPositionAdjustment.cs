using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Provides access to the methods and properties of a positional (discrete) hearing instrument adjustment.
    /// </summary>
    public interface IPositionAdjustment : IUpDownAdjustment
    {
        #region Events

        /// <summary>
        /// This event provides a hook for objects interested in changes in the position value to veto or conditionally clamp the change.
        /// 
        /// <see cref="AdjustmentPositionChangeAttemptingEventHandler"/> for additional information on attempt/attempted veto applications.
        /// 
        /// EDGE: The event may fire multiple times in the adjustment class.
        /// </summary>
        event AdjustmentPositionChangeAttemptedEventHandler PositionChangeAttempted;

        /// <summary>
        /// This event provides a hook for objects interested in attempted changes in the position value to clamp or augment the change during `attempt'.
        /// 
        /// Note: It's up to the `listening' object to impose cadence on the activity.
        /// 
        /// EDGE: The event may fire multiple times in the adjustment class.
        /// </summary>
        event AdjustmentPositionChangeAttemptingEventHandler PositionChangeAttempting;
        #endregion

        #region Methods

        /// <summary>
        /// Resets the adjustment to the position it was last set to when set back to the model.
        /// </summary>
        void PositionReset();

        #endregion

        #region Properties
        /// <summary>
        /// Retrieves or sets the value of the current position.
        /// </summary>
        int Position { get; set; }

        /// <summary>
        /// :&gt;<c>Returns the maximum position of the adjustment.</c>
        /// &lt;:
        /// </summary>
        int MaxPosition { get; }

        /// <summary>
        /// :&gt;<c>Returns this adjustment's list of positions.</c>
        /// &lt;:
        /// </summary>
        IEnumerable<int> Positions { get; }

        #endregion Properties
    }
}
