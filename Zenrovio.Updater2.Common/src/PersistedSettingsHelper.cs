/*
 * Reads and writes settings objects as XML files, with one helper per settings type T. Load
 * deserializes an existing file and retries while the file cannot be opened; if reading fails, it
 * falls back to a new default T. When the file does not exist, Load creates a default T and writes
 * it at once through Save. Save recreates the directory and the file with read access for the
 * Everyone group. The object's FileName, which Load sets, tells Save where to write, so a settings
 * object built elsewhere needs FileName set before it is saved.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Threading;
using System.Xml.Serialization;
using Zenrovio.Inspire.Framework.Remoting;

namespace Zenrovio.Updater2.Common {
    /// <summary>
    /// Manages loading and saving persisted settings for a type that implements IPersistedSettings
    /// </summary>
    public class PersistedSettingsHelper<T> where T : IPersistedSettings {

        /// <summary>
        /// Static fields of a generic class are separate for each T, so this lock serializes loads
        /// and saves of one settings type only. Two different T types can use their files at the
        /// same time.
        /// </summary>
        static private object syncLock = new object();

        /// <summary>
        /// Loads and deserializes an object implementing IPersistedSettings from the given file
        /// </summary>
        static public T Load(string fileName) {
            // Each branch below replaces this with a T whose FileName is the requested path.
            T settings = default(T);

            if (File.Exists(fileName)) {
                lock (syncLock) {

                    // The retry window starts here. An IOException, such as a file still open
                    // elsewhere, is retried every 100 ms until 20 seconds have passed, which is
                    // about 200 attempts.
                    DateTime start = DateTime.Now;
                    bool fileNotReady = false;

                    do {
                        try {
                            using (FileStream fileStream = new FileStream(fileName,
                                                                          FileMode.Open,
                                                                          FileAccess.Read,
                                                                          FileShare.Read)) {
                                XmlSerializer serializer = new XmlSerializer(typeof(T));
                                settings = (T)serializer.Deserialize(fileStream);

                                // don't want this to be serialized so we need to set it here
                                settings.FileName = fileName;
                                // Marks the load as finished. The loop repeats until this flag is
                                // set, either by a successful read or by one of the fallbacks
                                // below.
                                fileNotReady = true;
                            }
                        } catch (IOException ex) {
                            // Before the 20-second mark the loop sleeps and tries again while
                            // still holding syncLock, so a Save for the same T waits up to that
                            // long.
                            if (DateTime.Now - start < TimeSpan.FromSeconds(20)) {
                                Thread.Sleep(100);
                            } else {
                                ErrorLog.LogException(ex, "Loading file " + fileName);
                                // Once the window expires, the unreadable file is left untouched
                                // and a default T is returned. The default is not written back
                                // here.
                                settings = (T)Activator.CreateInstance(typeof(T));
                                settings.FileName = fileName;
                                fileNotReady = true;
                            }
                        } catch (Exception ex) {
                            // Other failures, such as malformed XML that XmlSerializer rejects
                            // with InvalidOperationException, are not retried; a default T is
                            // returned at once.
                            ErrorLog.LogException(ex, "Loading file " + fileName);
                            settings = (T)Activator.CreateInstance(typeof(T));
                            settings.FileName = fileName;
                            fileNotReady = true;
                        }
                    } while (!fileNotReady);
                }
            } else {
                // The file is missing, so the new default T is written immediately and later loads
                // find it. This Save call runs outside the lock above, and Save takes the lock
                // itself.
                settings = (T)Activator.CreateInstance(typeof(T));
                settings.FileName = fileName;

                // Save right away
                Save(settings);
            }

            return settings;
        }

        /// <summary>
        /// Serializes and saves an object implementing IPersistedSettings to the file it was loaded from
        /// </summary>
        static public void Save(IPersistedSettings settings) {
            lock (syncLock) {
                // A single rule grants the Everyone group Read access. It takes effect only when
                // the FileStream below creates the file.
                FileSecurity fileSecurity = new FileSecurity();
                fileSecurity.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName,
                                                                    FileSystemRights.Read,
                                                                    AccessControlType.Allow));

                string dir = System.IO.Path.GetDirectoryName(settings.FileName);
                DirectorySecurity dirSecurity = new DirectorySecurity();
                dirSecurity.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName,
                                                                    FileSystemRights.ReadAndExecute,
                                                                    AccessControlType.Allow));
                // Runs before the file is opened so the folder exists. This call is outside the
                // try, so its exceptions reach the caller.
                Directory.CreateDirectory(dir, dirSecurity);

                try {
                    // FileMode.Create truncates an existing file. FileShare.Read allows other
                    // openers only to read while the file is being written.
                    using (FileStream fileStream = new FileStream(settings.FileName,
                                                                  FileMode.Create,
                                                                  FileSystemRights.FullControl,
                                                                  FileShare.Read, 1024,
                                                                  FileOptions.None,
                                                                  fileSecurity)) {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        serializer.Serialize(fileStream, settings);
                    }
                } catch (IOException ex) {
                    // Only IOException is logged and swallowed. Serializer and access-control
                    // exceptions propagate to the caller.
                    ErrorLog.LogException(ex, "Saving file " + settings.FileName);
                }
            }
        }
    }
}
