using System.IO;
using System.Threading;

namespace DataUnits.Logging.Xml.Tests
{
    /// <summary>
    /// The lock that the test projects using CommonApplicationData\Zenrovio Laboratories\DataUnits (this one and
    /// InspireUpdaterSDK.Tests, which run in parallel) hold while they use it: a range lock on a file in the temp
    /// folder, which Mono keeps across processes (it does not for FileShare.None), released when the stream closes.
    /// </summary>
    public static class DataUnitsLock
    {
        public static FileStream Take()
        {
            var stream = new FileStream(Path.Combine(Path.GetTempPath(), "zenrovio-dataunits.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            while (true)
            {
                try
                {
                    stream.Lock(0, 1);
                    return stream;
                }
                catch (IOException)
                {
                    Thread.Sleep(200);
                }
            }
        }
    }
}
