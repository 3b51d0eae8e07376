using System;
using System.Collections.Specialized;
using System.Xml;
using System.Collections.Generic;
using System.Linq;

using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering;

using log4net;

namespace Zenrovio.Hia.HardwareProgrammer
{
    public class ProgrammerFactory
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(ProgrammerDetector));

        /// <summary>
        /// Create a specific programmer by ProgrammerType
        /// </summary>
        /// <param name="programmer"></param>
        /// <returns></returns>
        /// <remarks>Detection assumes that the correct drivers are installed. This allows a programmer to be
        /// created even if not installed, given a valid programmer type.
        /// After Create() is called, call Detect to get a handle to check if the programmer is truly OK to program devices</remarks>
        public static IProgrammer Create(ProgrammerType programmer, string[] blackListedAssemblies = null)
        {
            IProgrammer programmerObj = Load(programmer, blackListedAssemblies);

            // The cast picks the overloaded == operator, which handles a null handle without
            // calling Equals.
            if ((ProgrammerHandle)null != programmerObj.Handle )
            {     
                // Configure if a valid handle exists.
                programmerObj.Configure(programmerObj.Handle);
            }

            return programmerObj;
        }

        /// <summary>
        /// Create a specific programmer by ProgrammerHandle
        /// </summary>
        public static IProgrammer Create(ProgrammerHandle handle, string[] blackListedAssemblies = null)
        {
            // The handle's own type chooses the programmer class, and Configure always runs with
            // the given handle.
            IProgrammer programmerObj = Load(handle.ProgrammerType, blackListedAssemblies);

            //Run Configure
            programmerObj.Configure(handle);

            return programmerObj;
        }

        private static IProgrammer Load(ProgrammerType programmer, string[] blackListedAssemblies = null)
        {           
            ProgrammerConfigLoader configLoader = SelectProgrammerConfigEntryFromLoader(programmer);           
            // Creates the object named by the selected config entry.
            IProgrammer loadedProgrammerType = (IProgrammer)configLoader.CreateSelectedObject();
            if (loadedProgrammerType is IProgrammerWithBlackList)
            {
                ((IProgrammerWithBlackList)loadedProgrammerType).BlackListedAssemblies = blackListedAssemblies;
            }
            return loadedProgrammerType;  
        }

        internal static ProgrammerConfigLoader SelectProgrammerConfigEntryFromLoader(ProgrammerType programmer)
        {
            NameValueCollection Keys = new NameValueCollection(1);                           
            // Each call builds a new loader, so the config file is read again every time.
            ProgrammerConfigLoader configLoader = new ProgrammerConfigLoader(ProgrammerConfigLoader.ConfigFile, ProgrammerConfigLoader.ConfigXsd);
            Keys.Add(ProgrammerConfigLoader.KeyId, programmer.ToString());
            configLoader.SelectConfigEntry(ProgrammerConfigLoader.BaseGroup, ProgrammerConfigLoader.BaseItem, Keys);
            return configLoader;
        }

        /// <summary>
        /// Returns the programmer types that are supported by the ProgrammerFactory
        /// </summary>        
        /// <returns></returns>
        public static ProgrammerType[] GetSupportedProgrammerTypes()
        {
            XmlNodeList oEntries;
            List<ProgrammerType> programmerTypes = new List<ProgrammerType>();

            ProgrammerConfigLoader configLoader = new ProgrammerConfigLoader(ProgrammerConfigLoader.ConfigFile, ProgrammerConfigLoader.ConfigXsd);
            oEntries = configLoader.SelectConfigEntries(ProgrammerConfigLoader.BaseGroup, ProgrammerConfigLoader.BaseItem);
            for (int i = 0; i < oEntries.Count; i++)
            {
                string curProgrammerType = oEntries[i].Attributes[ProgrammerConfigLoader.KeyId].Value.ToString();
                // The legacy entry is left out of the supported list, so detection never searches
                // for it. It can still be created by its type.
                if (curProgrammerType.ToLowerInvariant() == "hiprolegacy")
                {
                    continue;
                }

                // The parse ignores case. An Id that is not a ProgrammerType value throws, and the
                // whole list is lost.
                ProgrammerType programmerType = (ProgrammerType)Enum.Parse(typeof(ProgrammerType), curProgrammerType, true);
                programmerTypes.Add(programmerType);
            }
            return programmerTypes.ToArray();
        }
    }  
}
