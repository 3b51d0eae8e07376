/*
 * Decides whether an office system is present before install. Exists combines four registry
 * values, a Program Files folder and ValidNoah. When ValidNoah detects its system, it stores a
 * version on ProgramArgumentMode.Instance as a side effect, and Exists then reads that version for
 * a minimum-version check. The stored version is only current after ValidNoah has run, so the
 * order of those calls matters.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using Inspire.InstallProcess;

namespace Inspire.Setup.ViewModel
{
    class OfficeSystem
    {
        internal bool Exists()
        {
            // modern registry, old registry in case of an upgrade.
            TheRegistry rg = new TheRegistry();
            
            // Registry prefix. On 64-bit systems the Wow6432Node view is used, so every read below
            // looks in the 32-bit view.
            string registyPath = "SOFTWARE\\";

            if (ProgramArgumentMode.Is64Bit())
            {
                registyPath = "SOFTWARE\\Wow6432Node\\";
            }

            // TheRegistry returns an empty string for a missing key or value, so each of these
            // four is empty rather than null when absent.
            string rawOfficeInstalled = rg.ReadRegistryValueHKLM(registyPath + "Zenrovio Laboratories\\ProHear", "OASINSTALLED");
            string rawOfficeLang = rg.ReadRegistryValueHKLM(registyPath + "Zenrovio Laboratories\\ProHear\\Current", "LANGUAGE");
            string rawOfficeVersion = rg.ReadRegistryValueHKLM(registyPath + "Zenrovio Laboratories\\ProHear.Net", "Version");
            string rawStandalone = rg.ReadRegistryValueHKLM(registyPath + "Zenrovio Laboratories\\ProHear.Net", "StandaloneInstall");

            // The folder path is built by hand as the Program Files folder followed by two fixed
            // subfolders.
            string checkOfficeFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
                +
                Path.DirectorySeparatorChar
                + "Zenrovio Laboratories"
                + Path.DirectorySeparatorChar
                + "ProHearClient";

            // Must run before the version check below, because it stores the version that check
            // reads.
            bool checkOfficeSystem = this.ValidNoah();

            // check existance of the office client folder
            bool exists = false;
            // Any error from DirectoryInfo, such as an invalid path, is swallowed and counts as no
            // folder.
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(checkOfficeFiles);
                exists = directoryInfo.Exists;
            }
            catch 
            { }
            
            // check Noah version if AudioSync
            bool versionIsGood = true;

            string installerName = ProgramArgumentMode.Instance.Name;
            // Only AudioSync needs Noah 3.6.1 or later. If Noah is not found, the version check
            // still passes.
            if (checkOfficeSystem && installerName.Contains("AudioSync"))
            {
                if (ProgramArgumentMode.Instance.GetNoahVersion().CompareTo(new Version("3.6.1")) < 0)
                {
                    versionIsGood = false;
                }
            }

            // Noah, the office client folder or any of the office registry values counts as an
            // office system.
            bool officeFound = checkOfficeSystem
                || exists
                || !string.IsNullOrEmpty(rawOfficeInstalled)
                || !string.IsNullOrEmpty(rawOfficeLang)
                || !string.IsNullOrEmpty(rawOfficeVersion)
                || !string.IsNullOrEmpty(rawStandalone);

            // A found office system can still be rejected by the version check. versionIsGood only
            // turns false when ValidNoah succeeded and the installer name matched.
            return officeFound && versionIsGood;
        }

        /// <summary>
        /// Returns true when any of three things is found: a version-4 install record, a registered
        /// module-server class or a server AuthenticationLevel value. It stores a version in each
        /// of those cases. A false result means none was found, and the stored version is left
        /// untouched.
        /// </summary>
        internal bool ValidNoah()
        {
            TheRegistry rg = new TheRegistry();

            string registyPath = "SOFTWARE\\";

            if (ProgramArgumentMode.Is64Bit())
            {
                registyPath = "SOFTWARE\\Wow6432Node\\";
            }
            string strVersion = rg.ReadRegistryValueHKLM(registyPath + "HIMSA\\Installationinfo\\Noah\\v4", "Version");
            // The empty value name reads the default value of the CLSID key under
            // HKEY_CLASSES_ROOT.
            bool hasNoahModuleServer = !string.IsNullOrEmpty(rg.ReadRegistryValueHKCR(@"NoahModuleServer.ModuleServerCtrl\CLSID", ""));
            bool hasAuthenticationLevel = !string.IsNullOrEmpty(rg.ReadRegistryValueHKLM(registyPath + "HIMSA\\NOAH\\Version 3.0\\Server", "AuthenticationLevel"));

            // A version string from the version-4 key takes priority. A malformed string makes new
            // Version throw out of this method, because only the branch below has a catch.
            if (!string.IsNullOrEmpty(strVersion))
            {
                ProgramArgumentMode.Instance.SetNoahVersion(new Version(strVersion));
            }
            else if (hasNoahModuleServer | hasAuthenticationLevel)
            {
                // Fallback order: the file version of Noah.exe under
                // TargetDir\ExecutableFiles\NSAFiles, then NOAHConsole.exe under the console path,
                // then the PatchVersion registry string.
                Version version = null;

                // system (executable) files for Noah are stored in the NOAH System installationlocation.
                string appFilesLocation = rg.ReadRegistryValueHKLM(registyPath + "HIMSA\\Noah System\\Version 3.0\\InstallationInfo", "TargetDir");
                string consSystemNoah = rg.ReadRegistryValueHKLM(registyPath + "HIMSA\\Installationinfo\\NOAH Engine", "Noah Console Path");

                try
                {
                    if (!string.IsNullOrEmpty(appFilesLocation))
                    {
                        FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(Path.Combine(appFilesLocation, "ExecutableFiles", "NSAFiles", "Noah.exe").ToString());
                        version = new Version(fileVersion.FileMajorPart, fileVersion.FileMinorPart, fileVersion.FileBuildPart);
                    }
                    else if (!string.IsNullOrEmpty(consSystemNoah))
                    {
                        FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(Path.Combine(consSystemNoah, "NOAHConsole.exe").ToString());
                        version = new Version(fileVersion.FileMajorPart, fileVersion.FileMinorPart, fileVersion.FileBuildPart);
                    }
                    else
                    {
                        // An empty or unparsable PatchVersion throws here and drops to the catch,
                        // which stores 3.0.0.0.
                        version = new Version(rg.ReadRegistryValueHKLM(registyPath + "HIMSA\\Installationinfo", "PatchVersion"));
                    }

                    ProgramArgumentMode.Instance.SetNoahVersion(version);

                }
                catch
                {
                    // can't find the correct version, assume version 3.0.
                    ProgramArgumentMode.Instance.SetNoahVersion(new Version("3.0.0.0"));
                }
            }
            else
            {
                // Neither detection path matched, so no version is stored.
                return false;
            }

            return true;
        }
    }
}
