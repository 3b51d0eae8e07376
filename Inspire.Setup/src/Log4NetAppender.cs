using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace Inspire.Setup
{
    /// <summary>
    /// Sends the setup log to the file named on the command line (LOG=file), at every level.
    /// </summary>
    internal static class Log4NetAppender
    {
        internal static void Log(string fileName)
        {
            var layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
            layout.ActivateOptions();
            var appender = new FileAppender
            {
                File = fileName,
                AppendToFile = true,
                Layout = layout
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
        }
    }
}
