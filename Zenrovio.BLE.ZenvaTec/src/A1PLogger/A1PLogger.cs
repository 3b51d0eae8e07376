/*
 * Bridges Microsoft.Extensions.Logging to a log4net-backed IBasicLog. The provider hands out one
 * A1PLogger per category name. Each logger checks the log4net level for the requested LogLevel,
 * puts a tab-delimited level tag in front of the text and passes it to BLELogging.LogString. The
 * only state is the per-category cache; the log4net repository comes from the entry assembly and
 * is configured from XML whenever a new logger is built.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Reflection;
using Zenrovio.Framework.Logging;
using log4net;
using log4net.Config;
using log4net.Repository;
using BLEInterfaces;

namespace BLE.ZenvaTec.A1PLogger
{
    public class A1PLoggerProvider : ILoggerProvider
    {
        private readonly ConcurrentDictionary<string, ILogger> _loggers =
            new ConcurrentDictionary<string, ILogger>();

        public ILogger CreateLogger(string categoryName)
        {
            // GetOrAdd returns the cached logger for a repeated category, so a logger is built
            // (and log4net reconfigured) once per distinct name. Under a race the factory may run
            // twice, but only one instance is kept.
            return _loggers.GetOrAdd(categoryName, CreateLoggerImplementation);
        }

        public void Dispose()
        {
            // Clearing only drops the cache; a later CreateLogger call for the same name builds a
            // fresh logger.
            _loggers.Clear();
        }

        private ILogger CreateLoggerImplementation(string name)
        {
            return new A1PLogger(name);
        }
    }
    
    public class A1PLogger : ILogger
    {
        private readonly IBasicLog _log;
        private readonly ILoggerRepository _loggerRepository;

        public A1PLogger(string name)
        {
            _loggerRepository = log4net.LogManager.GetRepository(Assembly.GetEntryAssembly());
            _log = BasicLogManager.GetLogger(_loggerRepository.Name, name);

            // Runs on every construction, that is once per new category name, and reapplies the
            // XML configuration to the shared repository.
            XmlConfigurator.Configure(_loggerRepository);
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Critical:
                    return _log.IsFatalEnabled;
                case LogLevel.Debug:
                    return _log.IsDebugEnabled;
                case LogLevel.Trace:
                    return _log.IsTraceEnabled;
                case LogLevel.Error:
                    return _log.IsErrorEnabled;
                case LogLevel.Information:
                    return _log.IsInfoEnabled;
                case LogLevel.Warning:
                    return _log.IsWarnEnabled;
                default:
                    // LogLevel.None lands here, so both IsEnabled and Log throw for it instead of
                    // returning false.
                    throw new ArgumentOutOfRangeException("logLevel");
            }
        }
        
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            if (formatter == null)
            {
                throw new ArgumentNullException("formatter");
            }

            // The exception text goes after the formatted state; a null exception adds nothing but
            // the trailing space.
            var message = $"{ formatter(state, exception) } { exception }";
            if (!string.IsNullOrEmpty(message) || exception != null)
            {
                switch (logLevel)
                {
                    case LogLevel.Critical:
                        // Each tag is wrapped in tabs: a Warning whose formatter returns "x" with
                        // no exception becomes "\tWARN\tx ".
                        message = "\tFATAL\t" + message;
                        break;
                    case LogLevel.Debug:
                        message = "\tDEBUG\t" + message;
                        break;
                    case LogLevel.Trace:
                        message = "\tTRACE\t" + message;
                        break;
                    case LogLevel.Error:
                        message = "\tERROR\t" + message;
                        break;
                    case LogLevel.Information:
                        message = "\tINFO\t" + message;
                        break;
                    case LogLevel.Warning:
                        message = "\tWARN\t" + message;
                        break;
                    default:
                        message = "\tINFO\t" + message;
                        break;
                }

                BLELogging.LogString(message, true);
            }
        }
    }
}
