namespace Zenrovio.Hia.Audiology.Feature.Diagnostics
{
    /// <summary>
    /// A diagnostic that an instrument's feature composition exports; callers ask the
    /// instrument's feature builder for one by its type.
    /// </summary>
    public interface IDiagnostics
    {
    }
}
