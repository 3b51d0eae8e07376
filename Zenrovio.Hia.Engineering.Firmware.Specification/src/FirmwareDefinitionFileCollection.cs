using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    /// <summary>
    /// Process-wide cache of built firmware definitions, keyed by the caller-supplied key rather
    /// than the file name.
    /// </summary>
    public static class FirmwareDefinitionFileCollection
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// Collection of all the created firmware definitions.
        /// </summary>
        private static readonly Dictionary<string, IFirmwareDefinitionFile> _firmwareDefinitionFiles = new Dictionary<string, IFirmwareDefinitionFile>();


        /// <summary>
        /// Gets a firmware definition file that this object is an extension of, creating it if necessary.
        /// </summary>
        /// <param name="fwDefFileName">File name, without directory.</param>
        /// <param name="path">Path to file specified by fwDefFileName.</param>
        /// <param name="fwDefFileNameToUseForKey">When static fw def file, the key to use for identifying this particular fw def file.</param>
        /// <returns></returns>
        public static IFirmwareDefinitionFile GetFirmwareDefinitionFile(string fwDefFileName, string path, string fwDefFileNameToUseForKey)
        {
            // A missing name or path yields null without touching the cache; the key itself is not
            // checked, and a null key makes the dictionary throw.
            if (string.IsNullOrEmpty(fwDefFileName) || string.IsNullOrEmpty(path))
            {
                return null;
            }
            IFirmwareDefinitionFile fwdefFile;
            // if not null, the object has already been created
            lock (_lock)
            {
                if (_firmwareDefinitionFiles.TryGetValue(fwDefFileNameToUseForKey, out fwdefFile))
                {
                    return fwdefFile;
                }
            }
            lock (_lock)
            {
                // Locking makes certain that two simulatenous calls do not result in two calls to create the object
                //  without allowing the check of an existing object to happen frequently.
                // check again in case another thread created it while we were waiting to lock
                if (!_firmwareDefinitionFiles.TryGetValue(fwDefFileNameToUseForKey, out fwdefFile))
                {
                    // create the new firmware definition file object
                    fwdefFile = FirmwareDefinitionFileFactory.Create(path, fwDefFileName);
                    // A failed build is not cached, so the next call with the same key tries
                    // again.
                    if (fwdefFile != null)
                    {
                        _firmwareDefinitionFiles.Add(fwDefFileNameToUseForKey, fwdefFile);
                    }
                }

                // Returns the entry another thread added while this one waited, or null if
                // creation failed.
                return fwdefFile;
            }
        }
    }
}
