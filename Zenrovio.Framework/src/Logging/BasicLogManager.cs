/*
 * Static front over log4net's LoggerManager that hands out loggers as IBasicLog. Every lookup asks
 * log4net for the ILogger by repository domain or assembly and passes it through WrapLogger, which
 * uses the shared s_wrapperMap so each logger gets one BasicLogImpl wrapper, created by
 * WrapperCreationHandler on first request. Overloads without a domain or assembly use the calling
 * assembly's repository.
 */
using log4net.Core;
using System.Reflection;

namespace Zenrovio.Framework.Logging
{
    public class BasicLogManager
    {
        public static IBasicLog Exists(string name)
        {
            // Exists only looks up a logger that is already there, whereas GetLogger creates one
            // when it is absent.
            return Exists(Assembly.GetCallingAssembly(), name);
        }

        public static IBasicLog Exists(string domain, string name)
        {
            return WrapLogger(LoggerManager.Exists(domain, name));
        }

        public static IBasicLog Exists(Assembly assembly, string name)
        {
            return WrapLogger(LoggerManager.Exists(assembly, name));
        }

        public static IBasicLog[] GetCurrentLoggers()
        {
            return GetCurrentLoggers(Assembly.GetCallingAssembly());
        }

        public static IBasicLog[] GetCurrentLoggers(string domain)
        {
            return WrapLoggers(LoggerManager.GetCurrentLoggers(domain));
        }

        public static IBasicLog[] GetCurrentLoggers(Assembly assembly)
        {
            return WrapLoggers(LoggerManager.GetCurrentLoggers(assembly));
        }

        public static IBasicLog GetLogger(string name)
        {
            return GetLogger(Assembly.GetCallingAssembly(), name);
        }

        public static IBasicLog GetLogger(string domain, string name)
        {
            return WrapLogger(LoggerManager.GetLogger(domain, name));
        }

        public static IBasicLog GetLogger(Assembly assembly, string name)
        {
            return WrapLogger(LoggerManager.GetLogger(assembly, name));
        }

        public static IBasicLog GetLogger(System.Type type)
        {
            // The type's full name becomes the logger name, so this matches GetLogger(name) with
            // that string in the caller's repository.
            return GetLogger(Assembly.GetCallingAssembly(), type.FullName);
        }

        public static IBasicLog GetLogger(string domain, System.Type type)
        {
            return WrapLogger(LoggerManager.GetLogger(domain, type));
        }

        public static IBasicLog GetLogger(Assembly assembly, System.Type type)
        {
            return WrapLogger(LoggerManager.GetLogger(assembly, type));
        }

        public static IBasicLog WrapLogger(ILogger logger)
        {
            // The map hands back the wrapper it already holds for this logger and calls
            // WrapperCreationHandler only the first time.
            return (IBasicLog)s_wrapperMap.GetWrapper(logger);
        }

        public static IBasicLog[] WrapLoggers(ILogger[] loggers)
        {
            // Results keep the order and count of the input array.
            IBasicLog[] results = new IBasicLog[loggers.Length];
            for (int i = 0; i < loggers.Length; i++)
            {
                results[i] = WrapLogger(loggers[i]);
            }
            return results;
        }

        public static void Shutdown()
        {
            // Shuts down log4net as a whole, not only the loggers obtained through this class.
            log4net.LogManager.Shutdown();
        }

        private static ILoggerWrapper WrapperCreationHandler(ILogger logger)
        {
            return new BasicLogImpl(logger);
        }

        //---------------------------------------------------------------------

        // Methods

        private BasicLogManager()
        {
        }

        //---------------------------------------------------------------------

        // Fields

        private static readonly WrapperMap s_wrapperMap = new WrapperMap(WrapperCreationHandler);
    }
}
