namespace Zenrovio.Inspire.Framework.GlobalResources
{
    using System;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Versioning;
    using System.Security.AccessControl;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    using Zenrovio.Framework;
    using Zenrovio.Framework.Logging;

    /// <summary>
    /// Provides paths for common application settings
    /// </summary>
    public class AppSettings
    {
        #region Fields

        private static string m_cahechedLocalApplicationDataDirectory = null;
        private static FileSystemAccessRule FullControlForEveryone = new FileSystemAccessRule(SidTranslator.EveryoneGroupName, FileSystemRights.FullControl, AccessControlType.Allow);
        private static string m_cachedDefaultMediaMapDirectory = null;
        private static string m_cachedConfigPath = null;

        #endregion
        #region Properties

        public static string LocalApplicationDataDirectory    
        {
            get
            {
                // The path is computed and the directory created only on first access. If the
                // directory is deleted later, this property will not recreate it.
                if (m_cahechedLocalApplicationDataDirectory == null)
                {
                    m_cahechedLocalApplicationDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zenrovio Laboratories" + Path.DirectorySeparatorChar + "InspireOS");
                    if (!Directory.Exists(m_cahechedLocalApplicationDataDirectory))
                    {
                        Directory.CreateDirectory(m_cahechedLocalApplicationDataDirectory);
                    }
                }
                return m_cahechedLocalApplicationDataDirectory;
            }
        }
        
        public static string CommonApplicationDataDirectory
        {
            get
            {
                // Unlike the local directory, this is not cached. Existence is checked and the
                // directory is created on every call.
                string returnValue = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zenrovio Laboratories"), "InspireOS");
                if (!Directory.Exists(returnValue))
                {
                    Directory.CreateDirectory(returnValue);
                }
                return returnValue;
            }
        }

        public static void MigrateFileAndSetPermissions(string oldFile, string newFile)
        {
            // An existing newFile is never overwritten. Permissions change only on a file copied
            // by this call.
            if (File.Exists(oldFile) && !File.Exists(newFile))
            {
                File.Copy(oldFile, newFile);
                SetFilePermissionsToEveryone(newFile);
            }
        }
        
        public static void CreateFileThatAllUsersCanWriteTo(string filename)
        {
            string directory = Path.GetDirectoryName(filename);
            DirectorySecurity directorySecurity = new DirectorySecurity();
            directorySecurity.SetAccessRule(FullControlForEveryone);
            // This also creates any missing parent directories.
            Directory.CreateDirectory(directory, directorySecurity);
            FileSecurity fileSecurity = new FileSecurity();
            fileSecurity.SetAccessRule(FullControlForEveryone);
            // FileMode.Create truncates an existing file to zero length. The handle is closed at
            // once, so only an empty file with the given ACL is left.
            FileStream fileStream = new FileStream(
                filename,FileMode.Create,FileSystemRights.FullControl,FileShare.Read,1024,FileOptions.None,fileSecurity);
            fileStream.Close();
        }

        public static void SetFilePermissionsToEveryone(string fileName)
        {
            try
            {
                FileSecurity fileSecurity = File.GetAccessControl(fileName);
                fileSecurity.AddAccessRule(FullControlForEveryone);
                File.SetAccessControl(fileName, fileSecurity);
            }
            catch (UnauthorizedAccessException)
            {
                // Trying to overwrite a file that already exists, this is not a problem though
            }
        }

        /// <summary>
        /// Gets the DefaultMediaMap data directory that contains the media maps
        /// </summary>
        public static string DefaultMediaMapDirectory
        {
            get
            {
                if (m_cachedDefaultMediaMapDirectory == null)
                {
                    // This derives from ConfigPath, so it follows the PFSNETConfigPath override
                    // resolved on the first ConfigPath read.
                    m_cachedDefaultMediaMapDirectory = Path.Combine(ConfigPath, "Default Media Map");
                }

                return m_cachedDefaultMediaMapDirectory;
            }
        }

        /// <summary>
        /// Gets the directory that contains the configuration files in common.exe path.
        /// </summary>
        /// <remarks>
        /// Normally this is the path where Common.exe is found: <c>System.Reflection.Assembly.GetExecutingAssembly().CodeBase</c>.  However, there is an 
        /// option to define a new path through the configuration file - for example, when running independent of the InSphere installation directory.
        /// </remarks>
        public static string ConfigPath
        {
            get
            {
                // The value is resolved once per process. Later changes to PFSNETConfigPath have
                // no effect until restart.
                if (m_cachedConfigPath == null)
                {
                    // get common.exe config settings
                    string returnVal = Assembly.GetExecutingAssembly().CodeBase;

                    // "CodeBase" returns URI if it is done through Windows installer. Hence, file/:// has to be removed
                    if (returnVal.StartsWith("file:///"))
                    {
                        returnVal = returnVal.Substring(8);
                    }
                    else if (returnVal.StartsWith("file:"))
                    {
                        returnVal = returnVal.Substring(5);
                    }

                    // assemble path, either based on config file or config assembly location
                    string assemblyPath = Path.GetDirectoryName(returnVal);

                    // read the relative path for the config from the config file
                    string configPath = ConfigurationManager.AppSettings["PFSNETConfigPath"];

                    // if the configuration path is not null, then it must be applied to the assembly path - it may be fully rooted, relative, or missing
                    if (configPath != null)
                    {
                        // rooted fully qualified path - use it instead of calculated path
                        if (Path.IsPathRooted(configPath))
                        {
                            // use configuration path
                            assemblyPath = configPath;
                        }
                        else
                        {
                            // apply relative path
                            assemblyPath = Path.Combine(assemblyPath, configPath);

                            // clean up foo\..\ segments - not going to work great with UNC paths, but not sure how you'd connect to config from network drive otherwise...
                            assemblyPath = Path.GetFullPath(assemblyPath);
                        }
                    }

                    // remove trailing slashes (makes all calling code simpler)
                    if (assemblyPath.EndsWith("\\") && !assemblyPath.EndsWith(":\\"))
                    {
                        assemblyPath = assemblyPath.Substring(0, assemblyPath.Length - 1);
                    }

                    // save cached path
                    m_cachedConfigPath = assemblyPath;
                }

                return m_cachedConfigPath;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the first unused name in the local data directory. With prefix "dump" and
        /// extension "dmp", it tries dump0.dmp, then dump1.dmp, and so on. The file itself is not
        /// created here.
        /// </summary>
        public static string GetNextDumpPath(string fileNamePrefix, string fileExtension)
        {
            int dumpConverterID = 0;

            string filename = Path.Combine(LocalApplicationDataDirectory, string.Format(CultureInfo.InvariantCulture, "{0}{1}.{2}", fileNamePrefix, dumpConverterID, fileExtension));
            while (File.Exists(filename))
            {
                dumpConverterID++;

                filename = Path.Combine(LocalApplicationDataDirectory, string.Format(CultureInfo.InvariantCulture, "{0}{1}.{2}", fileNamePrefix, dumpConverterID, fileExtension));
            }
            return filename;
        }

        #endregion
    }
}
