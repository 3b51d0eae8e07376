using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.Host.Common.TelririaRemoteProgrammer
{
    /// <summary>
    /// Reads a host's command line as key/value pairs.
    /// </summary>
    public static class CommandLineArguments
    {
        /// <summary>
        /// Each "key=value" argument gives its key and value (split at the first '='); any other
        /// argument is a key with an empty value.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> ParseCommandLineArguments(this string[] args)
        {
            return args.Select(argument =>
            {
                int separator = argument.IndexOf('=');
                return separator < 0
                    ? new KeyValuePair<string, string>(argument, string.Empty)
                    : new KeyValuePair<string, string>(argument.Substring(0, separator), argument.Substring(separator + 1));
            }).ToList();
        }
    }
}
