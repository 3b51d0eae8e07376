/*
 * Moves staged data-unit updates into place under a shared application-data folder and logs each
 * step to a file in the temp folder. Main runs InstallUpdates and returns its result as the exit
 * code: 0 when all subfolders went through, 1 on the first failure. For each data-unit subfolder
 * holding a Pending folder, access is opened to the Everyone group, Current is set aside as Old,
 * Pending is renamed to Current with retries, and Old is removed. SidTranslator supplies the
 * Everyone group's account name from its well-known SID for those access rules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.Threading;

namespace DataUnitsInstalled
{
    class Program
    {
        static readonly string zenrovioFolder = String.Format(@"{0}\Zenrovio Laboratories", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
        /// <summary>
        /// Each direct subfolder of this folder is handled as one data unit with its own Pending,
        /// Current and Old folders.
        /// </summary>
        static readonly string dataUnitsFolder = string.Format(@"{0}\DataUnits", zenrovioFolder);
        /// <summary>
        /// GetTempPath already ends with a separator, so the file name is appended without a
        /// backslash; every run appends to the same log.
        /// </summary>
        static readonly string logFile = String.Format("{0}II_DataUnits.log", Path.GetTempPath());

        static int Main(string[] args)
        {
            UpdateLog(String.Format("Data Units Installer starting."));
            int ret = InstallUpdates();
            UpdateLog(String.Format("Data Units Installer ending."));
            return ret;
        }

        /// <summary>
        /// Opens the log in append mode for each message and closes it at once, so lines already
        /// written stay on disk; each line starts with the local time in the current culture's
        /// format.
        /// </summary>
        static void UpdateLog(string msg)
        {
            using (StreamWriter sw = new StreamWriter(logFile, true))
            {
                sw.WriteLine(String.Format("{0} {1}", DateTime.Now, msg));
            }
        }

        /// <summary>
        /// Returns 0 only when every data-unit subfolder was processed, and 1 as soon as one step
        /// fails; subfolders after a failing one are left untouched.
        /// </summary>
        static int InstallUpdates()
        {
            try
            {
                // A missing DataUnits folder makes the enumeration throw, which the outer catch
                // logs and turns into 1.
                IEnumerable<string> dataUnitfolders = Directory.EnumerateDirectories(dataUnitsFolder);

                // An empty DataUnits folder counts as a failure, not as nothing to do.
                if (dataUnitfolders.Count() == 0)
                {
                    UpdateLog(String.Format(@"No Data Unit sub folders found in {0}", dataUnitsFolder));
                    return 1;
                }
                
                //Move the Pending update to Current
                //On client's computer, the original folders comes with authenticated user - full control permissions
                //The new folders in pending comes with creater owner permissions

                string[] files;
                // Declared outside the retry loop so that afterwards i == 20 tells that every
                // rename attempt failed, while a break leaves it below 20.
                int i;

                foreach (string dataUnitfolder in dataUnitfolders)
                {
                    // Subfolders without a Pending folder have no update and are skipped
                    // unchanged.
                    if (Directory.Exists(String.Format(@"{0}\Pending", dataUnitfolder)))
                    {
                        // The parent folder gets the same rule again for each subfolder that has
                        // an update.
                        SetFolderPermissions(dataUnitsFolder);
                        SetFolderPermissions(String.Format(@"{0}\Pending", dataUnitfolder));

                        // Every file at any depth under Pending gets its own rule, since the
                        // folder rule carries no inheritance flags and does not reach the files.
                        files = Directory.GetFiles(String.Format(@"{0}\Pending", dataUnitfolder), "*.*", SearchOption.AllDirectories);

                        foreach (string file in files)
                        {
                            SetFilePermissions(file);
                        }
                
                        // An Old folder left by an earlier run is removed first so that Current
                        // can be moved to that name; a failure here goes to the outer catch.
                        if (Directory.Exists(String.Format(@"{0}\Old", dataUnitfolder)))
                        {
                            UpdateLog(String.Format(@"Deleting {0}\Old folder.", dataUnitfolder));
                            Directory.Delete(String.Format(@"{0}\Old", dataUnitfolder), true);
                        }

                        //IF current exist already rename it to Old
                        if (Directory.Exists(String.Format(@"{0}\Current", dataUnitfolder)))
                        {
                            try
                            {
                                UpdateLog(String.Format(@"Renaming {0}\Current folder to Old.", dataUnitfolder));
                                // Current is kept as Old rather than deleted, so it can be put
                                // back if Pending cannot take its place.
                                Directory.Move(String.Format(@"{0}\Current", dataUnitfolder),
                                               String.Format(@"{0}\Old", dataUnitfolder));
                            }
                            catch (Exception ex)
                            {
                                // Nothing has been moved yet at this point, so returning leaves
                                // Current and Pending where they were.
                                UpdateLog(String.Format(@"Error renaming {0}\Current folder to Old - {1}).", dataUnitfolder, ex.Message));
                                return 1;
                            }
                        }


                        //Rename Pending folder to Current
                        if (Directory.Exists(String.Format(@"{0}\Pending", dataUnitfolder)))
                        {
                            //As may have to wait for .NET, rather Exit, retry 20 times.
                            for (i = 0; i < 20; i++)
                            {
                                try
                                {
                                    UpdateLog(String.Format(@"Renaming {0}\Pending folder to Current.", dataUnitfolder));

                                    Directory.Move(String.Format(@"{0}\Pending", dataUnitfolder),
                                                   String.Format(@"{0}\Current", dataUnitfolder));
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    // A failed attempt waits one second before the next, so about
                                    // 20 seconds pass before giving up.
                                    UpdateLog(String.Format(@"Error renaming {0}\Pending folder to Current - {1}).", dataUnitfolder, ex.Message));
                                    //Wait between tries.
                                    Thread.Sleep(1000);
                                }

                            }
                            //Give up after 20 failed attempts.
                            if (i == 20)
                            {
                                UpdateLog("Unable to renaming Pending to Current after multiple attempts.");
                                // Puts the previous folder back only when Current is absent, so an
                                // existing Current is never overwritten; this move is not guarded,
                                // so its failure goes to the outer catch.
                                if (Directory.Exists(String.Format(@"{0}\Old", dataUnitfolder)) &&
                                    !Directory.Exists(String.Format(@"{0}\Current", dataUnitfolder)))
                                {
                                    Directory.Move(String.Format(@"{0}\Old", dataUnitfolder),
                                                   String.Format(@"{0}\Current", dataUnitfolder));
                                }
                                // Pending is still in place, so a later run tries the whole
                                // sequence again.
                                return 1;
                            }
                        }

                        //Delete the Old folder
                        if (Directory.Exists(String.Format(@"{0}\Old", dataUnitfolder)))
                        {
                            try
                            {
                                // Old is deleted only once Pending has become Current, and the log
                                // line follows the delete, so it marks a finished removal.
                                Directory.Delete(String.Format(@"{0}\Old", dataUnitfolder), true);
                                UpdateLog(String.Format(@"Deleting {0}\Old folder.", dataUnitfolder));
                            }
                            catch (Exception ex)
                            {
                                UpdateLog(String.Format(@"Error deleting {0}\Old folder - {1}.", dataUnitfolder, ex.Message));
                                // The new Current is already in place here; only the stale Old
                                // remains, and the next run deletes it before moving anything.
                                return 1;
                            }
                        }
                    }
                }

                // Reached only when every subfolder with a Pending folder went through without an
                // early return.
                return 0;
            }
            catch (Exception ex)
            {
                // Catches what the guarded steps rethrow or do not catch, such as permission
                // errors other than UnauthorizedAccessException.
                UpdateLog(String.Format("An error occurred in Data Unit Installer - {0}", ex.Message));

                return 1;
            }
        }
        
        /// <summary>
        /// Replaces the folder's access rules with a new set holding one rule, full control allowed
        /// to the Everyone group; the parameter holds a folder path.
        /// </summary>
        private static void SetFolderPermissions(string fileName)
        {
            try
            {
                DirectorySecurity dSecurity = new DirectorySecurity();

                // EveryoneGroupName is looked up from the well-known SID on each call, so the name
                // matches the system's language.
                dSecurity.SetAccessRule(new System.Security.AccessControl.FileSystemAccessRule(SidTranslator.EveryoneGroupName,
                                                  System.Security.AccessControl.FileSystemRights.FullControl,
                                                  System.Security.AccessControl.AccessControlType.Allow));

                Directory.SetAccessControl(fileName, dSecurity);
            }
            catch (UnauthorizedAccessException ex)
            {
                // A refused change is only logged, and the install goes on with the permissions as
                // they were.
                UpdateLog(String.Format("Error setting file permissions for {0} - {1}", fileName, ex.Message));
            }
            catch (Exception e)
            {
                UpdateLog(String.Format("Error setting file permissions for {0} - {1}", fileName, e.Message));
                // Any other failure is rethrown and ends the install with 1 through the catch in
                // InstallUpdates.
                throw;
            }
        }

        /// <summary>
        /// Same rule as SetFolderPermissions, applied to a single file.
        /// </summary>
        private static void SetFilePermissions(string fileName)
        {
            try
            {
                FileSecurity fSecurity = new FileSecurity();

                fSecurity.SetAccessRule(new System.Security.AccessControl.FileSystemAccessRule(SidTranslator.EveryoneGroupName,
                                                  System.Security.AccessControl.FileSystemRights.FullControl,
                                                  System.Security.AccessControl.AccessControlType.Allow));

                File.SetAccessControl(fileName, fSecurity);
            }
            catch (UnauthorizedAccessException ex)
            {
                UpdateLog(String.Format("Error setting file permissions for {0} - {1}", fileName, ex.Message));
            }
            catch (Exception e)
            {
                UpdateLog(String.Format("Error setting file permissions for {0} - {1}", fileName, e.Message));
                throw;
            }
        }
    }

    /// <summary>
    /// Converts between SID strings and account names through advapi32; each lookup calls the API
    /// twice, first with empty buffers to learn the sizes, then with buffers of those sizes.
    /// </summary>
    public class SidTranslator
    {
        #region Methods

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool LookupAccountSid([In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
                                            IntPtr sid,
                                            [Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder name,
                                            ref int cbName,
                                            StringBuilder referencedDomainName,
                                            ref int cbReferencedDomainName,
                                            out int use);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool LookupAccountName(
            [In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
            [In, MarshalAs(UnmanagedType.LPTStr)] string accountName,
            IntPtr sid,
            ref int cbSid,
            StringBuilder referencedDomainName,
            ref int cbReferencedDomainName,
            out int use);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool ConvertSidToStringSid(IntPtr sid, [In, Out, MarshalAs(UnmanagedType.LPTStr)] ref string pStringSid);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool ConvertStringSidToSid([In, MarshalAs(UnmanagedType.LPTStr)] string pStringSid, ref IntPtr sid);

        #endregion

        #region Variables

        /// <summary>
        /// Well-known SIDs for Everyone, Local System and the built-in Users group; their names
        /// vary with the system's language, the SIDs do not.
        /// </summary>
        public const string SID_EVERYONE = @"S-1-1-0";
        public const string SID_LOCALSYSTEM = @"S-1-5-18";
        public const string SID_USERS = @"S-1-5-32-545";

        #endregion

        #region Properties

        /// <summary>
        /// Each read performs a fresh lookup; nothing is cached.
        /// </summary>
        public static string EveryoneGroupName
        {
            get { return GetName(SID_EVERYONE); }
        }
        public static string SystemGroupName
        {
            get { return GetName(SID_LOCALSYSTEM); }
        }

        public static string UsersGroupName
        {
            get { return GetName(SID_USERS); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Get Security Identifier via name.
        /// </summary>
        /// <param name="name">Group name for which to look up the SID.</param>
        /// <returns>The security identifier associated with the specified name.</returns>
        public static string GetSid(string name)
        {
            // pSid starts as zero so the first call only reports the sizes it needs in cbSid and
            // cchReferencedDomainName.
            IntPtr pSid = IntPtr.Zero;
            int cbSid = 0, cchReferencedDomainName = 0, err = 0;
            StringBuilder referencedDomainName = new StringBuilder();

            // What's the buffer size?
            LookupAccountName(null, name, pSid, ref cbSid, referencedDomainName, ref cchReferencedDomainName, out int cUse);
            // Read right after the call, before another API call can overwrite the last error;
            // anything but a too-small buffer, such as an unknown name, throws.
            err = Marshal.GetLastWin32Error();
            if (err != 122) // ERROR_INSUFFICIENT_BUFFER = 122 (0x7A)
                throw new Exception(new Win32Exception(err).Message);

            // Allocate buffers of the correct size
            referencedDomainName = new StringBuilder(cchReferencedDomainName);
            // This unmanaged block is freed on each path below, whether the method returns or
            // throws.
            pSid = Marshal.AllocHGlobal(cbSid);

            // get the Sid for real
            bool retVal = LookupAccountName(null, name, pSid, ref cbSid, referencedDomainName, ref cchReferencedDomainName, out cUse);
            if (!retVal)
            {
                err = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(pSid);
                throw new Exception(new Win32Exception(err).Message);
            }

            // Convert the SID to a string representation
            string sidString = "";
            // Gives the text form of the SID, such as S-1-1-0 for Everyone.
            retVal = ConvertSidToStringSid(pSid, ref sidString);
            if (!retVal)
            {
                err = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(pSid);
                throw new Exception(new Win32Exception(err).Message);
            }
            Marshal.FreeHGlobal(pSid);

            return sidString;
        }

        /// <summary>
        /// Get Group Name via Security Identifier.
        /// </summary>
        /// <param name="sid">Security Identifier (SID) for which to look up the name. </param>
        /// <returns>The name that corresponds to the specified SID.</returns>
        public static string GetName(string sid)
        {
            IntPtr pSid = IntPtr.Zero;
            int cchName = 0, cchReferencedDomainName = 0, err = 0;
            StringBuilder referencedDomainName = new StringBuilder();

            // Convert the SID string into a pointer to a SID structure
            bool retVal = ConvertStringSidToSid(sid, ref pSid);
            // A malformed SID string fails here and throws with the system's error text.
            if (!retVal)
            {
                err = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(pSid);
                throw new Exception(new Win32Exception(err).Message);
            }

            // get the names, but the SID struct is enough to get chars space
            LookupAccountSid(null, pSid, new StringBuilder(), ref cchName, referencedDomainName,
                             ref cchReferencedDomainName, out int use);
            // Allocate buffers of the correct size
            referencedDomainName = new StringBuilder(cchReferencedDomainName);
            // The sizes from the first lookup are in characters; the second call fills the name
            // and domain buffers.
            StringBuilder name = new StringBuilder(cchName);

            retVal = LookupAccountSid(null, pSid, name, ref cchName, referencedDomainName, ref cchReferencedDomainName, out use);
            if (!retVal)
            {
                err = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(pSid);
                throw new Exception(new Win32Exception(err).Message);
            }
            // The result joins domain and name with a backslash, so a domain D and name N give
            // D\N.
            Marshal.FreeHGlobal(pSid);

            // Create a fully qualified account name
            return referencedDomainName + @"\" + name;
        }

        #endregion
    }
}
