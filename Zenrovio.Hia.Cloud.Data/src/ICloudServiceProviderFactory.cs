namespace Zenrovio.Hia.Cloud.Data
{
    /// <summary>
    /// Interface for auth provider factories
    /// </summary>
    public interface ICloudServiceProviderFactory
    {
        /// <summary>
        /// Each call may return a separate provider that holds its own current user.
        /// </summary>
        ICloudServiceProvider CreateServiceProvider();
    }
}
