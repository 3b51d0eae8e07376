using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Inspire.Setup
{
    /// <summary>
    /// Opens a setup data file: the file itself when the path exists, else a resource of this
    /// assembly whose name ends with the file name.
    /// </summary>
    internal static class FileIO
    {
        internal static Stream GetResource(string filename)
        {
            if (File.Exists(filename))
            {
                return File.OpenRead(filename);
            }
            var assembly = Assembly.GetExecutingAssembly();
            var name = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n.EndsWith(Path.GetFileName(filename), StringComparison.OrdinalIgnoreCase));
            if (name == null)
            {
                throw new FileNotFoundException("Setup file not found.", filename);
            }
            return assembly.GetManifestResourceStream(name);
        }
    }
}
