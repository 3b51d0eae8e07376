/*
 * Runs one pass of an update cycle for the data units kept under the common application data
 * folder. It asks an update server whether each unit has a newer version, downloads the listed
 * files, checks each file against the hash the server gave, runs it to unpack, and then swaps each
 * unit's Pending folder into Current. Progress between passes lives in UpdateList.xml, where each
 * update's State attribute moves from NeedsDownloading to Downloaded to Unpacked, and a stage runs
 * only when every entry has that stage's state. CanInspireUpdaterRun must succeed before the
 * stages run, because it fills the settings and client-id fields that the server check and the
 * event calls send. Every step appends a timestamped line to Updates.log, and StartUpdateProcess
 * returns the interval the caller waits before the next pass.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using System.Linq;
using System.Security.AccessControl;
using System.Diagnostics.Eventing.Reader;
using System.Diagnostics.Eventing;
using Zenrovio.Updater2.Common;
using Zenrovio.Inspire.Framework.Remoting;

namespace InspireUpdaterLogic
{
    /// <summary>
    /// One instance holds the values CanInspireUpdaterRun reads from the settings and common files,
    /// so the stages of a pass rely on that check having run first on the same instance.
    /// </summary>
    public class Updater : IUpdater
    {
        /// <summary>
        /// Values from the settings file that go to the server with every check and event. They
        /// stay empty when the settings file lacks the matching node.
        /// </summary>
        private string manufacturer = "";
        private string targetAudience = "";
        private string locale = "";
        private string BillToAccountNumber = "";
        private string ShipToAccountNumber = "";
        private string Country = "";


        //PRIVATE VARIABLES
        private Guid clientId;
        /// <summary>
        /// Read from the ClientId2 element of Common.config. When StartUpdateProcess creates that
        /// file, this is a new GUID, a plus sign and a 64-bit number.
        /// </summary>
        private string clientId2;
        /// <summary>
        /// Major.Minor.Build.Revision taken from the settings file's InspireVersion node. It stays
        /// null when that node is missing.
        /// </summary>
        private string inspireVersion;
        /// <summary>
        /// Parsed from the settings file on each pass. If parsing throws, the field keeps its
        /// earlier value, which is false on a new instance, so the pass stops at
        /// CanInspireUpdaterRun.
        /// </summary>
        private bool checkForUpdatesFromInternet;
        /// <summary>
        /// Built again on each pass. It stays as it was if construction throws, and every event
        /// call tests it for null before use.
        /// </summary>
        private ILoggingServer logServer;
        /// <summary>
        /// Cleared at the start of each pass and set only when the server check in
        /// CheckForNewVersions throws, so a caller can inspect it after StartUpdateProcess returns.
        /// </summary>
        public Exception LastCheckForUpdateException;
        /// <summary>
        /// Replaced by a new WebClient for each file that is downloaded, and disposed after that
        /// file.
        /// </summary>
        private WebClient client;
        /// <summary>
        /// Backing field for CredentialsManager. It is created on the first read.
        /// </summary>
        private IProxyCredentialsManager credentialsManager;

        //FINAL VARS
        static readonly string zenrovioFolder = string.Format(CultureInfo.InvariantCulture, "{0}\\Zenrovio Laboratories", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
        /// <summary>
        /// Holds one folder per data unit. Each unit folder has the Current, Pending and Old
        /// subfolders that InstallUpdates renames.
        /// </summary>
        static readonly string dataUnitsFolder = string.Format(CultureInfo.InvariantCulture, "{0}\\DataUnits", zenrovioFolder);
        /// <summary>
        /// Downloaded update files are stored here under the file name taken from their URL, and
        /// they are run from here.
        /// </summary>
        static readonly string downloadFolder = string.Format(CultureInfo.InvariantCulture, "{0}\\Downloads", dataUnitsFolder);
        /// <summary>
        /// While this file exists an update cycle is in progress. CheckForNewVersions skips the
        /// server check, and InstallUpdates deletes the file once its renames are done.
        /// </summary>
        static readonly string updateListFile = string.Format(CultureInfo.InvariantCulture, "{0}\\UpdateList.xml", downloadFolder);
        /// <summary>
        /// Its presence is one of the conditions CanInspireUpdaterRun requires. It also supplies
        /// the internet flag and the values sent to the server.
        /// </summary>
        static readonly string settingsFile = string.Format(CultureInfo.InvariantCulture, "{0}\\Settings.xml", dataUnitsFolder);
        /// <summary>
        /// Appended to by UpdateProcessLog. The file is opened and closed for each line.
        /// </summary>
        static readonly string logFile = string.Format(CultureInfo.InvariantCulture, "{0}\\Updates.log", dataUnitsFolder);

        /// <summary>
        /// Kept apart from the data units folder. Its Common.config survives changes to the data
        /// units.
        /// </summary>
        static readonly string commonFileFolder = string.Format(CultureInfo.InvariantCulture, "{0}\\Inspire Updater", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
        /// <summary>
        /// Holds the ClientId and ClientId2 elements. CanInspireUpdaterRun opens it and throws if
        /// it is missing, which makes that check return false.
        /// </summary>
        static readonly string commonFile = string.Format(CultureInfo.InvariantCulture, "{0}\\Common.config", commonFileFolder);
        #region IUpdater Members

        /// <summary>
        /// The result is the UpdaterServiceTimerInterval app setting, or the value InstallUpdates
        /// returns when a pass reaches that stage. That value is 1000 while a watched process is
        /// running.
        /// </summary>
        public int StartUpdateProcess()
        {

            //create folders
            if (!Directory.Exists(dataUnitsFolder))
            {
                // Created before anything else, so the later existence checks on this folder pass
                // on a first run.
                Directory.CreateDirectory(dataUnitsFolder);
            }

            int timerInterval;

            // The client identifiers are generated only once. A Common.config that already exists
            // keeps its ids from pass to pass.
            if (!File.Exists(commonFile))
            {
                if (!Directory.Exists(commonFileFolder))
                    Directory.CreateDirectory(commonFileFolder);

                string temporaryId = Zenrovio.Updater2.Common.Configuration.ClientId;
                string temporaryId2 = Zenrovio.Updater2.Common.Configuration.ClientId2;

                XmlDocument fileDoc = new XmlDocument();

                fileDoc.Load(commonFile);

                //Set Client Id
                fileDoc.SelectSingleNode("//ClientId").InnerText = Guid.NewGuid().ToString();

                // ClientId2 pairs a fresh GUID with a random 64-bit number, separated by a plus
                // sign.
                XmlNode clientIdNode = fileDoc.SelectSingleNode("//ClientId2");
                var rnd = new Random();
                var v1 = rnd.Next();
                var v2 = rnd.Next();
                // v1 fills the high 32 bits and v2 the low 32 bits. Next never returns a negative
                // value, so for example v1 = 1 and v2 = 2 give 4294967298.
                ulong numbersCombined = (((ulong)v1) << 32) + ((ulong)v2);
                clientIdNode.InnerText = string.Format(CultureInfo.InvariantCulture, "{0}+{1}", Guid.NewGuid().ToString(), numbersCombined.ToString(CultureInfo.InvariantCulture));
                
                // Saved first, then opened up to Everyone with full control, so that processes
                // running under other accounts can read and rewrite it.
                fileDoc.Save(commonFile);
                SetFilePermissions(commonFile);
            }


            //This is here because the config file doesn't exist during the installation.
            timerInterval = int.Parse(ConfigurationManager.AppSettings["UpdaterServiceTimerInterval"], CultureInfo.InvariantCulture);


            
                LastCheckForUpdateException = null;
            // When this returns false, no stage runs and the configured interval is returned
            // unchanged.
            if (CanInspireUpdaterRun())
            {

                UpdateProcessLog("Starting check for update");
                try
                {
                    // A failure here is swallowed, and the pass goes on without sending server
                    // events.
                    logServer = new LoggingServerInternetFacade(Zenrovio.Updater2.Common.Configuration.LogActivityRestApiUrl);
                }
                catch(Exception e)
                {

                }
                UpdateProcessLog("Checking for new versions");
                // The order matters. Each stage reads the state the previous stage wrote, so one
                // pass can take an update from found all the way to installed, or stop at any
                // stage and pick up on a later pass.
                CheckForNewVersions();
                UpdateProcessLog("Downloading new versions");
                DownloadNewVersions();
                UpdateProcessLog("Unpacking new versions");
                UnPackNewVersions();

                //make sure unpacked files have the right permissions before they are copied to their final location.
                foreach (string f in Directory.GetFiles(dataUnitsFolder, "*.*", SearchOption.AllDirectories))
                {
                    // Each file under the data units folder, recursively, gets full control for
                    // Everyone before installing. An UnauthorizedAccessException is only logged,
                    // but any other error ends the pass.
                    SetFilePermissions(f);
                }

                UpdateProcessLog("Installing updates");
                // Replaces the interval read above. A pass that reaches this point returns the
                // value InstallUpdates gives.
                timerInterval = InstallUpdates();
                UpdateProcessLog("finished with new updates");
            }
           


            return timerInterval;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// For each unit with a version file, this builds the current version and sends it with the
        /// client properties to the server, then records any update it gets back as
        /// NeedsDownloading. An exception ends the whole loop, but units recorded before the
        /// exception stay in the list.
        /// </summary>
        private void CheckForNewVersions()
        {
            try
            {
                // The list file is a lock for the cycle. While any update is still pending, no new
                // versions are requested.
                UpdateProcessLog("UpdateListFile exists = " + File.Exists(updateListFile));
                //only check versions if there is no other updates to install.
                if (!File.Exists(updateListFile))
                {

                    Dictionary<string, string> listCurrentFiles = GetListCurrentVersions();
                    string listCurrentVersions = "";
                    List<ApplicationProperty> applicationProperties = null;
                    string files = "";

                    UpdateBase update = null;
                    // One document is reused for every unit. Each Load replaces what the previous
                    // unit left in it.
                    XmlDocument doc = new XmlDocument();
                    UpdateProcessLog("checking current Versions");
                    //Loop through each file in the Current folder to get version
                    foreach (KeyValuePair<string, string> key in listCurrentFiles)
                    {
                        // key.Key is the full unit folder path returned by
                        // Directory.GetDirectories, and key.Value is the name of the version file
                        // inside Current.
                        using (StreamReader sw = new StreamReader(string.Format(CultureInfo.InvariantCulture, "{0}\\Current\\{1}", key.Key, key.Value)))
                        {
                            doc.Load(sw);
                            listCurrentVersions = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}",
                                doc.SelectSingleNode("//Major").InnerText
                                , doc.SelectSingleNode("//Minor").InnerText
                                , doc.SelectSingleNode("//Build").InnerText
                                , doc.SelectSingleNode("//Revision").InnerText);
                        }


                        // These properties describe the client to the server. OSBitWidth is sent
                        // as text with the type name System.Byte.
                        applicationProperties = new List<ApplicationProperty>
                        {
                            new ApplicationProperty {
										Name = "Version",
										Value = listCurrentVersions, 
										TypeName = "System.Version" },
                            new ApplicationProperty { 
										Name = "InspireVersion", 
										Value = inspireVersion, 
                                        TypeName = "System.Version"	},
                            new ApplicationProperty
                                {
                                    Name = "manufacturer",
                                    Value = manufacturer,
                                    TypeName = "System.String"
                                },
                                new ApplicationProperty
                                {
                                    Name = "targetAudience",
                                    Value = targetAudience,
                                    TypeName = "System.String"
                                },
                                new ApplicationProperty
                                {
                                    Name = "locale",
                                    Value = locale,
                                    TypeName = "System.String"
                                },
                                new ApplicationProperty
                                {
                                    Name = "BillToAccountNumber",
                                    Value = BillToAccountNumber,
                                    TypeName = "System.String"
                                },
                                 new ApplicationProperty
                                {
                                    Name = "ShipToAccountNumber",
                                    Value = ShipToAccountNumber,
                                    TypeName = "System.String"
                                },
                                new ApplicationProperty
                                {
                                    Name = "Country",
                                    Value = Country,
                                    TypeName = "System.String"
                                },
                                new ApplicationProperty
								{
									Name = "MachineName",
									Value = ClientData.MachineName, 
									TypeName = "System.String" 
								},
                                new ApplicationProperty
                                { 
									Name = "OSVersion", 
									Value = ClientData.OSVersionString, 
									TypeName = "System.String" 
								},
                                new ApplicationProperty
								{ 
									Name = "OSBitWidth", 
									Value = ClientData.OSBitWidth.ToString(), 
									TypeName = "System.Byte" 
								}
                        };

                        UpdateProcessLog("getting update server");
                        // The factory receives the internet flag and the log server. A new server
                        // object is requested for each unit.
                        var updatesServer = UpdatesServerFactory.GetUpdatesServer(logServer, checkForUpdatesFromInternet);

                        UpdateProcessLog("checking updates");

                        // The product id is the version file name up to its first dot, so a file
                        // named "12.ver" gives "12".
                        string fileProductVersionId = key.Value.Substring(0, key.Value.IndexOf("."));

                        update = updatesServer.CheckForUpdates2(clientId, clientId2, fileProductVersionId, applicationProperties.ToArray(), false);
                        // The count logged is 0 or 1, since the server returns at most one update
                        // for each unit.
                        UpdateProcessLog((update == null ? 0 : 1) + " updates found");


                        UpdateProcessLog("updating logs");
                        if (update != null) // will be Null if no update needed
                        {
                            // The file array is stored as serialized XML in an attribute.
                            // DownloadNewVersions and UnPackNewVersions read it back with
                            // DeSerializeFiles.
                            files = SerializeFiles(update.Files);
                            // The entry is keyed by update.Application. InstallUpdates later uses
                            // that name as the unit folder under DataUnits, so it has to match the
                            // folder's name.
                            UpdateListLog(update.Application, update.Id, listCurrentVersions, update.VersionAsString, MyEnums.UpdateState.NeedsDownloading.ToString(), files);

                            string logMessage = string.Format(CultureInfo.InvariantCulture, "Found update for {0} {2}, current version is {1}", update.Application, listCurrentVersions, update.VersionAsString);
                            UpdateProcessLog(logMessage);
                            try
                            {
                                if (logServer != null)
                                    logServer.LogEvent2(clientId2, update.Id, ClientData.MachineName, Country, "CheckForUpdates", fileProductVersionId, listCurrentVersions, manufacturer, targetAudience, locale, BillToAccountNumber, ShipToAccountNumber, ClientData.OSVersionString, (byte)ClientData.OSBitWidth);
                            }
                            catch (Exception e)
                            {
                                UpdateProcessLog("error in logServer" + e.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Kept for the caller. The later stages still run on whatever the list file
                // already holds.
                LastCheckForUpdateException = ex;
                UpdateProcessLog("error checking for new version:  " + ex.ToString());
            }
            finally
            {
                UpdateProcessLog("ending check for updates");
            }
        }

        /// <summary>
        /// Runs only when every list entry is NeedsDownloading. For each update, it downloads every
        /// listed file and moves the entry to Downloaded only if all of its files completed.
        /// </summary>
        private void DownloadNewVersions()
        {
            if (IsValidState(MyEnums.UpdateState.NeedsDownloading))
            {
                // The timeout applies to each file on its own. A setting of 30 waits up to 30
                // minutes for each download.
                double downloadMax = double.Parse(ConfigurationManager.AppSettings["InspireDownloadMaxMinutesAllowed"], CultureInfo.InvariantCulture);
                //get files and download
                foreach (XmlNode node in GetAllNodes(updateListFile))
                {
                    //need to log download started
                    string name = node.Attributes["Name"].Value;
                    string listCurrentVersions = node.Attributes["NewVersion"].Value;
                    Guid updateId = new Guid(node.Attributes["UpdateID"].Value);
                    UpdateProcessLog(string.Format(CultureInfo.InvariantCulture, "Starting download for {0} {1}.", name, listCurrentVersions));
                    // The same file list the server returned is recovered from the entry's
                    // attribute.
                    UpdateFile[] fileList = DeSerializeFiles(node.Attributes["UpdateFileList"].Value);
                    try
                    {
                        if (logServer != null)
                            logServer.LogEvent2(clientId2, updateId, ClientData.MachineName, Country, "DownloadStarted", name, listCurrentVersions, manufacturer, targetAudience, locale, BillToAccountNumber, ShipToAccountNumber, ClientData.OSVersionString, (byte)ClientData.OSBitWidth);
                    }
                    catch (Exception)
                    {

                    }
                    try
                    {
                        //setting permissions on the folder
                        DirectorySecurity directorySecurity = new DirectorySecurity();
                        // The folder is created with a read-and-execute rule for Everyone. A
                        // failure is tagged with the folder path and rethrown, and nothing in this
                        // class catches it, so it leaves StartUpdateProcess.
                        directorySecurity.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName,
                            FileSystemRights.ReadAndExecute, AccessControlType.Allow));
                        Directory.CreateDirectory(downloadFolder, directorySecurity);
                    }
                    catch (Exception ex)
                    {
                        ex.Data["Target"] = downloadFolder;
                        throw;
                    }


                    // Cleared by any failed or timed-out file, so a partly downloaded update never
                    // reaches Downloaded.
                    bool allFilesDownloaded = true;
                    foreach (UpdateFile file in fileList)
                    {



                        Task downloadTask = null;
                        try
                        {
                            // Only the last segment of the URL names the local file. Two URLs
                            // ending in the same name share one destination.
                            string fileDestination = Path.Combine(downloadFolder, Path.GetFileName(file.Url));
                            // Creates the destination as an empty file that carries the Everyone
                            // rule before the download writes to it. A failure thrown from here is
                            // caught below and only marks this update as incomplete.
                            AllowAccess(fileDestination);

                            client = new WebClient();

                            // Each file gets its own WebClient. The field is overwritten, so only
                            // the current download is reachable through it.
                            downloadTask = client.DownloadFileTaskAsync(new Uri(file.Url), fileDestination);

                            // A timeout makes Wait return without throwing, and the status check
                            // below handles it. A faulted download makes Wait throw, which lands
                            // in the catch.
                            downloadTask.Wait(TimeSpan.FromMinutes(downloadMax));   // has to come out of Settings file
                        }
                        catch (Exception ex)
                        {
                            UpdateProcessLog(ex.ToString());
                            UpdateProcessLog(ex.StackTrace);
                            if (client != null)
                                client.Dispose();
                            allFilesDownloaded = false;
                            // The remaining files are still attempted, but this update stays
                            // NeedsDownloading, and the whole list is downloaded again on a later
                            // pass.
                            continue;
                        }

                        if (downloadTask.Status == TaskStatus.RanToCompletion)
                        {
                            // The state changes only after the last file, and only if no earlier
                            // file failed. With three files where the second times out, the third
                            // can complete and the entry still stays NeedsDownloading.
                            if (allFilesDownloaded && file == fileList[fileList.Length - 1])
                                UpdateListLog(name, new Guid(node.Attributes["UpdateID"].Value), node.Attributes["OldVersion"].Value, listCurrentVersions, MyEnums.UpdateState.Downloaded.ToString(), node.Attributes["UpdateFileList"].Value);
                            UpdateProcessLog(string.Format(CultureInfo.InvariantCulture, "Download completed for {0} {1}", name, listCurrentVersions));
                            //after log file is updated
                            try
                            {
                                if (logServer != null)
                                    logServer.LogEvent2(clientId2, updateId, ClientData.MachineName, Country, "DownloadCompleted", name, listCurrentVersions, manufacturer, targetAudience, locale, BillToAccountNumber, ShipToAccountNumber, ClientData.OSVersionString, (byte)ClientData.OSBitWidth);
                            }
                            catch (Exception)
                            {
                            }

                        }
                        else
                        {
                            // A status other than RanToCompletion here means the wait ran out
                            // while the download was still going. It is cancelled and counted as a
                            // failure.
                            UpdateProcessLog(string.Format(CultureInfo.InvariantCulture, "Download took too long for {0} {1}, therefore download was canceled, task status = {2}", node.Attributes["Name"].Value, node.Attributes["NewVersion"].Value, downloadTask.Status));
                            allFilesDownloaded = false;
                            client.CancelAsync();
                        }
                        client.Dispose();
                    }
                }
            }
        }


        /// <summary>
        /// Creates the file, or truncates an existing one, with a read-and-execute rule for
        /// Everyone. The handle is closed at once, so the download can open the file.
        /// </summary>
        private static void AllowAccess(string fileDestination)
        {
            FileSecurity fSecurity = new FileSecurity();

            //setting permissions on the file
            fSecurity.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName,
                FileSystemRights.ReadAndExecute, AccessControlType.Allow));
            try
            {
                using (File.Create(fileDestination, 1024,
                    FileOptions.None, fSecurity))
                {
                }
            }
            catch (Exception ex)
            {
                // The path is added to the exception's Data before the rethrow, so a handler up
                // the stack can tell which file failed.
                ex.Data["Target"] = fileDestination;
                throw;
            }
        }

        /// <summary>
        /// Runs only when every entry is Downloaded. For each file it checks the hash, runs the
        /// file, and moves the entry to Unpacked when both succeed.
        /// </summary>
        private void UnPackNewVersions()
        {
            if (IsValidState(MyEnums.UpdateState.Downloaded))
            {
                string fileDestination = "";

                foreach (XmlNode node in GetAllNodes(updateListFile))
                {
                    foreach (UpdateFile file in DeSerializeFiles(node.Attributes["UpdateFileList"].Value))
                    {
                        // Builds the same path DownloadNewVersions wrote to: the download folder
                        // plus the last segment of the URL.
                        fileDestination = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", downloadFolder, Path.GetFileName(file.Url));
                        // Full control is granted before the file is run. An error other than
                        // UnauthorizedAccessException ends the pass here.
                        SetFilePermissions(fileDestination);
                        //the server gives the hash of each file; a file that does not match it is not run.
                        if (global::Zenrovio.nFusionUpdater.Common.FileHash.ComputeFileHash(fileDestination).Equals((global::Zenrovio.nFusionUpdater.Common.FileHash)file.HashValue) && UnPack(fileDestination))
                        {
                            // This is written after every file that succeeds. An update with
                            // several files is marked Unpacked once any one of them succeeds.
                            UpdateListLog(node.Attributes["Name"].Value, new Guid(node.Attributes["UpdateID"].Value), node.Attributes["OldVersion"].Value, node.Attributes["NewVersion"].Value, MyEnums.UpdateState.Unpacked.ToString(), node.Attributes["UpdateFileList"].Value);
                            UpdateProcessLog(string.Format(CultureInfo.InvariantCulture, "Unpacking complete for {0} {1}", node.Attributes["Name"].Value, node.Attributes["NewVersion"].Value));

                            //delete zip file so that Unpack doint get called again.
                            File.Delete(fileDestination);
                        }


                    }
                }
            }
        }
        /// <summary>
        /// Runs only when every entry is Unpacked and no watched process is running. For each
        /// update it renames Current to Old and Pending to Current, removes Old, and then deletes
        /// the list so the next pass can check the server again.
        /// </summary>
        private int InstallUpdates()
        {
            int timerInterval = int.Parse(ConfigurationManager.AppSettings["UpdaterServiceTimerInterval"], CultureInfo.InvariantCulture);
            if (IsValidState(MyEnums.UpdateState.Unpacked))
            {
                if (IsInspireRunning())
                {
                    // Returns 1000 in place of the configured interval and keeps the Unpacked
                    // list, so the install is tried again on the next pass.
                    timerInterval = 1000;
                }
                else
                {


                    // Every entry in the list is installed in this loop. A failed rename is only
                    // logged and does not stop the later entries.
                    foreach (XmlNode node in GetAllNodes(updateListFile))
                    {
                        string name = node.Attributes["Name"].Value;
                        string listCurrentVersions = node.Attributes["NewVersion"].Value;
                        Guid updateId = new Guid(node.Attributes["UpdateID"].Value);

                        try
                        {
                            if (logServer != null)
                                logServer.LogEvent2(clientId2, updateId, ClientData.MachineName, Country, "ActivationStarted", name, listCurrentVersions, manufacturer, targetAudience, locale, BillToAccountNumber, ShipToAccountNumber, ClientData.OSVersionString, (byte)ClientData.OSBitWidth);
                        }
                        catch (Exception)
                        {
                        }



                        //need to move files
                        string target = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", dataUnitsFolder, node.Attributes["Name"].Value);

                        // An Old folder left by an earlier pass is removed first, so that Current
                        // can take the Old name. This delete is not inside a try, so a failure
                        // here leaves the method before the list is deleted.
                        if (Directory.Exists(string.Format(CultureInfo.InvariantCulture, "{0}\\Old", target)))
                        {
                            //try to delete "Old", I do not think I need to handle if there is an error here, moving the current to old
                            //will take care of it.
                            Directory.Delete(string.Format(CultureInfo.InvariantCulture, "{0}\\Old", target), true);
                        }

                        //move the current to the old folder
                        if (Directory.Exists(string.Format(CultureInfo.InvariantCulture, "{0}\\Current", target)))
                        {
                            try
                            {
                                // If this rename fails, Current is still in place. The Pending
                                // rename below then fails too, because its target exists.
                                Directory.Move(string.Format(CultureInfo.InvariantCulture, "{0}\\Current", target), string.Format(CultureInfo.InvariantCulture, "{0}\\Old", target));
                                UpdateProcessLog(string.Format(CultureInfo.InvariantCulture, "Rename of {0}\\Current to Old succeeded.", target));
                            }
                            catch (Exception ex)
                            {
                                UpdateProcessLog(string.Format(CultureInfo.InvariantCulture, "Rename of {0}\\Current to Old failed because {1}", target, ex.Message));
                            }
                        }
                        if (Directory.Exists(string.Format(CultureInfo.InvariantCulture, "{0}\\Pending", target)))
                        {
                            try
                            {
                                // The unit's new content becomes Current only through this rename.
                                // A failure leaves Pending for a later pass, but the list file is
                                // still deleted below.
                                Directory.Move(string.Format(CultureInfo.InvariantCulture, "{0}\\Pending", target), string.Format(CultureInfo.InvariantCulture, "{0}\\Current", target));
                                UpdateProcessLog(string.Format(CultureInfo.InvariantCulture, "Rename of {0}\\Pending to Current succeeded.", target));
                            }
                            catch (Exception ex)
                            {
                                UpdateProcessLog(string.Format(CultureInfo.InvariantCulture, "Rename of {0}\\Pending to Current failed because {1}", target, ex.Message));
                            }
                        }

                        //try to delete "Old" folder.
                        //on the next interval, this will attempt to delete again if it does not get deleted the first time.
                        if (Directory.Exists(string.Format(CultureInfo.InvariantCulture, "{0}\\Old", target)))
                        {
                            try
                            {
                                // A locked Old folder is not fatal. The next pass deletes it
                                // before renaming.
                                Directory.Delete(string.Format(CultureInfo.InvariantCulture, "{0}\\Old", target), true);
                                UpdateProcessLog(string.Format(CultureInfo.InvariantCulture, "Delete of {0}\\Old succeeded.", target));
                            }
                            catch (Exception ex)
                            {
                                UpdateProcessLog(string.Format(CultureInfo.InvariantCulture, "Delete of {0}\\Old failed because {1}", target, ex.Message));
                            }
                        }


                        try
                        {
                            if (logServer != null)
                                logServer.LogEvent2(clientId2, updateId, ClientData.MachineName, Country, "ActivationCompleted", name, listCurrentVersions, manufacturer, targetAudience, locale, BillToAccountNumber, ShipToAccountNumber, ClientData.OSVersionString, (byte)ClientData.OSBitWidth);
                        }
                        catch (Exception)
                        {
                        }

                    }

                    //everything is copied, delete the update list file so a new check for updates can happen.
                    File.Delete(updateListFile);
                    UpdateProcessLog("UpdateList finished and UpdateList.xml has been deleted.");
                    // The empty line separates one finished cycle from the next in Updates.log.
                    UpdateProcessLog("");
                }


            }


            return timerInterval;
        }

        /// <summary>
        /// The file is loaded fresh on each call. A loop over the result is not affected when
        /// UpdateListLog rewrites the file during that loop.
        /// </summary>
        private XmlNodeList GetAllNodes(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);

            // Only Update elements directly under the root are returned. An empty Updates root
            // gives an empty list.
            return doc.DocumentElement.SelectNodes("Update");
        }

        private string SerializeFiles(UpdateFile[] files)
        {
            StringWriter stringWriter = null;

            // The serializer is built for UpdateFile[], which is the same type DeSerializeFiles
            // uses. The root element written here is the one it expects.
            XmlSerializer xs = new XmlSerializer(files.GetType());
            stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            xs.Serialize(stringWriter, files);

            return stringWriter.ToString();
        }

        private UpdateFile[] DeSerializeFiles(string fileList)
        {
            StringReader stringReader = null;

            XmlSerializer xs = new XmlSerializer(typeof(UpdateFile[]));
            stringReader = new StringReader(fileList);

            // Throws if the attribute text is not a serialized UpdateFile array.
            return (UpdateFile[])xs.Deserialize(stringReader);
        }

        /// <summary>
        /// Reads a comma-separated list of process names from the ProcessesToCheck setting. The
        /// names must be given without the .exe extension, as GetProcessesByName expects.
        /// </summary>
        private bool IsInspireRunning()
        {
            //check if inspire is running
            string[] processNames = ConfigurationManager.AppSettings["ProcessesToCheck"].Split(new char[] { ',' });
           
            foreach (string process in processNames)
            {
                if (Process.GetProcessesByName(process).Length > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the list file exists and each Update entry has the requested
        /// state. A list with no Update entries gives true for every state, and a missing list
        /// gives false.
        /// </summary>
        private bool IsValidState(MyEnums.UpdateState stateToCheck)
        {
            bool returnResult = false;

            if (File.Exists(updateListFile))
            {
                returnResult = true;
                XmlDocument nodes = new XmlDocument();
                nodes.Load(updateListFile);

                foreach (XmlNode node in nodes.DocumentElement.SelectNodes("Update"))
                {
                    // One entry in another state blocks the stage. With entries Downloaded and
                    // NeedsDownloading, neither the download stage nor the unpack stage runs.
                    if (node.Attributes["State"].Value != stateToCheck.ToString())
                    {
                        returnResult = false;
                        break;
                    }
                }
            }

            return returnResult;
        }

        /// <summary>
        /// Maps each unit folder's full path to the name of the first *.ver file in its Current
        /// folder. Units without Current, or without a version file, are left out.
        /// </summary>
        private Dictionary<string, string> GetListCurrentVersions()
        {
            // Each data unit folder with a Current folder, and the name of the version file (*.ver) in it.
            Dictionary<string, string> currentVersions = new Dictionary<string, string>();

            foreach (string dataUnitFolder in Directory.GetDirectories(dataUnitsFolder))
            {
                string currentFolder = string.Format(CultureInfo.InvariantCulture, "{0}\\Current", dataUnitFolder);
                if (Directory.Exists(currentFolder))
                {
                    // If Current holds several version files, only the first match returned is
                    // used.
                    string versionFile = Directory.GetFiles(currentFolder, "*.ver").FirstOrDefault();
                    if (versionFile != null)
                    {
                        currentVersions.Add(dataUnitFolder, Path.GetFileName(versionFile));
                    }
                }
            }

            return currentVersions;
        }

        /// <summary>
        /// Returns true only when the base folder, the data units folder and the settings file
        /// exist and CheckForUpdatesFromInternet is true. Along the way it loads the settings
        /// values and client ids into fields. Any exception gives false.
        /// </summary>
        private bool CanInspireUpdaterRun()
        {
            try
            {
                bool returnResult;

                returnResult = Directory.Exists(zenrovioFolder) && Directory.Exists(dataUnitsFolder) && File.Exists(settingsFile);

                if (returnResult)
                {
                    // The download folder is created here because DownloadNewVersions and
                    // UnPackNewVersions place files in it.
                    if (!Directory.Exists(downloadFolder))
                    {
                        Directory.CreateDirectory(downloadFolder);
                    }
                    UpdateProcessLog("-------------------------------------------");
                    UpdateProcessLog("Checking Updater can run");
                    XmlDocument settingsFileDoc = new XmlDocument();

                    using (FileStream fs = new FileStream(settingsFile, FileMode.Open, FileAccess.Read))
                    {
                        XmlNode node;
                        UpdateProcessLog("getting values from settings file");
                        try
                        {
                            settingsFileDoc.Load(fs);
                            node = settingsFileDoc.SelectSingleNode("//CheckForUpdatesFromInternet");
                            // A missing node or text that is not a boolean throws inside this try.
                            // The flag then keeps its earlier value.
                            checkForUpdatesFromInternet = bool.Parse(node.InnerText);
                        }
                        catch (Exception ex)
                        {
                            UpdateProcessLog("error getting values from settings file" + ex.Message);
                        }
                        UpdateProcessLog("check For updates = " + checkForUpdatesFromInternet.ToString());
                        // returnResult is always true at this point, so the branch depends only on
                        // the internet flag.
                        if (returnResult && checkForUpdatesFromInternet)
                        {
                            // Get inspire settings.
                            node = settingsFileDoc.SelectSingleNode("//InspireVersion");
                            if (node != null)
                            {
                                // The leading // makes each lookup search the whole document
                                // rather than only under node. The first Major element anywhere in
                                // the file is the one used.
                                inspireVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}",
                            node.SelectSingleNode("//InspireVersion//Major").InnerText,
                            node.SelectSingleNode("//InspireVersion//Minor").InnerText,
                            node.SelectSingleNode("//InspireVersion//Build").InnerText,
                            node.SelectSingleNode("//InspireVersion//Revision").InnerText);
                            }

                            node = settingsFileDoc.SelectSingleNode("//Manufacturer");
                            if (node != null)
                            {
                                manufacturer = node.InnerText;
                            }

                            node = settingsFileDoc.SelectSingleNode("//TargetAudience");
                            if (node != null)
                            {
                                targetAudience = node.InnerText;
                            }

                            node = settingsFileDoc.SelectSingleNode("//Locale");
                            if (node != null)
                            {
                                locale = node.InnerText;
                            }

                            node = settingsFileDoc.SelectSingleNode("//BillToAccountNumber");
                            if (node != null)
                            {
                                BillToAccountNumber = node.InnerText;
                            }

                            node = settingsFileDoc.SelectSingleNode("//ShipToAccountNumber");
                            if (node != null)
                            {
                                ShipToAccountNumber = node.InnerText;
                            }

                            node = settingsFileDoc.SelectSingleNode("//Country");
                            if (node != null)
                            {
                                Country = node.InnerText;
                            }



                            //Get Common Settings
                            XmlDocument commonFileDoc = new XmlDocument();

                            // Opening a missing Common.config throws. The outer catch then turns
                            // that into false.
                            using (FileStream commonfs = new FileStream(commonFile, FileMode.Open, FileAccess.Read))
                            {
                                UpdateProcessLog("getting values from Common file");
                                commonFileDoc.Load(commonfs);
                                XmlNodeList clientIdList = commonFileDoc.GetElementsByTagName("ClientId");
                                if (clientIdList != null && clientIdList.Count > 0)
                                {
                                    // A ClientId that is not a valid GUID makes Guid.Parse throw,
                                    // and the check returns false.
                                    clientId = Guid.Parse(clientIdList[0].InnerText);
                                }
                                XmlNodeList clientId2List = commonFileDoc.GetElementsByTagName("ClientId2");
                                if (clientId2List != null && clientId2List.Count > 0)
                                {
                                    clientId2 = clientId2List[0].InnerText;
                                }
                            }
                        }
                        else
                        {
                            // With the internet flag off, the method returns false without logging
                            // the final result.
                            return false;
                        }
                    }
                }
                UpdateProcessLog("Checking Updater can run=" + returnResult);
                return returnResult;
            }
            catch (Exception ex)
            {
                UpdateProcessLog("Checking Updater can run=false");
                return false;
            }
        }

        /// <summary>
        /// Writes one Update element with six attributes. It replaces the element that has the same
        /// Name, or adds a new one. The name is placed inside a quoted XPath literal, so it must
        /// not contain an apostrophe.
        /// </summary>
        private void UpdateListLog(string name, Guid updateID, string oldVersion, string newVersion, string state, string fileList)
        {

            if (!File.Exists(updateListFile))
            {
                // A new list starts as an empty Updates root.
                using (StreamWriter newFile = new StreamWriter(updateListFile))
                {
                    newFile.WriteLine("<Updates></Updates>");
                }
            }
            
            XmlDocument doc = new XmlDocument();

            doc.Load(updateListFile);
            XmlNode parentNode = doc.DocumentElement;
            XmlNode childNode = null;


            XmlNode existingNode = doc.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "//Update[@Name='{0}']", name));
            // True when no entry with this name exists yet.
            bool nodeExists = existingNode == null;

            // A fresh element is built every time. The old entry's attributes are not merged in,
            // so each caller passes all six values.
            childNode = doc.CreateNode(XmlNodeType.Element, "Update", null);

            XmlAttribute newAttribute = doc.CreateAttribute("UpdateFileList");
            newAttribute.Value = fileList;
            childNode.Attributes.Append(newAttribute);

            newAttribute = doc.CreateAttribute("UpdateID");
            newAttribute.Value = updateID.ToString();
            childNode.Attributes.Append(newAttribute);

            newAttribute = doc.CreateAttribute("State");
            newAttribute.Value = state;
            childNode.Attributes.Append(newAttribute);

            newAttribute = doc.CreateAttribute("NewVersion");
            newAttribute.Value = newVersion;
            childNode.Attributes.Append(newAttribute);

            newAttribute = doc.CreateAttribute("OldVersion");
            newAttribute.Value = oldVersion;
            childNode.Attributes.Append(newAttribute);

            newAttribute = doc.CreateAttribute("Name");
            newAttribute.Value = name;
            childNode.Attributes.Append(newAttribute);

            if (nodeExists)
            {
                // Inserts after the first child. With entries A and B, a new C gives A, C, B. An
                // empty root has a null FirstChild, which makes InsertAfter put the node at the
                // beginning.
                parentNode.InsertAfter(childNode, parentNode.FirstChild);
            }
            else
            {
                // Replacing in place keeps the entry's position in the list.
                parentNode.ReplaceChild(childNode, existingNode);
            }

            doc.Save(updateListFile);
        }

        /// <summary>
        /// Opens the log in append mode for each message and writes the current local time in front
        /// of it. Public, so a caller can add its own lines.
        /// </summary>
        public void UpdateProcessLog(string msg)
        {
            using (StreamWriter processLog = new StreamWriter(logFile, true))
            {
                processLog.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} - {1}", DateTime.Now, msg));
            }
        }

        /// <summary>
        /// Runs the downloaded file itself as a process, with no window and no shell. It waits with
        /// no timeout, and only exit code 0 counts as success.
        /// </summary>
        private bool UnPack(string fileName)
        {
            Process UnpackProcess = new Process();

            UnpackProcess.StartInfo.UseShellExecute = false;
            UnpackProcess.StartInfo.FileName = fileName;   //in the Downloads Folder
            UnpackProcess.StartInfo.CreateNoWindow = true;

            UnpackProcess.Start();
            UnpackProcess.WaitForExit();

            if (UnpackProcess.ExitCode != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies a full-control rule for Everyone to the file. UnauthorizedAccessException is
        /// logged and swallowed. Any other exception is logged and rethrown to the caller.
        /// </summary>
        private void SetFilePermissions(string fileName)
        {
            try
            {
                FileSecurity fSecurity = new FileSecurity();
                fSecurity.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName, FileSystemRights.FullControl, AccessControlType.Allow));
                File.SetAccessControl(fileName, fSecurity);
            }
            catch(UnauthorizedAccessException ex)
            {
                //Can happen:  http://stackoverflow.com/questions/3626634/access-denied-trying-to-grant-full-permissions-using-setaccesscontrol/8737417#8737417
                ErrorLog.LogException(ex, "Setting file permissions for " + fileName);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "Setting file permissions for " + fileName);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Built on first read from the stored configuration values and a prompt. The same instance
        /// is returned after that.
        /// </summary>
        private IProxyCredentialsManager CredentialsManager
        {
            get
            {
                if (credentialsManager == null)
                {
                    credentialsManager = new CredentialsManager(
                        Zenrovio.Updater2.Common.Configuration.CredentialsStoreLocation,
                        Zenrovio.Updater2.Common.Configuration.RijndaelKey,
                        Zenrovio.Updater2.Common.Configuration.RijndaelIV,
                        new CredentialsPrompt(),
                        "UpdaterUser"
                    );
                }
                return credentialsManager;
            }
        }
    }
}
