/*
 * Lets a caller ask an implementer to recompute its enabled state.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IRefreshEnabledState
    {
        void RefreshEnabledState();
    }
}
