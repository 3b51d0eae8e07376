/*
 * Configures log4net from the application config, from an XML file that may be watched for
 * changes, or in code with one appender on the root logger at a chosen level. The file-name
 * overloads build a FileAppender, with a SimpleLayout unless another layout is given.
 */
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System.IO;

namespace Zenrovio.Framework.Logging
{
    public class LoggingConfigurator
    {
        public static void ConfigureUsingApplicationConfig()
        {
            log4net.Config.XmlConfigurator.Configure();
        }

        public static void ConfigureUsingFileConfig(string configFilename, bool watchForChanges)
        {
            FileInfo config = new FileInfo(configFilename);
            if (watchForChanges)
            {
                log4net.Config.XmlConfigurator.ConfigureAndWatch(config);
            }
            else
            {
                log4net.Config.XmlConfigurator.Configure(config);
            }
        }

        public static void Configure(log4net.Appender.IAppender appender, BasicLogLevel level)
        {
            // BasicConfigurator attaches the appender to the root logger; the root level is then
            // set so messages below the mapped level are dropped.
            log4net.Config.BasicConfigurator.Configure(appender);
            ((Hierarchy)log4net.LogManager.GetRepository()).Root.Level = BasicLogLevelUtl.GetLevelFromBasicLogLevel(level);
        }

        public static void Configure(string outputFilename, bool append, BasicLogLevel level)
        {
            Configure(new SimpleLayout(), outputFilename, append, level);
        }

        public static void Configure(log4net.Layout.ILayout layout, string outputFilename, bool append, BasicLogLevel level)
        {
            FileAppender appender = new FileAppender()
            {
                Layout = layout,
                File = outputFilename,
                AppendToFile = append
            };
            // A FileAppender opens its file only in ActivateOptions, so this must come after the
            // properties are set and before the appender is registered.
            appender.ActivateOptions();

            log4net.Config.BasicConfigurator.Configure(appender);
            ((Hierarchy)log4net.LogManager.GetRepository()).Root.Level = BasicLogLevelUtl.GetLevelFromBasicLogLevel(level);
        }

        private LoggingConfigurator()
        {
        }
    }
}
