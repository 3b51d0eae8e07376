/*
 * Hands out audiology providers by type, limited to IAudiologyProvider implementations.
 */
namespace Zenrovio.Hia.Audiology.InternalProviders
{
    public interface IAudiologyProviderFactory
    {
        T GetAudiologyProvider<T>() where T : IAudiologyProvider;
    }
}
