/*
 * Load and Save share one lock, so calls for the same T run one at a time. Load sets FileName on
 * every path, so the object it returns can go straight to Save, which writes to that name.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Loads and saves a settings object as XML in its file. A missing file gives new settings,
    /// which are saved at once; an unreadable one gives new settings.
    /// </summary>
    public class PersistedSettingsHelper<T> where T : IPersistedSettings
    {
        /// <summary>
        /// This field is static in a generic class, so each closed type T has its own lock, and
        /// different settings types do not block each other.
        /// </summary>
        private static readonly object syncLock = new object();

        public static T Load(string fileName)
        {
            T info;
            lock (syncLock)
            {
                if (!File.Exists(fileName))
                {
                    info = (T)Activator.CreateInstance(typeof(T));
                    info.FileName = fileName;
                    // Save takes the same lock again, and the monitor is reentrant, so calling it
                    // here inside Load's lock does not deadlock.
                    Save(info);
                    return info;
                }

                try
                {
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        info = (T)new XmlSerializer(typeof(T)).Deserialize(fileStream);
                    }
                }
                catch (Exception e)
                {
                    // Any read or XML fault is logged and gives fresh defaults; the damaged file
                    // stays on disk until the next Save replaces it.
                    BasicLogManager.GetLogger(typeof(PersistedSettingsHelper<T>)).SwallowedExceptionDebug(1, "Loading file " + fileName + ": " + e.Message);
                    info = (T)Activator.CreateInstance(typeof(T));
                }

                info.FileName = fileName;
                return info;
            }
        }

        public static void Save(IPersistedSettings settings)
        {
            lock (syncLock)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(settings.FileName));
                    using (FileStream fileStream = new FileStream(settings.FileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        new XmlSerializer(typeof(T)).Serialize(fileStream, settings);
                    }
                }
                catch (IOException e)
                {
                    // Only an IOException is logged and swallowed here; any other failure reaches
                    // the caller.
                    BasicLogManager.GetLogger(typeof(PersistedSettingsHelper<T>)).SwallowedExceptionDebug(1, "Saving file " + settings.FileName + ": " + e.Message);
                }
            }
        }
    }
}
