using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.Feature.Diagnostics
{
    /// <summary>
    /// The tinnitus diagnostic that a family's tinnitus provider exports; callers ask the
    /// instrument's feature builder for it by this type.
    /// </summary>
    public interface ITinnitusDiagnostics : IDiagnostics
    {
        /// <summary>
        /// The modelled response of the tinnitus stimulus in the given memory.
        /// </summary>
        CurveCalculation GetStimulusResponse(int memoryIndex);
    }
}
