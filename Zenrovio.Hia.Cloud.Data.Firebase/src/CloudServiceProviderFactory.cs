namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    using System;

    /// <summary>
    /// Factory to create the Cloud Service Provider used by virtual fitting SDK to talk to cloud. Deals separately for test and real environments.
    /// </summary>
    public class CloudServiceProviderFactory : ICloudServiceProviderFactory
    {
        private readonly log4net.ILog _logger;

        private readonly DatabaseEnvironment _databaseEnvironment;

        /// <summary>Initializes a new instance of the <see cref="CloudServiceProviderFactory" /> class.</summary>
        /// <param name="logger">The logger to be used for logging operations.</param>
        /// <param name="databaseEnvironment">The database environment. This is used to select the DB we want to use. Production or Test. So we can reuse the same service provider.<see cref="DatabaseEnvironment"/></param>
        public CloudServiceProviderFactory(log4net.ILog logger, DatabaseEnvironment databaseEnvironment)
        {
            // Only the logger is checked because the environment is a value type and always has a
            // value.
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            this._logger = logger;
            this._databaseEnvironment = databaseEnvironment;
        }

        /// <summary>Creates the service provider.</summary>
        /// <returns></returns>
        public ICloudServiceProvider CreateServiceProvider()
        {
            // The environment is logged on every creation, so the logs show which database each
            // provider instance targeted.
            this._logger.Info(System.FormattableString.Invariant($"INITIALIZING SERVICE PROVIDER - {this._databaseEnvironment}"));

            // A new provider is returned on each call; no instance is cached or shared between
            // calls.
            return new GoogleZenrovioAuthServiceProvider(_logger, this._databaseEnvironment);
        }
    }
}
