/*
 * Supplies a gain control constraint suppressor that never suppresses. IsSuppressed is always
 * false, the scope it begins does nothing when disposed, and Default is one shared instance.
 */
using Zenrovio.Hia.Audiology.Instrument;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class HIAGainControlConstraintSuppressor : IGainControlConstraintSuppressor
    {
        public static readonly HIAGainControlConstraintSuppressor Default = new HIAGainControlConstraintSuppressor();

        public IDisposable BeginSuppressionScope() => new NoopDisposableEnforcementScope();

        public bool IsSuppressed => false;

        public void EndSuppressionScope() { }

        private sealed class NoopDisposableEnforcementScope : IDisposable
        {
            public void Dispose() { }
        }
    }
}
