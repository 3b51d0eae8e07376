using System;
using System.IO;
using System.Xml.Serialization;
using System.Threading;
using Zenrovio.Inspire.Framework.Remoting;
using System.Security.AccessControl;

namespace Zenrovio.nFusionUpdater.Common
{
   /// <summary>
   /// Helper class for loading and saving objects to and from xml files.
   /// </summary>
   /// <typeparam name="T"></typeparam>
   public class PersistedSettingsHelper<T> where T: IPersistedSettings
   {
      /// <summary>
      /// Static fields are per closed generic type, so each T gets its own lock. The lock only
      /// orders threads within this process.
      /// </summary>
      private static object syncLock = new object();

      /// <summary>
      /// Attempts to deserialize the contents of the given file into an object of type T.
      /// A lock is taken to prevent cross-thread access.
      /// </summary>
      /// <param name="fileName"></param>
      /// <returns></returns>
      public static T Load(string fileName)
      {
         // Never returns null. A missing file yields a new default T that is also written out. An
         // unreadable file yields a default T and the file is left as it is. T needs a public
         // parameterless constructor for Activator.CreateInstance and XmlSerializer.
         T result = default(T);

         if (File.Exists(fileName))
         {
            // The lock is held through all the retries, so a Save of the same T can wait up to
            // about 20 seconds.
            lock (syncLock)
            {
               DateTime startTime = DateTime.Now;
               bool isDone = false;
               do
               {
                  try
                  {
                     // This open fails with IOException while Save has the file open for writing,
                     // and that case is retried below.
                     using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                     {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        result = (T)serializer.Deserialize(fs);
                        // FileName is not part of the XML, so it is set from the path after every
                        // load.
                        result.FileName = fileName;
                        isDone = true;
                     }
                  }
                  catch (IOException e)
                  {
                     // IOExceptions are retried every 100 ms for 20 seconds, about 200 attempts,
                     // before falling back to a default object.
                     if (DateTime.Now - startTime >= TimeSpan.FromSeconds(20))
                     {
                        ErrorLog.LogException(e, "Loading file " + fileName);
                        result = (T)Activator.CreateInstance(typeof(T));
                        result.FileName = fileName;
                        isDone = true;
                     }
                     else
                     {
                        // Try again in a bit...
                        Thread.Sleep(100);
                     }
                  }
                  catch (Exception e)
                  {
                     // Any other failure, such as malformed XML, falls back to a default at once
                     // without retrying.
                     ErrorLog.LogException(e, "Loading file " + fileName);
                     result = (T)Activator.CreateInstance(typeof(T));
                     result.FileName = fileName;
                     isDone = true;
                  }
               } while (!isDone);
            }
         }
         else
         {
            // Writing the default here means the next Load reads this file instead of creating a
            // new default again.
            result = (T)Activator.CreateInstance(typeof(T));
            result.FileName = fileName;
            Save(result);
         }

         return result;
      }

      /// <summary>
      /// Serializes the object to an a particular file. A lock is taken to prevent
      /// cross-thread access.
      /// </summary>
      /// <param name="settings"></param>
      public static void Save(IPersistedSettings settings)
      {
         // settings must have runtime type T, because the serializer is built for typeof(T). Only
         // IOException is caught here; other failures, such as access being denied, reach the
         // caller.
         lock (syncLock)
         {
            // Make sure target folder exists - critical for first time save when app folder doesn't yet exist!
            // nFusion.US-5565: Should always be for a folder under ProgramData, an area in which admin and user should have full write/modify access.
            string path = Path.GetDirectoryName(settings.FileName);
            // The same Everyone full-control rule is applied to the folder and to the file, so
            // accounts other than the creator can rewrite them.
            DirectorySecurity folderSecurity = new DirectorySecurity();
            folderSecurity.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName,
               System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
            Directory.CreateDirectory(path, folderSecurity);

            FileSecurity fileSecurity = new FileSecurity();
            fileSecurity.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName,
                System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
            try
            {
               // FileMode.Create truncates an existing file before the new XML is written.
               using (FileStream fs = new FileStream(settings.FileName, FileMode.Create, FileSystemRights.FullControl, FileShare.Read, 1024, FileOptions.None, fileSecurity))
               {
                  XmlSerializer serializer = new XmlSerializer(typeof(T));
                  serializer.Serialize(fs, settings);
               }
            }
            catch (IOException e)
            {
               ErrorLog.LogException(e, "Saving file " + settings.FileName);
            }
         }
      }
   }

   /// <summary>
   /// Preferences are stored locally for each user.  This allows multiple user to each have 
   /// their own preferences.  However, this could require multiple downloads, if the user
   /// has chosen to download automatically.  This is because the download may start just
   /// after one user logs in and just before another logs in.
   /// </summary>
   [Serializable()]
   public class Preferences
   {
      private SchedulerFrequency schedulerFrequency;
      private SchedulerTime schedulerTime;
      private bool automaticallyDownload;
      private bool automaticallyInstall;
      private Uri testUri;
      /// <summary>
      /// A new Preferences checks the Internet for updates by default. The other options start
      /// false or null.
      /// </summary>
      private bool checkForUpdatesFromInternet = true;
      private bool isAnyUpdateHidden;
      // bool thats set only for the first time the hidden updates are cleared from installed registry (i.e. this one is transient and will only be true in those situations)
      private bool clearHiddenUpdates;
      private string checkForUpdatesNetworkLocation;

      public SchedulerFrequency SchedulerFrequency
      {
         get { return schedulerFrequency; }
         set { schedulerFrequency = value; }
      }

      public SchedulerTime SchedulerTime
      {
         get { return schedulerTime; }
         set { schedulerTime = value; }
      }

      public bool AutomaticallyDownload
      {
         get { return automaticallyDownload; }
         set { automaticallyDownload = value; }
      }

      public bool AutomaticallyInstall
      {
         get { return automaticallyInstall; }
         set { automaticallyInstall = value; }
      }
      
      public Uri TestUri
      {
         get
         {
            return testUri;
         }
         set
         {
            testUri = value;
         }
      }

      public bool IsAnyUpdateHidden
      {
         get
         {
            return isAnyUpdateHidden;
         }
         set
         {
            isAnyUpdateHidden = value;
         }
      }

      public bool ClearHiddenUpdates
      {
         get
         {
            return clearHiddenUpdates;
         }
         set
         {
            clearHiddenUpdates = value;
         }
      }

      public bool CheckForUpdatesFromInternet
      {
         get
         {
            return checkForUpdatesFromInternet;
         }
         set
         {
            checkForUpdatesFromInternet = value;
         }
      }

      public string CheckForUpdatesNetworkLocation
      {
         get
         {
            return checkForUpdatesNetworkLocation;
         }
         set
         {
            checkForUpdatesNetworkLocation = value;
         }
      }
   }
}
