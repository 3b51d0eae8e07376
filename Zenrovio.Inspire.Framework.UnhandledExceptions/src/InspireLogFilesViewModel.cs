/*
 * Bundles log files into one zip for support. The zip holds the chosen logs, an info file with the
 * customer's text added, recent FFU files with patient names taken out, and the newest BLE logs,
 * and it is written under local application data. Each command rebuilds that zip first.
 * Save-to-desktop then copies it to the desktop, save-and-clear also deletes the logs, and
 * send-email attaches it to a MAPI message for the support address. The view is closed through the
 * Closed event before any result box or mail dialog appears. Email is offered only when a mailto
 * handler is registered, and it is switched off after a failed send.
 */
using Ionic.Zip;
using Zenrovio.Framework.Encryption;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Shared.Controls.WPF;


using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Win32Mapi;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public class InspireLogFilesViewModel : PropertyChangedViewModel
    {
        private bool _sendEmailAllowed;
        private DelegateCommand _saveToDesktopCommand, _saveToDesktopAndClearCommand, _sendEmailCommand;
        /// <summary>
        /// Public delegate field rather than an event; Close invokes it with this view model as
        /// sender and empty event args.
        /// </summary>
        public EventHandler Closed;
        private DelegateCommand _cancelCommand;
        /// <summary>
        /// _filename selects which log files are zipped and cleared, _zipPath is where every
        /// command writes the zip, and _zipDesktopPath is where save-to-desktop copies it.
        /// </summary>
        private readonly string _filename, _zipFilename, _zipPath, _zipDesktopPath, _emailSubject;

        /// <summary>
        /// Recipient of the support email and the address quoted in NoEmailClientMessage; it starts
        /// from the configured support email.
        /// </summary>
        private string _inspireSupportEmailDisplay = UIConfigurationManager.SupportEmail;

        public InspireLogFilesViewModel(string filename, string zipFilename, string emailSubject, string customerText)
        {
            _filename = filename;
            _zipFilename = zipFilename;            
            // Example: with zipFilename "logs.zip" the zip is written to the local application
            // data folder under Zenrovio Laboratories\InspireOS\logs.zip, and the desktop copy
            // keeps the same name.
            _zipPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zenrovio Laboratories\\InspireOS\\" + zipFilename);
            _zipDesktopPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), zipFilename);
            _emailSubject = emailSubject;
            CustomerText = customerText;

            // Email is offered only when the mailto protocol has a non-empty default open command
            // under HKEY_CLASSES_ROOT; a missing key gives a null value and so false.
            var mailto = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("mailto\\shell\\open\\command", false);
            var raw = mailto != null ? (string)mailto.GetValue(string.Empty) : null;
            SendEmailAllowed = !string.IsNullOrEmpty(raw);            
        }

        public string InspireSupportEmailDisplay
        {
            get { return _inspireSupportEmailDisplay; }
            set 
            { 
                _inspireSupportEmailDisplay = value;
                this.RaisePropertyChanged(() => InspireSupportEmailDisplay);
            }
        }

        public string CustomerText { get; set; }

        public string NoEmailClientMessage
        {
            get
            {
                // Fills the translated format with the translated save-to-desktop label and the
                // support address, so the warning can point the user to that other action.
                return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.ThereIsNoMailClientMessageFormat), UITranslator.GetString(InspireStringKeys.SaveToDesktop), _inspireSupportEmailDisplay);                
            }
        }

        public bool SendEmailAllowed
        {
            get { return _sendEmailAllowed; }
            private set
            {
                _sendEmailAllowed = value;
                this.RaisePropertyChanged(() => SendEmailAllowed);
            }
        }

        public bool AllowClearLogFunctionality
        {
            get
            {
                // A missing setting gives null, so the clear option stays hidden unless
                // ShowTechnicalToolbox is set to true.
                var result = SDKAppSettings.GetAppSettingBool("ShowTechnicalToolbox");
                return result.HasValue && result.Value == true;                                  
            }
        }

        public ICommand SaveToDesktopCommand
        {
            get
            {
                // Created on first read and reused, so every binding sees the same command
                // instance; the other command properties work the same way.
                return _saveToDesktopCommand ?? (_saveToDesktopCommand = new DelegateCommand(ExecuteSaveToDesktop));
            }
        }

        private void ExecuteSaveToDesktop(object parameter)
        {  
            // On failure Close is not called, so the dialog stays open and the user can try again
            // or pick another action.
            var result = SaveToDesktop();
            if (result)
            { 
                // Close before showing message box so that it is more apparant to the user that a modal is up
                Close();
            }

            // The success text is formatted with the zip file name; the failure text is used as
            // is.
            var message = result ? string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.ZipFileMovedToDesktopMessageFormat), _zipFilename) : UITranslator.GetString(InspireStringKeys.ErrorMovingZipFileMessage);
            var title = UITranslator.GetString(InspireStringKeys.CompressFilesResultConfirmationHeader);
            var tempResult = SimpleCustomWpfMessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information, "");            
        }

        public ICommand SaveToDesktopAndClearCommand
        {
            get
            {
                return _saveToDesktopAndClearCommand ?? (_saveToDesktopAndClearCommand = new DelegateCommand(ExecuteSaveToDesktopAndClear));
            }
        }

        private void ExecuteSaveToDesktopAndClear(object parameter)
        {
            // The && short-circuits, so the logs are cleared only after the zip was copied to the
            // desktop; if the copy fails nothing is deleted.
            var result = SaveToDesktop() && ClearInspireLogs();            
            if(result)
            {
                // Close before showing message box so that it is more apparant to the user that a modal is up
                Close();
            }

            var message = result ? string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.ZipFileLogsClearedMessageFormat), _zipFilename) : UITranslator.GetString(InspireStringKeys.UnableToSaveAndClearMesssage);
            var title = UITranslator.GetString(InspireStringKeys.CompressFilesResultConfirmationHeader);
            var tempResult = SimpleCustomWpfMessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information, "");
        }

        public ICommand SendEmailCommand
        {
            get
            {
                return _sendEmailCommand ?? (_sendEmailCommand = new DelegateCommand(ExecuteSendEmail));
            }
        }

        private void ExecuteSendEmail(object parameter)
        {
            var success = true;
            try
            {
                // Zipping and sending share one try block, so a zip failure also ends in the
                // no-email-client warning below.
                ZipFiles();
                var subject = _emailSubject;
                // SendMail raises Closed itself before opening the mail dialog, so the view is
                // already closed when this returns.
                success = SendMail(InspireSupportEmailDisplay, subject, CustomerText, _zipPath);
                if(success)
                {
                    var message = UITranslator.GetString(InspireStringKeys.LogsSavedMessage);
                    var title = UITranslator.GetString(InspireStringKeys.CompressFilesResultConfirmationHeader);
                    var tempResult = SimpleCustomWpfMessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information, "");                    
                    // Closed was already raised inside SendMail; this raises it a second time.
                    Close();
                }
            }
            catch (Exception ex)
            {
                success = false;
                BasicLogManager.GetLogger(GetType()).Error("Unable to send Info.txt log file", ex);
            }

            // Reached after a caught exception or a failed send; only the failed-send case has
            // also set SendEmailAllowed to false.
            if(!success)
            {
                var title = UITranslator.GetString(InspireStringKeys.CompressFilesResultConfirmationHeader);
                var tempResult = SimpleCustomWpfMessageBox.Show(NoEmailClientMessage, title, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning, "");
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(ExecuteCancel));
            }
        }

        private void ExecuteCancel(object paramter)
        {
            Close();            
        }

        /// <summary>
        /// Returns false, after logging, if zipping or the copy throws; a desktop file of the same
        /// name is overwritten.
        /// </summary>
        private bool SaveToDesktop()
        {
            var success = true;
            try
            {
                ZipFiles();
                File.Copy(_zipPath, _zipDesktopPath, true);
            }
            catch (Exception ex)
            {
                success = false;
                BasicLogManager.GetLogger(GetType()).Error("Unable to create Info.txt log file", ex);
            }

            return success;
        }

        private bool ClearInspireLogs()
        {
            // The local logs are cleared first, and the cloud logs only for pfsnet.log; the result
            // is true only when every clear that was attempted succeeded.
            var logsCleared = InspireLogFilesHelper.ClearLogFiles(_filename);

            // An exact, case-sensitive match, whereas ZipFiles compares this name without regard
            // to case.
            if (_filename.Equals("pfsnet.log"))
            {
                var cloudLogsCleared = InspireLogFilesHelper.ClearCloudLogs();
                return cloudLogsCleared && logsCleared;
            }

            return logsCleared;
        }

        /// <summary>
        /// Rebuilds the zip at _zipPath from scratch on every call, since File.Create replaces any
        /// earlier zip. Each entry is read from a _temp copy that is deleted afterwards, so the
        /// zipped bytes come from a snapshot of the file. Any exception propagates to the caller,
        /// which reports the failure.
        /// </summary>
        private void ZipFiles()
        {
            // Step 1 - create new zip
            using (var outputStream = new ZipOutputStream(File.Create(_zipPath)))
            {
                outputStream.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;

                // Step 2 - Copy over the Info file if it exists
                var infoFilePath = InspireLogFilesHelper.INFO_PATH;
                // A missing info file is skipped; the original is never changed, only its
                // temporary copy gets the customer text.
                if (File.Exists(infoFilePath))
                {
                    File.Copy(infoFilePath, $"{infoFilePath}_temp", true);
                    var sw = File.AppendText($"{infoFilePath}_temp");
                    // Two blank lines, a separator line and another blank line come before the
                    // customer's text.
                    sw.Write($"{Environment.NewLine}{Environment.NewLine}----------------------------  Customer Entered Text ----------------------------{Environment.NewLine}{Environment.NewLine}");
                    sw.Write(CustomerText);
                    sw.Close();
                    // The entry takes the info file's own name, not the _temp name.
                    outputStream.PutNextEntry(Path.GetFileName(InspireLogFilesHelper.INFO_PATH));
                    using (var fileStream = File.OpenRead($"{infoFilePath}_temp"))
                    {
                        var buffer = new byte[fileStream.Length];
                        fileStream.Read(buffer, 0, buffer.Length);
                        outputStream.Write(buffer, 0, buffer.Length);
                        fileStream.Close();
                    }
                    File.Delete($"{infoFilePath}_temp");
                }

                // Step 3 - Select and zip relevant log files
                var logFolderPaths = Directory.GetFiles(InspireLogFilesHelper.LOG_DIRECTORY);
                foreach (var fn in logFolderPaths)
                {
                    // Select only log files relevant to this use case
                    if (fn.ToLowerInvariant().Contains(_filename.ToLowerInvariant()) || 
                        (_filename.ToLowerInvariant().Equals("pfsnet.log") && fn.ToLowerInvariant().Contains("telehear.log")))
                    {
                        var fileInfo = new FileInfo(fn);
                        if (fileInfo.Length == 0) // Skip empty log files
                            continue;
                        outputStream.PutNextEntry(Path.GetFileName(fn));
                        File.Copy(fn, fn + "_temp", true);
                        using (var fileStream = File.OpenRead(fn + "_temp"))
                        {
                            var buffer = new byte[fileStream.Length];
                            fileStream.Read(buffer, 0, buffer.Length);
                            outputStream.Write(buffer, 0, buffer.Length);
                            fileStream.Close();
                        }

                        File.Delete(fn + "_temp");
                    }
                }

                // Step 4 - Zip up recent .FFU Files
                var minimumFittingAgeDays = -7;
                // Example: a file created 6 days ago is zipped and one created 8 days ago is
                // skipped; creation time decides, not last write time.
                var oneWeekAgo = DateTime.Now.AddDays(minimumFittingAgeDays); 
                foreach (var filePath in Directory.GetFiles(InspireLogFilesHelper.FFU_DIRECTORY))
                {
                    // Select only FFU files no older than 1 week relevant to this use case
                    if (filePath.ToLowerInvariant().Contains(".ffu") && File.GetCreationTime(filePath) > oneWeekAgo)
                    {
                        outputStream.PutNextEntry(Path.GetFileName(filePath));
                        File.Copy(filePath, filePath + "_temp", true);
                        using (var fileStream = File.OpenRead(filePath + "_temp"))
                        {
                            var buffer = new byte[fileStream.Length];
                            fileStream.Read(buffer, 0, buffer.Length);
                            // Each FFU buffer goes through redaction before it is written; files
                            // without -par or -cm3 in the path come back unchanged.
                            var redactedBuffer = RedactPatientNameFromFile(filePath, buffer);
                            outputStream.Write(redactedBuffer, 0, redactedBuffer.Length);
                            fileStream.Close();
                        }

                        File.Delete(filePath + "_temp");
                    }
                }

                // Step 5 - Zip up five most recently modified BLE command and response logs
                var bleLogsFiles = BLEInterfaces.BLELogging.GetAllBLELogs();
                // The five newest by last write time, or all of them when there are fewer than
                // five; no filter on name or size is applied.
                var bleLogFilePaths = bleLogsFiles.OrderByDescending(logFile => logFile.LastWriteTime)
                                                  .Take(5)
                                                  .Select(logFile => logFile.FullName);

                foreach (var fn in bleLogFilePaths)
                {
                    outputStream.PutNextEntry(Path.GetFileName(fn));
                    File.Copy(fn, fn + "_temp", true);
                    using (var fileStream = File.OpenRead(fn + "_temp"))
                    {
                        var buffer = new byte[fileStream.Length];
                        fileStream.Read(buffer, 0, buffer.Length);
                        outputStream.Write(buffer, 0, buffer.Length);
                        fileStream.Close();
                    }

                    File.Delete(fn + "_temp");
                }
            }
        }

        /// <summary>
        /// Works on the whole encrypted file. The first 8 characters decide whether to write back
        /// as DES or compressed DES, the text is decrypted and a span is cut out, and the result is
        /// re-encrypted from its ASCII bytes with the same key string. Whenever the markers are not
        /// found, the original encrypted bytes are returned untouched.
        /// </summary>
        private byte[] RedactPatientNameFromFile(string fn, byte[] buffer)
        {
            // For -par files only the first PatientName element is emptied, and its tags are kept.
            if (fn.Contains("-par"))
            {
                var encryptionType = EncryptionType.DES;
                var c = Encoding.UTF8.GetString(buffer);
                // A {{CDES}} prefix marks the compressed form, so the redacted text is written
                // back in that same form.
                if (string.Compare(c, 0, "{{CDES}}", 0, 8) == 0)
                    encryptionType = EncryptionType.CompressedDES;
                var decryptedBuffer = new DataEncryptor().Decrypt(buffer, "ENCRYPTION_PASSWORD_PLACEHOLDER");
                var s = Encoding.UTF8.GetString(decryptedBuffer);
                var fromIndex = s.IndexOf("<PatientName>");
                var toIndex = s.IndexOf("</PatientName>");
                // If either tag is missing, the file is left as it was.
                if (fromIndex == -1 || toIndex == -1) return buffer;
                // 13 is the length of <PatientName>, so fromIndex moves to the name's first
                // character. Example: for <PatientName>Ann</PatientName> at index 0, fromIndex
                // becomes 13 and toIndex goes from 16 to 15, so 3 characters are removed.
                fromIndex += 13;
                // Stepping back one makes toIndex the name's last character, so
                // toIndex - fromIndex + 1 characters are removed; an empty name is left as is.
                toIndex -= 1;
                if (toIndex < fromIndex) return buffer;
                s = s.Remove(fromIndex, toIndex - fromIndex + 1);
                var encodedBuffer = new DataEncryptor().Encrypt(Encoding.ASCII.GetBytes(s), "ENCRYPTION_PASSWORD_PLACEHOLDER", encryptionType);
                return encodedBuffer;
            }

            // For -cm3 files, everything from the first Device_Name parameter up to the HA_ID
            // parameter is replaced.
            if (fn.Contains("-cm3"))
            {
                var encryptionType = EncryptionType.DES;
                var c = Encoding.UTF8.GetString(buffer);
                if (string.Compare(c, 0, "{{CDES}}", 0, 8) == 0)
                    encryptionType = EncryptionType.CompressedDES;
                var decryptedBuffer = new DataEncryptor().Decrypt(buffer, "ENCRYPTION_PASSWORD_PLACEHOLDER");
                var s = Encoding.UTF8.GetString(decryptedBuffer);
                var fromIndex = s.IndexOf("<Parameter ID=\"Device_Name\"");
                var toIndex = s.IndexOf("<Parameter ID=\"HA_ID\"");
                // toIndex < fromIndex also covers a missing HA_ID (-1) and an HA_ID that comes
                // before Device_Name.
                if (fromIndex == -1 || toIndex < fromIndex) return buffer;

                // Removal stops just before HA_ID, so that parameter and everything after it stay.
                s = s.Remove(fromIndex, toIndex - fromIndex);

                // Twenty Device_Name entries, for channels 0 to 19 and each with Value 0, take the
                // place of the removed text.
                var replaceChannels = "<Parameter ID = \"Device_Name\" Channel = \"0\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"1\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"2\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"3\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"4\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"5\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"6\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"7\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"8\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"9\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"10\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"11\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"12\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"13\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"14\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"15\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"16\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"17\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"18\" Value = \"0\"/><Parameter ID = \"Device_Name\" Channel = \"19\" Value = \"0\"/>";
                s = s.Insert(fromIndex, replaceChannels);

                var encodedBuffer = new DataEncryptor().Encrypt(Encoding.ASCII.GetBytes(s), "ENCRYPTION_PASSWORD_PLACEHOLDER", encryptionType);
                return encodedBuffer;
            }

            // Other FFU files are zipped exactly as read.
            return buffer;
        }

        /// <summary>
        /// A Send result of 0 means success; any other code, or any exception, returns false and
        /// disables email.
        /// </summary>
        private bool SendMail(string recipient, string subject, string body, string attachmentFilename)
        {
            var result = 0;
            try
            {
                var mapi = new Mapi();
                mapi.Reset();
                mapi.AddRecip(recipient, null, false);                
                mapi.Attach(attachmentFilename);

                // Close before showing email dialog box so that it is more apparant to the user that a modal is up
                Close();
                result = mapi.Send(subject, body);
                mapi.Logoff();
            }
            catch
            {
                result = -1;
            }

            if (result != 0)
            {
                // Once a send fails, the email option stays off for the rest of this view model's
                // life.
                SendEmailAllowed = false;
            }

            return (result == 0);
        }

        private void Close()
        {
            // With no subscriber, Close does nothing.
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }        
    }
}
