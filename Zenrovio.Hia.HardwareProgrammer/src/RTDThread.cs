using System;
using System.Reflection;
using System.Threading;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Thread that periodically fills the real time data area of a virtual instrument with random data.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RTDThread : ThreadBase
    {
        private RTDThreadInput _rtdThreadInput;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ThreadInput">The <see cref="RTDThreadInput">RTD thread input</see>.</param>
        public RTDThread(object ThreadInput)
            : base(ThreadInput)
        {
            _rtdThreadInput = (RTDThreadInput)ThreadInput;
        }

        /// <summary>
        /// Populates the real time data until the thread is shut down.
        /// </summary>
        public override void ThreadMain()
        {
            bool exitThread = false;
            // Shutdown is the only handle, so any index WaitAny returns means shutdown was
            // requested.
            WaitHandle[] waitHandles = new WaitHandle[] { _ThreadShutdownEvent };

            try
            {
                // signal that the thread is initialized (parent thread blocks waiting for this)
                _ThreadStartupComplete.Set();

                while (!exitThread)
                {
                    // The full RTD area is refilled every cycle; RTDOffset + RTDLength must lie
                    // within Buffer or Array.Copy throws and the loop ends.
                    byte[] data = CreateRandomData((uint)_rtdThreadInput.VirtualInstrument.SSIControlStructure.RTDLength);
                    Array.Copy(data, 0, _rtdThreadInput.VirtualInstrument.SSIControlStructure.Buffer, _rtdThreadInput.VirtualInstrument.SSIControlStructure.RTDOffset, _rtdThreadInput.VirtualInstrument.SSIControlStructure.RTDLength);

                    // DataPopulationRate is in milliseconds, so the default of 250 gives about
                    // four refreshes a second; a value above int.MaxValue wraps negative when
                    // cast.
                    int signaled = WaitHandle.WaitAny(waitHandles, (int)_rtdThreadInput.DataPopulationRate, false);
                    if ((signaled != WaitHandle.WaitTimeout) && (waitHandles[signaled] == _ThreadShutdownEvent))
                    {
                        exitThread = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            // signal ThreadExiting to this
            _ThreadExitingEvent.Set();
        }

        private byte[] CreateRandomData(uint Size)
        {
            // Two tick readings 1 ms apart are combined so back-to-back calls get different seeds;
            // casting the long to int keeps only the low 32 bits.
            long Ticks1 = DateTime.Now.Ticks;
            Thread.Sleep(1);
            long Ticks2 = DateTime.Now.Ticks;

            Random random = new Random((int)(Ticks1 | Ticks2));
            byte[] data = new byte[Size];
            random.NextBytes(data);
            return data;
        }
    }
}
