using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Monitors and records the targets and classed adjustments that are affected by the enforcement of the adjacent channel constraint.  The scope allows for undoing the damage
    /// after the enforcement takes place and the scope is disposed.  This is useful when the AdjacentChannelConstraint is required to be enforced without a side effect.
    /// </summary>
    public interface IUndoableAdjacentChannelConstraintEnforcementScope : System.IDisposable
    {
        /// <summary>
        /// Determines whether or not the enforcement of the AdjacentChannelConstraint results in a side-effect on other adjustments in the memory.  True means the effect is undone.
        /// </summary>
        bool UndoOnDispose
        {
            // Read before disposal. When true, disposing the scope reverts the side effects of the
            // enforcement.
            get;
            // Set this before disposing. Setting it afterwards has no effect on the undo.
            set;
        }

        /// <summary>
        /// The IPositionAdjustments that the ACC modifies.
        /// </summary>
        IEnumerable<IPositionAdjustment> AffectedAdjustments { get; }
    }
}
