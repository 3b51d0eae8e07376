using System;

namespace Inspire.InstallProcess
{
    /// <summary>
    /// Builds the command line named by an item's CustomCmdline attribute: environment variables
    /// written as %NAME% are replaced by their values on this machine.
    /// </summary>
    public class CustomCommandLine
    {
        public string Retrieve(string customCmdline)
        {
            return Environment.ExpandEnvironmentVariables(customCmdline ?? string.Empty);
        }
    }
}
