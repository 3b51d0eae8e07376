using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Zenrovio.Hia.Engineering.InstrumentCommunications;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Discovery class for hearing aid FFU handlers
    /// </summary>
    public class HearingAidFirmwareUpgradeDiscovery
    {
        /// <summary>
        /// Keyed by the type name prefix. A duplicate prefix makes Add throw, which the catch below
        /// swallows, so the rest of that assembly is skipped.
        /// </summary>
        readonly Dictionary<string, HearingAidFirmwareUpgradeFactory> _factories = new Dictionary<string, HearingAidFirmwareUpgradeFactory>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="directory">Optional alternative path for directory scanning. If not specified this assembly's path will be used.</param>
        public HearingAidFirmwareUpgradeDiscovery(string directory = null)
        {
            if (directory == null)
            {
                var path = "";
                var executingAssembly = Assembly.GetExecutingAssembly();
                var executingAssemblyName = executingAssembly.CodeBase;

                if (executingAssemblyName != null)
                {
                    path = executingAssemblyName.Substring(8, executingAssemblyName.Length - 8); // Strip the file:///
                }
                var folderLocation = Path.GetDirectoryName(path);

                // The length check keeps a drive root such as "C:\" intact while trimming the
                // trailing separator elsewhere.
                if (folderLocation != null && folderLocation.EndsWith("\\") && folderLocation.Length > 3)
                {
                    folderLocation = folderLocation.Substring(0, folderLocation.Length - 1);
                }

                directory = folderLocation;
            }

            // Subfolders are searched too, so handlers can sit in nested directories.
            var assemblyPaths = Directory.EnumerateFiles(directory, "Zenrovio.Hia.Audiology.HAFFU.*.dll", SearchOption.AllDirectories);

            foreach (string assemblyPath in assemblyPaths)
            {
                try
                {
                    // Any failure in loading or in GetTypes skips the whole file, including types
                    // found before the failure. LoadFile takes only a full path; under Mono the
                    // stripped code base above is relative to the root.
                    foreach (var handlerType in Assembly.LoadFile(Path.GetFullPath(assemblyPath)).GetTypes().Where(t => t.IsSubclassOf(typeof(HearingAidFirmwareUpgradeFactory))))
                    {
                        // Example: "FooHearingAidFirmwareUpgradeFactory" gives prefix "Foo". A
                        // name without that text gives -1, and Substring then throws, skipping the
                        // assembly.
                        var index = handlerType.Name.IndexOf("HearingAidFirmwareUpgrade", StringComparison.Ordinal);
                        var prefix = handlerType.Name.Substring(0, index);
                        _factories.Add(prefix, ((HearingAidFirmwareUpgradeFactory) Activator.CreateInstance(handlerType)));
                    }
                }
                catch (Exception)
                {
                    // ignore: the assembly is probably already loaded or it's not .Net
                }
            }
        }

        public HearingAidFirmwareUpgradeFactory CreateFactory(string prefix)
        {
            try
            {
                // An unknown prefix surfaces as ArgumentException rather than
                // KeyNotFoundException.
                return _factories[prefix];
            }
            catch (KeyNotFoundException)
            {
                throw new ArgumentException(prefix + "HearingAidFirmwareUpgradeFactory not found.");
            }
        }
    }

    /// <summary>
    /// base for hearing aid FFU handler factories
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public abstract class HearingAidFirmwareUpgradeFactory
    {
        public abstract IHearingAidFirmwareUpgrade Create(InstrumentProgrammer instrumentProgrammer);
    }
}
