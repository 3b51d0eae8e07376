/*
 * Serialises a settings type T to and from an XML file and keeps the path on the object, so Save
 * writes back where Load read.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Zenrovio.DataTracking
{
    /// <summary>
    /// Loads and saves a settings object as XML in its file; a missing or unreadable file gives new settings.
    /// </summary>
    public class PersistedSettingsHelper<T> where T : IPersistedSettings
    {
        /// <summary>
        /// Static in a generic class, so each T has its own lock: loads and saves of one settings
        /// type never overlap.
        /// </summary>
        private static readonly object syncLock = new object();

        public static T Load(string fileName)
        {
            lock (syncLock)
            {
                T info;
                try
                {
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        info = (T)new XmlSerializer(typeof(T)).Deserialize(fileStream);
                    }
                }
                catch (Exception)
                {
                    // Any failure, from a missing file to malformed XML, yields a new T built with
                    // its parameterless constructor.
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
                Directory.CreateDirectory(Path.GetDirectoryName(settings.FileName));
                // FileMode.Create truncates an existing file, so the whole object is rewritten
                // each time.
                using (FileStream fileStream = new FileStream(settings.FileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    new XmlSerializer(typeof(T)).Serialize(fileStream, settings);
                }
            }
        }
    }
}
