/*
 * Gathers installer diagnostics and log files so the user can save them to the desktop or pass
 * them to a MAPI mail client. The constructor writes Info.txt (OS details, market version,
 * security products read through WMI) to the local application data folder and checks the registry
 * for a mailto handler. Both actions first call ZipFiles, which builds one archive from a copy of
 * Info.txt with CustomerText appended, plus matching log files from the temp folder. Hosts are
 * told to close through the Closed event, and EmailClientInstalled raises PropertyChanged and is
 * cleared when a mail send fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Mail;
using System.IO;
using System.Management;
using Microsoft.Win32;
using Inspire.Setup.Translation;
using Ionic.Zip;
using Inspire.InstallProcess;
using InspireStringEnums;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using log4net;
using System.Globalization;

namespace Inspire.Setup.Setup_Log_Files
{
    public class SetupLogFilesViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// A public delegate field rather than an event, so any holder can assign or invoke it.
        /// Close raises it with EventArgs.Empty.
        /// </summary>
        public EventHandler Closed;
        
        public SetupLogFilesViewModel()
        {
            InspireSupportEmailDisplay = "support@installer.example";

            // Starts as four translated paragraphs separated by blank lines, with the user's own
            // text meant to follow. Whatever it holds at zip time is appended to the Info.txt copy
            // and is also used as the mail body.
            CustomerText = UITranslator.GetString(InspireInstallerStringKeys.ProblemOccurSendInformation) + System.Environment.NewLine + System.Environment.NewLine +
                UITranslator.GetString(InspireInstallerStringKeys.InstallDiagnosticInformation) + System.Environment.NewLine + System.Environment.NewLine +
                UITranslator.GetString(InspireInstallerStringKeys.DescribeIssue) + System.Environment.NewLine + System.Environment.NewLine +
                UITranslator.GetString(InspireInstallerStringKeys.PrefaceDescribeStep) + System.Environment.NewLine + System.Environment.NewLine;

            // Info.txt is written once, at construction, so the archive reflects the machine state
            // when the window opened, not when a button is pressed.
            string infoString = this.ConstructInfoFileContents();
            this.CreateInfoFile(infoString);

            // Reads the default value of the mailto open command. A missing value yields the
            // supplied empty default and a missing key yields null; both make EmailClientInstalled
            // false.
            string className1 = (string)Registry.GetValue("HKEY_CLASSES_ROOT\\mailto\\shell\\open\\command", string.Empty, (object)string.Empty);
            this.EmailClientInstalled = !string.IsNullOrEmpty(className1);
        }

        public string CustomerText { get; set; }
        public string InspireSupportEmailDisplay { get; set; }

        #region Button Click Events
        /// <summary>
        /// Zips, then copies the archive to the desktop, overwriting any earlier copy there. An
        /// exception from either step only selects the failure message and is not logged.
        /// </summary>
        public void ExecuteSaveToDesktop(object parameter)
        {
            bool success = true;
            try
            {
                ZipFiles();
                File.Copy(_zipPath, _zipDesktopPath, true);
            }
            catch (Exception)
            {
                success = false;
            }

            if (success)
            {
                // Closed is raised before the message box appears, so the host is notified while
                // the message is still to come. On failure the window stays open and only the
                // message is shown.
                Close();
            }
            string message = success ? UITranslator.GetString(InspireInstallerStringKeys.LogSaveSuccessMessage) : UITranslator.GetString(InspireInstallerStringKeys.LogSaveFailedMessage);
            string caption = UITranslator.GetString(InspireInstallerStringKeys.LogSaveCaption);
            System.Windows.MessageBox.Show(message, caption);
        }

        /// <summary>
        /// Unlike saving, failure shows no message. Exceptions are logged, and a false result from
        /// SendMail leaves the window open with EmailClientInstalled cleared.
        /// </summary>
        public void ExecuteSendEmail(object parameter)
        {
            try
            {
                ZipFiles();
                string subject = UITranslator.GetString(InspireInstallerStringKeys.ProblemInspireSetup);

                if (this.SendMail(this.InspireSupportEmailDisplay, subject, this.CustomerText, _zipPath))
                {
                    string message = UITranslator.GetString(InspireInstallerStringKeys.EmailGenerateDescripText);
                    string caption = UITranslator.GetString(InspireInstallerStringKeys.LogSaveCaption);
                    System.Windows.MessageBox.Show(message, caption);
                    Close();
                }
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(this.GetType()).Error("Unable to send email", ex);
            }
        }

        /// <summary>
        /// The folder is created first because File.CreateText does not create missing directories.
        /// Any existing Info.txt is overwritten. The path is built the same way as _infoPath, which
        /// ZipFiles reads later.
        /// </summary>
        private void CreateInfoFile(string contents)
        {
            string logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Zenrovio Laboratories\InspireOS\");

            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }

            string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Zenrovio Laboratories\InspireOS\Info.txt");
            StreamWriter sw = null;
            try
            {
                sw = File.CreateText(logPath);
                sw.WriteLine(contents);
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(this.GetType()).Error(string.Format("Unable to create Info.txt"), ex);
            }

            // Closing here flushes what was written. If CreateText threw, sw is still null and
            // nothing is closed.
            if (sw != null)
            {
                sw.Close();
            } 
        }

        /// <summary>
        /// Sections are appended in order. An exception at any step keeps the sections already
        /// built and adds a notice in place of the rest.
        /// </summary>
        private string ConstructInfoFileContents()
        {
            string returnString = String.Empty;
            try
            {
                returnString += this.GetOperatingSystemDetails();
                returnString += Environment.NewLine + Environment.NewLine; 

                returnString += "Inspire Version: " + ProgramArgumentMode.Instance.MarketVersion.ToString() + Environment.NewLine + Environment.NewLine;

                // OS major version 5 or lower queries the SecurityCenter namespace; anything newer
                // queries SecurityCenter2.
                if(Environment.OSVersion.Version.Major <= 5)
                {
                    returnString += this.GetAntivirusDetails("\\root\\SecurityCenter");
                }
                else
                {
                    returnString += this.GetAntivirusDetails("\\root\\SecurityCenter2");
                }
            }
            catch
            {
                returnString += "Unable to fully construct info.txt file" + Environment.NewLine + Environment.NewLine;
            }

            return returnString; 
        }

        private string GetOperatingSystemDetails()
        {
            OperatingSystem os = Environment.OSVersion;

            return "Operating System version: " + os.ToString() + Environment.NewLine +
                "Operating System name: " + GetFriendlyOperatingSystemName();  
        }

        /// <summary>
        /// The key joins the platform enum's number with the major and minor version digits. For
        /// example, Win32NT (2) at version 6.1 gives "261", which maps to "Windows 7" followed by
        /// the service pack string. A combination missing from the table, such as major 10 giving
        /// "2100", returns "Unknown" with no service pack.
        /// </summary>
        private string GetFriendlyOperatingSystemName()
        {
            OperatingSystem os = Environment.OSVersion;
            var names = new Dictionary<int, string>
            {
                {0, "Windows 3.1"},
                {140, "Windows 95"},
                {1410, "Windows 98"},
                {1490, "Windows ME"},
                {2351, "Windows NT 3.51"},
                {240, "Windows 4.0"},
                {250, "Windows 2000"},
                {251, "Windows XP"},
                {252, "Windows 2003"},
                {260, "Windows Vista/Server 2008"},
                {261, "Windows 7"},
                {262, "Windows 8"},
                {263, "Windows 8.1"},
                {-1, "Unknown"}
            };

            int key = int.Parse(string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", (int)os.Platform, os.Version.Major, os.Version.Minor), CultureInfo.InvariantCulture);
            string name = string.Empty;
            if (names.TryGetValue(key, out name))
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}", name, os.ServicePack);
            }

            return names[-1];
        }

        /// <summary>
        /// Runs three WMI queries, for antivirus, antispyware and firewall products, each under its
        /// own header. A ManagementException in one query replaces only that section's list with a
        /// note. Any other exception discards everything and returns an empty string.
        /// </summary>
        private string GetAntivirusDetails(string root)
        {
            try
            {
                string returnString = "Anti-Virus products installed:" + Environment.NewLine;

                try
                {
                    // The scope is the local machine named explicitly, for example
                    // "\\\\NAME\\root\\SecurityCenter2".
                    ManagementObjectSearcher wmiData = new ManagementObjectSearcher("\\\\" + Environment.MachineName + root, "SELECT * FROM AntivirusProduct");

                    ManagementObjectCollection antivirusCollection = wmiData.Get();

                    if (antivirusCollection.Count == 0)
                    {
                        returnString += "None detected" + Environment.NewLine;
                    }
                    else
                    {
                        foreach (ManagementBaseObject av in antivirusCollection)
                        {
                            returnString += av["displayName"].ToString() + Environment.NewLine;
                        }
                    }
                }
                catch (ManagementException)
                {
                    returnString += Environment.NewLine + "Windows XP machines require the 'Management and Monitoring Tools' Windows component to detect Anti-virus product information";
                }

                returnString += Environment.NewLine;

                returnString += "Anti-Spyware products installed:" + Environment.NewLine;
                try
                {
                    ManagementObjectSearcher wmiData = new ManagementObjectSearcher("\\\\" + Environment.MachineName + root, "SELECT * FROM AntispywareProduct");

                    ManagementObjectCollection spywareCollection = wmiData.Get();

                    if (spywareCollection.Count == 0)
                    {
                        returnString += "None detected" + Environment.NewLine;
                    }
                    else
                    {
                        foreach (ManagementBaseObject st in spywareCollection)
                        {
                            returnString += st["displayName"].ToString() + Environment.NewLine;
                        }
                    }
                }
                catch (ManagementException)
                {
                    returnString += "Windows XP machines require the 'Management and Monitoring Tools' Windows component to detect Anti-Spyware product information" + Environment.NewLine;
                }

                returnString += Environment.NewLine;

                returnString += "Firewall products installed:" + Environment.NewLine;
                try
                {
                    ManagementObjectSearcher wmiData = new ManagementObjectSearcher("\\\\" + Environment.MachineName + root, "SELECT * FROM FirewallProduct");

                    ManagementObjectCollection firewallCollection = wmiData.Get();

                    if (firewallCollection.Count == 0)
                    {
                        returnString += "None detected" + Environment.NewLine;
                    }
                    else
                    {
                        foreach (ManagementBaseObject fw in firewallCollection)
                        {
                            returnString += fw["displayName"].ToString() + Environment.NewLine;
                        }
                    }
                }
                catch (ManagementException)
                {
                    returnString += "Windows XP machines require the 'Management and Monitoring Tools' Windows component to detect Firewall product information" + Environment.NewLine;
                }

                return returnString;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The parameter is unused; this only raises Closed.
        /// </summary>
        public void ExecuteCancel(object paramter)
        {
            this.Close();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Computed once per process. _infoPath is the same file CreateInfoFile writes, and
        /// _zipPath is overwritten by every ZipFiles call.
        /// </summary>
        private static readonly string _infoPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            @"Zenrovio Laboratories\InspireOS\Info.txt");
        private static readonly string _zipPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            @"Zenrovio Laboratories\InspireOS\InspireLogs.z_p");
        private static readonly string _logDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            @"Zenrovio Laboratories\InspireOS\");
        private static readonly string _zipDesktopPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
            @"Inspire_Install_Logs.z_p");
        /// <summary>
        /// Log files are searched for in the user's temp folder, not in the application data
        /// folder.
        /// </summary>
        private static readonly string _setupLogFileDirectory = Path.GetTempPath();

        private bool _emailClientInstalled;

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool EmailClientInstalled
        {
            get { return this._emailClientInstalled; }
            set
            {
                this._emailClientInstalled = value;
                this.NotifyPropertyChanged("EmailClientInstalled");

            }
        }

        /// <summary>
        /// The translated template gets the translated save-button name as argument 0 and the
        /// support address as argument 1.
        /// </summary>
        public string NoClientMessage
        {
            get
            {
                return string.Format(UITranslator.GetString(InspireInstallerStringKeys.ManuallySendEmailDesctipText), UITranslator.GetString(InspireInstallerStringKeys.SaveToDesktopKey), InspireSupportEmailDisplay);
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        /// <summary>
        /// Does not close any window itself; it only notifies Closed subscribers and does nothing
        /// when there are none.
        /// </summary>
        private void Close()
        {
            if (this.Closed != null)
            {
                this.Closed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Zip up setup log files to be emailed
        /// </summary>
        private void ZipFiles()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // File.Create replaces any earlier archive, so each call rebuilds it from scratch
                // at maximum compression.
                using (ZipOutputStream s = new ZipOutputStream(File.Create(_zipPath)))
                {
                    s.CompressionLevel = Ionic.Zlib.CompressionLevel.Level9;

                    // Add info.txt if it exists
                    if (File.Exists(_infoPath))
                    {
                        // Appending to a copy keeps Info.txt free of customer text, so repeated
                        // zips do not pile up several copies of it.
                        File.Copy(_infoPath, _infoPath + "_temp", true);

                        StreamWriter sw = File.AppendText(_infoPath + "_temp");

                        sw.Write(System.Environment.NewLine + System.Environment.NewLine +
                            "----------------------------  Customer Entered Text ----------------------------" +
                            System.Environment.NewLine + System.Environment.NewLine);

                        sw.Write(this.CustomerText);

                        sw.Close();

                        // The entry is named Info.txt even though its bytes come from the temp
                        // copy, which is deleted once written.
                        s.PutNextEntry(Path.GetFileName(_infoPath));
                        using (FileStream fs = File.OpenRead(_infoPath + "_temp"))
                        {
                            byte[] buffer = new byte[fs.Length];
                            fs.Read(buffer, 0, buffer.Length);
                            s.Write(buffer, 0, buffer.Length);
                            fs.Close();
                        }

                        File.Delete(_infoPath + "_temp");
                    }

                    // GetFiles takes its list before the loop, so the _temp copies made in the
                    // same folder are not visited. The match is on the lower-cased full path, so
                    // it ignores case.
                    foreach (string file in Directory.GetFiles(_setupLogFileDirectory))
                    {
                        if (file.ToLowerInvariant().Contains("ii_") || file.ToLowerInvariant().Contains("inspireinstall"))
                        {
                            s.PutNextEntry(Path.GetFileName(file));
                            // The entry is filled from a copy of the log file, and the copy is
                            // deleted afterward.
                            File.Copy(file, file + "_temp", true);
                            using (FileStream fs = File.OpenRead(file + "_temp"))
                            {
                                byte[] buffer = new byte[fs.Length];
                                fs.Read(buffer, 0, buffer.Length);
                                s.Write(buffer, 0, buffer.Length);
                                fs.Close();
                            }

                            File.Delete(file + "_temp");
                        }
                    }
                }
            }
            finally
            {
                // Restores the normal cursor even when zipping throws; the exception still reaches
                // the caller's catch.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Returns true only when Send returns 0. Any exception counts as -1, and any nonzero
        /// result clears EmailClientInstalled, which notifies bindings.
        /// </summary>
        private bool SendMail(string recipient, string subject, string body, string attachmentFilename)
        {
            int retVal = 0;
            try
            {
                Win32Mapi.Mapi mail = new Win32Mapi.Mapi();
                mail.Reset();
                mail.AddRecip(recipient, null, false);
                mail.Attach(attachmentFilename);

                // exiting here, first, because the dialog won't pop up until another window has been given focus
                // so we don't really know when the user completes the process.
                Close();

                // Send's result code decides success, so Logoff runs only after Send returns
                // without throwing.
                retVal = mail.Send(subject, body);

                mail.Logoff();
            }
            catch
            {
                retVal = -1;
            }

            if(retVal != 0)
            {
                this.EmailClientInstalled = false;
            }

            return retVal == 0;
        }
    }
}
