/*
 * Adds a GetDiagnostics<D> extension method to any instrument, which passes the request to a
 * TatraInstrument's feature builder and otherwise returns default(D).
 */
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Diagnostics
{
    public static class IAudiologyInstrumentDiagnosticExtension
    {
        public static D GetDiagnostics<D>(this IAudiologyInstrument instrument) where D : IDiagnostics
        {
            if (instrument is TatraInstrument)
            {
                TatraInstrument tatraInstrument = instrument as TatraInstrument;
                if (tatraInstrument.FeatureBuilder != null)
                {
                    return (tatraInstrument.FeatureBuilder as ITatraDiagnosticsBuilder).GetDiagnostics<D>();
                }
            }
            // This line is reached for non-Tatra instruments or a null FeatureBuilder, so callers
            // receive null whenever D is a reference type.
            return default(D);
        }
    }
}
