using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Zenrovio.Framework.Logging
{
    /// <summary>
    /// Appends rows to a comma-separated log file. A new file starts with the header row; a value
    /// that holds a comma, a quote or a line break is quoted, with its quotes doubled.
    /// </summary>
    public class CSVLogger
    {
        private static readonly Dictionary<string, CSVLogger> _Loggers = new Dictionary<string, CSVLogger>(StringComparer.OrdinalIgnoreCase);

        private readonly string _Path;
        private readonly List<string> _Header;

        private CSVLogger(string path, IEnumerable<string> header)
        {
            _Path = path;
            _Header = header == null ? new List<string>() : header.ToList();
        }

        /// <summary>
        /// Gives the one logger of the file at this path.
        /// </summary>
        public static CSVLogger GetLogger(string path, IEnumerable<string> header)
        {
            lock (_Loggers)
            {
                CSVLogger logger;
                if (!_Loggers.TryGetValue(path, out logger))
                {
                    logger = new CSVLogger(path, header);
                    _Loggers.Add(path, logger);
                }
                return logger;
            }
        }

        public void WriteLine(IEnumerable<string> values)
        {
            lock (this)
            {
                var text = new StringBuilder();
                if (!File.Exists(_Path) && _Header.Count > 0)
                {
                    text.AppendLine(FormatRow(_Header));
                }
                text.AppendLine(FormatRow(values));
                File.AppendAllText(_Path, text.ToString(), Encoding.UTF8);
            }
        }

        private static string FormatRow(IEnumerable<string> values)
        {
            return string.Join(",", values.Select(Escape));
        }

        private static string Escape(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }
    }
}
