// Stand-in for the NoahLink Wireless 2 programmer SDK, which no registry serves: how the SDK is given a logger factory for its own log output.
using System;
using Microsoft.Extensions.Logging;

namespace Nibelung2.Logging
{
    /// <summary>
    /// Lets the SDK write its log through a Microsoft.Extensions.Logging factory.
    /// </summary>
    public class MicrosoftLoggerFactory : IDisposable
    {
        private readonly ILoggerFactory _loggerFactory;

        public MicrosoftLoggerFactory(ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
        }

        public void Dispose()
        {
            _loggerFactory.Dispose();
        }
    }

    public static class LogManager
    {
        private static MicrosoftLoggerFactory _factory;

        /// <summary>
        /// Sends the SDK's log output to the factory from now on; a later call replaces it.
        /// </summary>
        public static void Initialize(MicrosoftLoggerFactory loggerFactory)
        {
            _factory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
        }
    }
}
