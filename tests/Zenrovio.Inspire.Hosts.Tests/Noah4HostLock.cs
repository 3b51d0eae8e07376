using System.IO;
using System.Threading;

namespace Zenrovio.Inspire.Hosts.Tests
{
    /// <summary>
    /// The lock that the tests which run a process of the NOAH 4 host's name, or the selector on a NOAH 4 link, hold
    /// meanwhile (this project and Inspire.Host.Selector.Tests, which run in parallel): the selector takes any process of
    /// that name for a running host. A range lock on a file in the temp folder, which Mono keeps across processes.
    /// </summary>
    public static class Noah4HostLock
    {
        public static FileStream Take()
        {
            var stream = new FileStream(Path.Combine(Path.GetTempPath(), "zenrovio-noah4-host.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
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
