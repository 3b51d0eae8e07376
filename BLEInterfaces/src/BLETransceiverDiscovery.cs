using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;

namespace BLEInterfaces
{
    public class BLETransceiverDiscovery
    {
        List<BLETransceiverFactory> bleTransceiverFactories;
        List<Assembly> bleTransceiverAssemblies = new List<Assembly>();

        public BLETransceiverDiscovery(string directory = null)
        {
            // Identify the transciever assemblies in the directory where the framework .dll lives (or directory supplied as parameter)
            // we'll keep a list for future use

            if (directory == null)
            {
                var fwPath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Substring(8);
                var d = Path.GetDirectoryName(fwPath);
                
                // A root such as "C:\" is 3 characters long and keeps its trailing backslash; only
                // longer paths lose it.
                if (d.EndsWith(@"\") && d.Length > 3)
                    d = d.Substring(0, d.Length - 1);
                
                directory = d;
            }

            // The search also walks subdirectories, so a plug-in in a nested folder is found as
            // well.
            foreach (var f in Directory.EnumerateFiles(directory, "Zenrovio.BLE.*.dll", SearchOption.AllDirectories))
            {
                // A file that fails to load or to give up its types is skipped, so one bad file
                // does not stop discovery of the rest.
                try
                {
                    Assembly p = Assembly.LoadFrom(f);

                    // Now scan the module to see if it has any transceivers in it

                    if (p.GetTypes().Where(t => t.IsSubclassOf(typeof(BLETransceiver))).Any())
                    {
                        bleTransceiverAssemblies.Add(p);
                    }
                }
                catch (Exception)
                {

                    // Not an assembly - we don't handle this here
                }
            }
        }

        /// <summary>
        /// The list is built on the first call and cached. Blacklist entries passed on later calls
        /// are ignored.
        /// </summary>
        public List<BLETransceiverFactory> AvailableFactories(string[] blackListedAssemblies)
        {
            if (bleTransceiverFactories == null)
            {
                bleTransceiverFactories = new List<BLETransceiverFactory>();

                foreach (var f in this.bleTransceiverAssemblies)
                {

                    // The key is the simple assembly name, the part of the full name before the
                    // first comma.
                    var assemblyKey = f.FullName.Substring(0, f.FullName.IndexOf(','));

                    if (blackListedAssemblies != null && blackListedAssemblies.Contains(assemblyKey, StringComparer.OrdinalIgnoreCase))
                        continue;

                    // Each factory type needs a public parameterless constructor for
                    // Activator.CreateInstance.
                    bleTransceiverFactories.AddRange(from t in f.GetTypes() where t.IsSubclassOf(typeof(BLETransceiverFactory)) select Activator.CreateInstance(t) as BLETransceiverFactory);
                }
            }

            return bleTransceiverFactories;
        }
        /// <summary>
        /// This scans the assemblies on each call and neither reads nor fills the cache used by
        /// AvailableFactories.
        /// </summary>
        public BLETransceiverFactory CreateFactory(string prefix)
        {
            var matchingFactories = new List<BLETransceiverFactory>();

            foreach (var f in this.bleTransceiverAssemblies)
            {
                var types = f.GetTypes();

                matchingFactories.AddRange(from t in types where t.IsSubclassOf(typeof(BLETransceiverFactory)) && t.Name == prefix + "BLETransceiverFactory" select Activator.CreateInstance(t) as BLETransceiverFactory);

                // The scan stops at the first assembly that holds a matching factory.
                if (matchingFactories.Count > 0)
                    break;
            }

            // If nothing matched, the list is empty and indexing it throws
            // ArgumentOutOfRangeException.
            return matchingFactories[0];
        }
    }
}
