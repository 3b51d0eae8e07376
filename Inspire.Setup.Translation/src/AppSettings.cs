/*
 * Resolves two folders for the setup translation code: the folder of the running assembly, worked
 * out on first read and cached, and a shared application-data folder under the common application
 * data root, which is created if absent on each read.
 */
namespace Inspire.Setup.Translation
{
    using System.Reflection;
    using System.IO;
    using System;

    public class AppSettings
    {
        private static string m_cachedConfigPath ;
        public static string ConfigPath
        {
            get
            {
                if (m_cachedConfigPath == null)
                {
                    String resultPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase.Substring(8));
                    // Trimming a trailing backslash means the cached path never ends in one.
                    if (resultPath.EndsWith("\\"))
                    {
                        resultPath = resultPath.Substring(0, resultPath.Length - 1);
                    }
                    m_cachedConfigPath = resultPath;
                }
                return m_cachedConfigPath;
            }
        }


        public static string CommonApplicationDataDirectory
        {
            get
            {
                String appDataDirectory = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zenrovio Laboratories"), "InspireOS");
                // This check runs on every read, so a folder deleted since the last call is
                // created again.
                if (!Directory.Exists(appDataDirectory))
                {
                    Directory.CreateDirectory(appDataDirectory);
                }
                return appDataDirectory;
            }
        }
    }
}
