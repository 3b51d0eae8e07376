using Zenrovio.Hia.Audiology.Feature.Diagnostics;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature
{
    /// <summary>
    /// A Tatra feature builder that also hands out the diagnostics its composition exports.
    /// </summary>
    public interface ITatraDiagnosticsBuilder
    {
        D GetDiagnostics<D>() where D : IDiagnostics;
    }
}
