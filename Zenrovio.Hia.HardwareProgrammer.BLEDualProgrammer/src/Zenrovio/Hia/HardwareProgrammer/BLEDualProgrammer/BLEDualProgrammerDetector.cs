/*
 * Finds dual BLE programmers by gathering the transceivers that every discovery factory, after
 * filtering by BlackListedAssemblies, reports as connected. The first two transceivers found, in
 * factory order, form one handle as left and right. More than two still give a single handle, and
 * fewer than two give none. The overload that takes a handle reruns this full scan and compares
 * the result with the given handle.
 */
namespace Zenrovio.Hia.HardwareProgrammer.BLEDualProgrammer
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using BLEInterfaces;
    using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;
    using Zenrovio.Framework.Logging;

    public class BLEDualProgrammerDetector : IProgrammerDetector, IProgrammerDetectorWithBlackList
    {
        /// <summary>
        /// Uses the BLEDualProgrammer type as the logger name, so detector messages appear under
        /// that programmer's log.
        /// </summary>
        private static readonly IBasicLog m_log = BasicLogManager.GetLogger(typeof(BLEDualProgrammer));
        private Stopwatch m_Timer = Stopwatch.StartNew();

        private BLEInterfaces.BLETransceiverDiscovery _discovery = new BLEInterfaces.BLETransceiverDiscovery();

        public string[] BlackListedAssemblies { get; set; }

        private string getThreadName()
        {
            return Thread.CurrentThread.Name;
        }

        private string getPreamble()
        {
            return m_Timer.ElapsedMilliseconds + " - " + getThreadName() + " - ";
        }

        /// <summary>
        /// Always reports installed; whether a programmer is present is decided by Detect instead.
        /// </summary>
        public bool IsProgrammerInstalled()
        {
            return true;
        }

        public ProgrammerHandle[] Detect()
        {
            var results = new List<BLEDualProgrammerHandle>();
            // Capacity 10 is only the initial size; the list grows past it.
            var transceiverInfoList = new List<BLEInterfaces.BLETransceiverInfo>(10);

            foreach (var factory in this._discovery.AvailableFactories(BlackListedAssemblies))
            {
                var transceiverInfos = factory.GetConnectedTransceivers();
                foreach (var info in transceiverInfos)
                {
                    m_log.Info(getPreamble()+"BLEDualProgrammerDetector.Detect() : Found "+info.Name);
                }

                transceiverInfoList.AddRange(transceiverInfos);
            }

            // Example: three transceivers A, B and C give one handle, with A as left and B as
            // right; C is ignored.
            if (transceiverInfoList.Count >= 2)
            {
                //Each BLEDualProgrammer has two transceivers. Check for at least two transceivers before addition
                results.Add(new BLEDualProgrammerHandle(transceiverInfoList[0], transceiverInfoList[1]));
            }

            return results.ToArray();
        }

        public bool Detect(ProgrammerHandle programmerHandle)
        {
            // The comparison uses the Equals override, not reference equality.
            return this.Detect().Any(handle => Equals(handle, programmerHandle));
        }

    }
}
