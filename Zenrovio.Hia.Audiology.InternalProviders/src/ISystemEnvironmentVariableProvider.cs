/*
 * Provides a configuration path string as an audiology provider.
 */
namespace Zenrovio.Hia.Audiology.InternalProviders
{
    public interface ISystemEnvironmentVariableProvider : IAudiologyProvider
    {
        string ConfigPath { get; }
    }
}
