/*
 * Hands out one NoahlinkWireless2Logger per category name and disposes registered providers when
 * it is disposed.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BLE.NoahLinkWireless2
{
    internal class NoahlinkWireless2LoggerFactory : ILoggerFactory
    {
        private readonly ConcurrentDictionary<string, ILogger> _loggers = new ConcurrentDictionary<string, ILogger>();
        private readonly List<ILoggerProvider> _loggerProviders = new List<ILoggerProvider>();

        public void AddProvider(ILoggerProvider provider)
        {
            // Providers are only kept so they can be disposed later, because CreateLogger never
            // consults them.
            _loggerProviders.Add(provider);
        }

        public ILogger CreateLogger(string categoryName)
        {
            // A new logger is built on every call, but only the first one for a category is stored
            // and returned afterwards.
            return _loggers.GetOrAdd(categoryName, new NoahlinkWireless2Logger(categoryName));
        }

        public void Dispose()
        {
            foreach (var loggerProvider in _loggerProviders)
            {
                loggerProvider.Dispose();
            }

            _loggers.Clear();
            _loggerProviders.Clear();
        }
    }
}
