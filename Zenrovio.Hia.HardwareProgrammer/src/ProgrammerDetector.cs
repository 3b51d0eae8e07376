using System;
using System.Collections.Generic;
using System.Globalization;

using Zenrovio.Hia.Engineering;
using Zenrovio.Framework.Logging;

using log4net;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Static entry points that find attached programmers through the detectors named in the config
    /// file.
    /// </summary>
    public class ProgrammerDetector
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(ProgrammerDetector));
        private static readonly HiPerfTimer m_Timer = new HiPerfTimer();

        /// <summary>
        /// Gets a value indicating whether [is programmer installed].
        /// </summary>
        /// <param name="progType">which programmer to check the install state of.</param>
        /// <returns></returns>
        public static bool IsProgrammerInstalled(ProgrammerType progType)
        {
            IProgrammerDetector detector = ProgrammerDetectorFactory.Create(progType);
            bool success = detector.IsProgrammerInstalled();
            m_log.Info("IsProgrammerInstalled - Programmer " + progType.ToString() + " is installed: " + success.ToString());
            return success;
        }

        /// <summary>
        /// Detects all available programmers of the supported types.
        /// </summary>
        /// <returns></returns>
        public static ProgrammerHandle[] Detect(string[] blackListedAssemblies = null)
        {
            // Types come back in config file order, without the entry skipped by
            // GetSupportedProgrammerTypes.
            ProgrammerType[] programmerTypes = ProgrammerFactory.GetSupportedProgrammerTypes();
            return Detect(programmerTypes, blackListedAssemblies);
        }

        /// <summary>
        /// Detects all available programmers of the specified type(s).
        /// </summary>
        /// <param name="programmerTypes"></param>
        /// <returns>ProgrammerHandle[]</returns>
        public static ProgrammerHandle[] Detect(ProgrammerType[] programmerTypes, string[] blackListedAssemblies = null)
        {
            //Check to see if given type has any configured detectors
            ProgrammerHandle[] allProgrammers = new ProgrammerHandle[0];
            //keep track of COM ports taken by any programmer detectors
            List<int> comPortsTakenSoFar = new List<int>(); //populated as programmer(s) are detected
            // Detectors that report the COM ports they use are put at the front of the list. They
            // therefore run before any detector that excludes ports, so their ports are already
            // recorded when it runs. Among themselves, these front detectors end up in reverse
            // config order.
            var foundDetectors = new List<IProgrammerDetector>();
            
            foreach (ProgrammerType type in programmerTypes)
            {                
                m_log.Info("Detect - ProgrammerType in SearchList: " + type.ToString());
                IProgrammerDetector detector = null;
                try
                {
                    // A failure to create a detector only skips this type; the other types are
                    // still searched.
                    detector = ProgrammerDetectorFactory.Create(type, blackListedAssemblies);
                    m_log.Info("Detect - Finished creating programmer detector for: " + type.ToString());

                    if (detector == null)
                    {
                        m_log.Debug(string.Format(CultureInfo.InvariantCulture, "Unable to create detector for {0}.", type.ToString()));
                        continue;
                    }
                    else if (detector is IProgrammerDetectorWithComPortProvider)
                    {
                        foundDetectors.Insert(0, detector);
                    }
                    else
                    {
                        foundDetectors.Add(detector);
                    }
                }
                catch (EngineeringException e)
                {
                    //For now, just continue, do not throw, log instead
                    m_log.Debug(String.Format(CultureInfo.InvariantCulture, "Unable to create detector for {0}.", type.ToString()));
                    m_log.Debug(e.Message, e);
                    continue;
                }
            }
            
            foreach (var detector in foundDetectors)
            {
                ProgrammerHandle[] thisTypeOfProgrammer = null;

                try
                {
                    m_log.Info("Detect - Starting detection for: " + detector.ToString());
                    if (detector is IProgrammerDetectorWithComPortExcluder)
                    {
                        // The excluder receives every port claimed so far, so it does not hand out
                        // a second handle for a programmer already found.
                        thisTypeOfProgrammer = ((IProgrammerDetectorWithComPortExcluder)detector).Detect(comPortsTakenSoFar);
                    }
                    else
                    {
                        thisTypeOfProgrammer = detector.Detect();
                    }

                    m_log.Info("Detect - Finished detection for: " + detector.ToString());
                    
                    //since there there possibly could have been some programmers detected, keep track of the com ports being used
                    //so no future detector accidentally detects a programmer that another detector has already populate a 
                    //ProgrammerHandle
                    if (detector is IProgrammerDetectorWithComPortProvider)
                    {                 
                        // Ports are recorded only after Detect returns normally. If Detect throws,
                        // the ports of that detector are never added.
                        comPortsTakenSoFar.AddRange(((IProgrammerDetectorWithComPortProvider)detector).GetComPortsInUse());
                    }
                }
                catch (System.Exception e)
                {
                    m_log.Info("Detect - Finished detection for: " + detector.ToString());
                    m_log.Debug(e.Message, e);
                    BasicLogManager.GetLogger(typeof(ProgrammerDetector)).SwallowedExceptionDebug(1, "");
                    // A failing detector adds nothing to the result, and detection goes on with
                    // the remaining detectors.
                    thisTypeOfProgrammer = null;                    
                }

                //Add thisTypeOfProgrammers to the Result array
                allProgrammers = ConcatenateProgrammerLists(allProgrammers, thisTypeOfProgrammer);
            }

            // The result is never null; it is an empty array when nothing is found.
            return allProgrammers;
        }


        /// <summary>
        /// detects the specific state of the given programmer
        /// </summary>
        /// <param name="programmerHandle">Handle which describes the state of a given programmer</param>
        /// <returns>Detect is being used by calling apps to determine if a programmer has been removed.</returns>
        public static bool Detect(ProgrammerHandle programmerHandle, string[] blackListedAssemblies = null)
        {
            IProgrammerDetector detector = ProgrammerDetectorFactory.Create(programmerHandle.ProgrammerType, blackListedAssemblies);
            bool success = detector.Detect(programmerHandle);
            return success;
        }

        /// <summary>
        /// When one list is empty, the other array is returned as it is, so the result may be the
        /// same array instance a detector returned.
        /// </summary>
        private static ProgrammerHandle[] ConcatenateProgrammerLists(ProgrammerHandle[] allProgrammers, 
            ProgrammerHandle[] specificProgrammers)
        {
            if (specificProgrammers == null || specificProgrammers.Length < 1)
            {
                return allProgrammers;
            }

            if (allProgrammers.Length < 1)
            {
                return specificProgrammers;
            }

            ProgrammerHandle[] sum = new ProgrammerHandle[allProgrammers.Length +
                                                          specificProgrammers.Length];

            Array.Copy(allProgrammers, 0, sum, 0, allProgrammers.Length);
            Array.Copy(specificProgrammers, 0, sum, allProgrammers.Length, specificProgrammers.Length);

            return sum;
        }



    }
}
