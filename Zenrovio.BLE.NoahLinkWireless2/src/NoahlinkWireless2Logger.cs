/*
 * Adapts Microsoft.Extensions.Logging onto BLELogging. Each message carries a tab-separated level
 * tag, the category name, the formatted text and any exception. Whether logging is enabled depends
 * only on BLELogging.Enabled, never on the level, and scopes are not supported.
 */
using BLEInterfaces;
using Microsoft.Extensions.Logging;
using System;

namespace BLE.NoahLinkWireless2
{
    internal class NoahlinkWireless2Logger : ILogger
    {
        private readonly string _name;

        public NoahlinkWireless2Logger(string name)
        {
            _name = name;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            // Returns null because scopes carry no state here.
            return null;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return BLELogging.Enabled;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // A null formatter drops the message, even when an exception is present.
            if (!IsEnabled(logLevel) || formatter == null)
                return;

            try
            {
                // The exception text follows the formatted text after one space. With no exception
                // the message ends in that trailing space.
                var message = $"{_name}\t{formatter(state, exception)} {exception}";

                if (!string.IsNullOrEmpty(message) || exception != null)
                {
                    // Example: level Warning, category "Scan" and text "done" give
                    // "\tWARN\tScan\tdone ".
                    switch (logLevel)
                    {
                        case LogLevel.Critical:
                            message = "\tFATAL\t" + message;
                            break;

                        case LogLevel.Error:
                            message = "\tERROR\t" + message;
                            break;

                        case LogLevel.Warning:
                            message = "\tWARN\t" + message;
                            break;

                        case LogLevel.Information:
                            message = "\tINFO\t" + message;
                            break;

                        case LogLevel.Debug:
                            message = "\tDEBUG\t" + message;
                            break;

                        case LogLevel.Trace:
                            message = "\tTRACE\t" + message;
                            break;

                        // LogLevel.None and any unlisted value are tagged INFO.
                        default:
                            message = "\tINFO\t" + message;
                            break;
                    }

                    BLELogging.LogString(message, false);
                }
            }
            catch (Exception ex)
            {
                // A throwing formatter is caught here and logged with the true flag, so logging
                // never throws into the caller.
                BLELogging.LogString($"{nameof(NoahlinkWireless2Logger)} - {nameof(Log)} caught exception: {ex}", true);
            }
        }
    }
}
