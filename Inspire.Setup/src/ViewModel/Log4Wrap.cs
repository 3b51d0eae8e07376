/*
 * Wraps a log4net logger for the given type and writes every message at Info level, joining a name
 * and value as "name: value".
 */
namespace Inspire.Setup.ViewModel
{
    public class Log4Wrap
    {
        private readonly log4net.ILog log_;

        public Log4Wrap(System.Type t)
        {
            log_ = log4net.LogManager.GetLogger(t);
        }

        public void Log(string name, string value)
        {
            log_.Info(name + ": " + value);
        }

        public void Log(string value)
        {
            log_.Info(value);
        }
    }
}
