namespace Zenrovio.Hia.Audiology.Feature.Diagnostics
{
    /// <summary>
    /// The tinnitus diagnostic that a family's tinnitus provider exports; callers ask the
    /// instrument's feature builder for it by this type.
    /// </summary>
    public interface ITinnitusDiagnostics : IDiagnostics
    {
    }
}
