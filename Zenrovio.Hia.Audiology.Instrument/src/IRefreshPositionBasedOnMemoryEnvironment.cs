/*
 * Lets a caller have an implementer refresh itself for a given memory environment.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IRefreshPositionBasedOnMemoryEnvironment
    {
        void RefreshBasedOnMemoryEnvironment(MemoryEnvironment memoryEnvironment);
    }
}
