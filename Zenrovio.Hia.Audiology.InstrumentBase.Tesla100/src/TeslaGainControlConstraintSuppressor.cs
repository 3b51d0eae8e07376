using System;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    /// <summary>
    /// A class for sessions with suppressed gain control constraint enforcement.
    /// </summary>
    public class TeslaGainControlConstraintSuppressor : IGainControlConstraintSuppressor
    {
        /// <summary>
        /// Counts the open suppression scopes. Nesting is allowed, and enforcement stays suppressed
        /// until every scope has ended.
        /// </summary>
        private int _numberOfSuppressors = 0;

        #region public Functions

        /// <summary>
        /// Won't enforce while an instance if the returned <see cref="Suppressor"/> remains un-disposed.
        /// </summary>
        public IDisposable BeginSuppressionScope()
        {
            // Creating the Suppressor raises the count straight away, so suppression starts before
            // this method returns.
            var scope = new Suppressor(this);
            return scope;
        }

        /// <summary>
        /// Stops suppressing enforcement. 
        /// </summary>
        public void EndSuppressionScope()
        {
            // Each call lowers the count by one. It can also be called directly, without disposing
            // a scope.
            TrySetEnforcementSupression(false);
        }
        #endregion public Functions

        #region public Properties
        /// <summary>
        /// Returns true if Gain Control Constraint needs to be suppressed.
        /// </summary>
        public bool IsSuppressed
        {
            // Stays true while at least one scope is open. For example, two begun scopes and one
            // ended scope leave it true.
            get { return _numberOfSuppressors > 0; }
        }
        #endregion public Properties

        #region private Functions

        private void TrySetEnforcementSupression(bool suppress)
        {
            // The decrement is clamped at zero. Surplus end calls therefore never make the count
            // negative, and the next begin call restores it to 1.
            _numberOfSuppressors = suppress ? ++_numberOfSuppressors : Math.Max(0, --_numberOfSuppressors);
        }
        #endregion private Functions

        #region private class
        private sealed class Suppressor : IDisposable
        {
            private readonly TeslaGainControlConstraintSuppressor _suppressor;
            /// <summary>
            /// Lets a scope lower the count only once, even if Dispose runs several times.
            /// </summary>
            private bool _isDisposed;

            public Suppressor(TeslaGainControlConstraintSuppressor suppressor)
            {
                _suppressor = suppressor;
                // Increments the shared count on creation. Disposing pairs with this to undo it.
                _suppressor.TrySetEnforcementSupression(true);
            }

            /// <summary>Ends this suppression scope.</summary>
            public void Dispose()
            {
                // Check to see if Dispose has already been called.
                if (_isDisposed)
                {
                    return;
                }

                // Lowers the owner's count before the scope marks itself disposed. A second
                // Dispose call returns early and does not lower the count again.
                _suppressor.EndSuppressionScope();
                _isDisposed = true;
            }
        }
        #endregion
    }
}
