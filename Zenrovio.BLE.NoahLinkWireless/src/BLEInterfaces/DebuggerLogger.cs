/*
 * Logger type with a static Instance property, which returns null, and a Log method for an address
 * and message whose body is empty.
 */
namespace BLEInterfaces
{
    public class DebuggerLogger
    {
        private static readonly object _padlock = new object();

        public static DebuggerLogger Instance => null;

        public void Log(string address, string logMsg)
        {
        }
    }
}
