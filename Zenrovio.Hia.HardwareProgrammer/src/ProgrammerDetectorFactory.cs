using System;
using System.Globalization;
using System.Linq;

using Zenrovio.Hia.Engineering;

using log4net;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Factory for creating programmer detectors based on the configuration file.
    /// </summary>
    public class ProgrammerDetectorFactory
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(ProgrammerDetectorFactory));        
        
        /// <summary>
        /// Create an IProgrammerDetector object based on the ProgrammerType.  
        /// Will use the programmer.config file to look up the type name
        /// and dynamically load the object.
        /// </summary>
        /// <param name="programmerType">the programmer type to get a detector for</param>
        /// <param name="blackListedAssemblies">optional: assemblies not to load the detector from; pass null if 
        /// loading normally (fine in most cases)</param>
        /// <returns>object of type IProgrammerDetector</returns>
        public static IProgrammerDetector Create(ProgrammerType programmerType, 
            string[] blackListedAssemblies = null)
        {
            IProgrammerDetector detector = IndirectlyCreateProgrammerDetector(programmerType, blackListedAssemblies);
           
            return detector;
        }

        
        /// <summary>
        /// Create a detector based on the programmer type, but uses indirection to load 
        /// the assembly per the implementation of the given class.
        /// </summary>
        /// <param name="programmerType">the programmer type to get a detector for</param>
        /// <param name="blackListedAssemblies">optional:  don't load from these assemblies, they break my legacy application</param>
        /// <returns></returns>
        internal static IProgrammerDetector IndirectlyCreateProgrammerDetector(ProgrammerType programmerType, string[] blackListedAssemblies = null)
        {
            IProgrammerDetector detector = null;            
                       
            ProgrammerConfigLoader configLoader = ProgrammerFactory.SelectProgrammerConfigEntryFromLoader(programmerType);
            // The assembly file name must contain ".dll"; the part before it is compared to the
            // blacklist. For example, "Zenrovio.Hia.HardwareProgrammer.dll" becomes
            // "Zenrovio.Hia.HardwareProgrammer".
            string assemblyName = configLoader.SelectedAssemblyName.Substring(0, 
                configLoader.SelectedAssemblyName.IndexOf(".dll", StringComparison.OrdinalIgnoreCase));
            
            // Skip if in blacklist
            if ((null != blackListedAssemblies) && (blackListedAssemblies.Contains(assemblyName, StringComparer.OrdinalIgnoreCase)))
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Skipping ProgrammerDetector for {0}; assembly {1} is in blacklist",
                    programmerType.ToString(),
                    configLoader.SelectedAssemblyName);
                m_log.Debug(message);
                // Null means the detector was skipped on purpose; ProgrammerDetector.Detect treats
                // it as "no detector" and moves on.
                return null;
            }
           
            try
            {
                detector = (IProgrammerDetector)configLoader.CreateDetectorObject();
                // The blacklist is passed on, so the detector can apply the same exclusions to
                // anything it loads itself.
                if (detector is IProgrammerDetectorWithBlackList)
                {
                    ((IProgrammerDetectorWithBlackList)detector).BlackListedAssemblies = blackListedAssemblies;
                }                
            }
            catch (Exception e)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Could not create ProgrammerDetector for {0}",
                    programmerType.ToString());
                m_log.Debug(message, e);
                // Every creation failure is wrapped in an EngineeringException, which the
                // multi-type Detect catches in order to skip this type.
                throw new EngineeringException(message, e);
            }                       

            return detector;
        }        
    }   
}
