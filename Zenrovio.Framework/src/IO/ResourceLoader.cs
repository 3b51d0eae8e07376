using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Web;

namespace Zenrovio.Framework.IO
{
    /// <summary>
    /// Looks for a named file beside a given path first and falls back to an embedded resource.
    /// </summary>
    public static class ResourceLoader
    {
        //This method is to get the resource stream from the calling assembly
        public static Stream GetResource(string resourceName)
        {
            return GetResource(Assembly.GetCallingAssembly(), resourceName);
        }

        //This method is to get the resource by assembly and Resource name
        public static Stream GetResource(Assembly containingAssembly, string resourceName)
        {
            return GetResource(containingAssembly.CodeBase, resourceName, containingAssembly);
        }

        //This method is to get the resource stream by passing the path name and resource name
        public static Stream GetResource(string pathName, string resourceName)
        {
            return GetResource(pathName, resourceName, Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// Returns null when neither a file nor a resource of that name exists, so callers must
        /// check for null.
        /// </summary>
        private static Stream GetResource(string pathName, string resourceName, Assembly containingAssembly)
        {
            Stream resourceStream = null;
            string filePath;

            // If pathName is null then the path should default to an empty path.
            if (string.IsNullOrEmpty(pathName))
            {
                pathName = string.Empty;
            }
            else
            {
                // CodeBase is a file URI, possibly escaped, so it is decoded to a local path
                // before use.
                Uri uri;
                bool isUri = Uri.TryCreate(pathName, UriKind.Absolute, out uri);
                string uriPath = isUri ? HttpUtility.UrlDecode(uri.AbsolutePath) : pathName;

                // Only file URIs are trimmed to their directory; other paths are used as given.
                if (isUri && uri.IsFile == true)
                {
                    //Remove out the file name so the combine below doesn't effect the file name.
                    pathName = Path.GetDirectoryName(uriPath);
                }
            }

            filePath = Path.Combine(pathName, resourceName);

            // First look in the local folder before searching in the resource
            if (string.IsNullOrEmpty(pathName) == false && File.Exists(filePath))
            {
                resourceStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            //In case if the resource is not part of the directory, There is a possibility
            // or  the resource to be a part of the Assembly itself.
            else if (containingAssembly != null)
            {
                // Manifest names are "<assembly name>.<resourceName>", so resources in subfolders
                // need their folder in resourceName, dot separated.
                resourceStream = containingAssembly.GetManifestResourceStream(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", containingAssembly.GetName().Name, resourceName));

            }
            else
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Error retrieving resource {0} from {1}, file does not exist and assembly could not be read.", filePath, containingAssembly.GetName().Name));
            }

            return resourceStream;
        }
    }
}
