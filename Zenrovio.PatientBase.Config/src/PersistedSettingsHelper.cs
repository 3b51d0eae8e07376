/*
 * Reads and writes a settings object as XML, with both directions under one static lock for each
 * closed type T. Load retries reads that fail with IOException every 100 ms for up to 20 seconds.
 * It falls back to a default instance on other failures or after that timeout, creates and saves a
 * default file when none exists, and then asks the object whether it needs resaving. Save
 * recreates the file with FileMode.Create, writing the whole object over any earlier content.
 */
using Zenrovio.PatientBase.Config;
using System;
using System.IO;
using System.Xml.Serialization;
using Zenrovio.Framework;

namespace Zenrovio.PatientBase.Config
{
    public class PersistedSettingsHelper<T> where T : IPersistedSettings
    {
        /// <summary>
        /// A static field of a generic class, so each T has its own lock and loads or saves of
        /// different settings types do not block each other.
        /// </summary>
        private static object syncLock = new object();
        public static T Load(string fileName)
        {
            T info = default(T);

            if (File.Exists(fileName))
            {
                lock (syncLock)
                {
                    DateTime startTime = DateTime.Now;
                    bool loaded = false;
                    do
                    {
                        try
                        {
                            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                var serializer = new XmlSerializer(typeof(T));
                                info = (T)serializer.Deserialize(fileStream);
                                info.FileName = fileName;
                                loaded = true;
                            }
                        }
                        catch (IOException ex)
                        {
                            // A file kept open by another writer keeps throwing IOException;
                            // attempts repeat about every 100 ms until 20 seconds have passed
                            // since the first, and then a default instance is used.
                            if (DateTime.Now - startTime >= TimeSpan.FromSeconds(20))
                            {
                                PatientBaseLogging.Error(typeof(PersistedSettingsHelper<>), "Loading file " + fileName, ex);

                                info = (T)Activator.CreateInstance(typeof(T));
                                info.FileName = fileName;
                                loaded = true;
                            }
                            else // try again, in case the file really is being updated
                            {
                                System.Threading.Thread.Sleep(100);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Non-IO failures are not retried, such as the
                            // InvalidOperationException that XmlSerializer throws on malformed
                            // XML.
                            PatientBaseLogging.Error(typeof(PersistedSettingsHelper<>), "Loading file " + fileName, ex);

                            info = (T)Activator.CreateInstance(typeof(T));
                            info.FileName = fileName;
                            loaded = true;
                        }
                    } while (!loaded);
                }
            }
            else
            {
                // A missing file gets a default instance written at once, and Save also creates
                // the folder.
                info = (T)Activator.CreateInstance(typeof(T));
                info.FileName = fileName;
                Save(info);
            }
            // Runs on every path. For PatientBaseSettings, a default instance has no Version, so a
            // fallback after a failed read is saved over the unreadable file.
            if (info.NeedsResavingAfterLoading())
                Save(info);
            return info;
        }

        /// <summary>
        /// Takes IPersistedSettings but serializes with typeof(T); passing an object that is not a
        /// T makes the serializer throw.
        /// </summary>
        public static void Save(IPersistedSettings settings)
        {
            lock (syncLock)
            {
                var directorySecurity = new System.Security.AccessControl.DirectorySecurity();
                directorySecurity.SetAccessRule(new System.Security.AccessControl.FileSystemAccessRule(SidTranslator.EveryoneGroupName, System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));

                string dir = Path.GetDirectoryName(settings.FileName);
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(dir);

                var fileSecurity = new System.Security.AccessControl.FileSecurity();
                // This access rule, granting full control to the group named by
                // SidTranslator.EveryoneGroupName, is passed to the FileStream below.
                fileSecurity.SetAccessRule(new System.Security.AccessControl.FileSystemAccessRule(SidTranslator.EveryoneGroupName, System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                try
                {
                    using (var fileStream = new FileStream(settings.FileName, FileMode.Create,
                        System.Security.AccessControl.FileSystemRights.FullControl, FileShare.Read, 1024, FileOptions.None, fileSecurity))
                    {
                        var serializer = new XmlSerializer(typeof(T));
                        serializer.Serialize(fileStream, settings);

                        PatientBaseLogging.Info(typeof(PersistedSettingsHelper<>), "PersistedSettingsHelper - Saved file: " + settings.FileName);
                    }
                }
                catch (IOException ex)
                {
                    // Only IOException is logged and swallowed, so the caller is not told that the
                    // save failed; other exceptions, including serialization errors, propagate.
                    PatientBaseLogging.Error(typeof(PersistedSettingsHelper<>), "Saving file " + settings.FileName, ex);
                }
            }
        }
    }
}
