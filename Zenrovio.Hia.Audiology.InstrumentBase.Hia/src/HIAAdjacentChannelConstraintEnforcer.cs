using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Adjacent channel constraint enforcer of the HIA base instrument. The HIA base instrument's
    /// channel adjustments carry no adjacent channel gain rule (families that have one, such as
    /// Tesla, return their own enforcer), so enforcement leaves the channels as they are; the
    /// suppression scopes are counted as the interface describes.
    /// </summary>
    public class HIAAdjacentChannelConstraintEnforcer : IAdjacentChannelConstraintEnforcer
    {
        /// <summary>
        /// The enforcer the HIA base instrument returns.
        /// </summary>
        public static readonly HIAAdjacentChannelConstraintEnforcer Default = new HIAAdjacentChannelConstraintEnforcer();

        private int _numberOfSuppressors;

        public double GainOffsetConstraint { get { return 0.0; } }

        public void EnforceAdjacentChannelConstraint(IChannel channel, string adjustmentName, int constrainingPosition,
            Func<IChannel, int, IList<IChannelAdjustment>> adjustmentsConstrainingCurrentAdjustment)
        {
            // No adjacent channel rule applies to the HIA base instrument's channels.
        }

        public IDisposable BeginEnforcementSuppressionScope()
        {
            _numberOfSuppressors++;
            return new EnforcementSuppressor(this);
        }

        public void EndEnforcementSuppressionScope()
        {
            if (_numberOfSuppressors > 0)
            {
                _numberOfSuppressors--;
            }
        }

        public bool IsEnforcementSuppressed
        {
            get { return _numberOfSuppressors > 0; }
        }

        public IUndoableAdjacentChannelConstraintEnforcementScope BeginUndoableEnforcementScope()
        {
            // Enforcement changes no other adjustment here, so the scope has nothing to undo.
            return new UndoableEnforcementScope();
        }

        private sealed class EnforcementSuppressor : IDisposable
        {
            private readonly HIAAdjacentChannelConstraintEnforcer _enforcer;
            private bool _isDisposed;

            public EnforcementSuppressor(HIAAdjacentChannelConstraintEnforcer enforcer)
            {
                _enforcer = enforcer;
            }

            public void Dispose()
            {
                if (_isDisposed)
                {
                    return;
                }
                _isDisposed = true;
                _enforcer.EndEnforcementSuppressionScope();
            }
        }

        private sealed class UndoableEnforcementScope : IUndoableAdjacentChannelConstraintEnforcementScope
        {
            public bool UndoOnDispose { get; set; }

            public IEnumerable<IPositionAdjustment> AffectedAdjustments
            {
                get { return new IPositionAdjustment[0]; }
            }

            public void Dispose()
            {
            }
        }
    }
}
