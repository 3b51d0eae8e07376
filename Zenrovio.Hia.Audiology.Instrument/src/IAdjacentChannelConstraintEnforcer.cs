using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Applies adjacent-channel constraints. Supports suppression scopes and undoable enforcement
    /// scopes.
    /// </summary>
    public interface IAdjacentChannelConstraintEnforcer
    {
        /// <summary>
        /// Gets the clinically desired difference in dB between the gain of a constrained channel
        /// and its adjacent constraining channel. This value is added to the height of a non-zero 
        /// constraining channel for gain channelConstraint purposes. This allows for differentiation
        /// between two channel levels which would otherwise yield the same result due to firmware
        /// constraints.
        /// </summary>
        double GainOffsetConstraint { get; }

        /// <summary>
        /// The callback returns the adjustments that constrain the named adjustment for a channel
        /// and position.
        /// </summary>
        void EnforceAdjacentChannelConstraint(IChannel channel, string adjustmentName, int constrainingPosition,
            Func<IChannel, int, IList<IChannelAdjustment>> adjustmentsConstrainingCurrentAdjustment);

        /// <summary>
        /// Disposing the returned scope should end suppression. EndEnforcementSuppressionScope is
        /// the explicit counterpart, so begin and end calls must be balanced.
        /// </summary>
        IDisposable BeginEnforcementSuppressionScope();
        void EndEnforcementSuppressionScope();
        bool IsEnforcementSuppressed { get; }

        IUndoableAdjacentChannelConstraintEnforcementScope BeginUndoableEnforcementScope();
    }
}
