/*
 * Describes one file of an update: where to download it, its command-line parameters, its size and
 * hash, and the exit codes that count as success or cancellation. The success codes are kept as a
 * list and can also be read or written as compact text, where commas separate entries and a colon
 * marks an inclusive range.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zenrovio.nFusionUpdater.Common
{
    [Serializable]
    public class UpdateFile
    {
        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("parameters")]
        public string Parameters { get; set; }

        [JsonProperty("size")]
        public ulong Size { get; set; }

        [JsonProperty("HashValue")]
        public byte[] HashValue { get; set; }

        [JsonProperty("successExitCodes")]
        public List<int> SuccessExitCodes { get; set; } = new List<int>();

        /// <summary>
        /// Default cancel code used when the JSON gives none.
        /// </summary>
        [JsonProperty("cancelExitCode")]
        public int CancelExitCode { get; set; } = 1602;

        public string SuccessExitCodesAsString
        {
            // Reading this property sorts SuccessExitCodes in place.
            get => ConvertListToString(SuccessExitCodes);
            set => ConvertStringToList(value, SuccessExitCodes);
        }

        private void ConvertStringToList(string listAsString, List<int> list)
        {
            // The list is cleared before parsing, so text that fails to parse part-way leaves it
            // partly filled; null or empty text leaves it empty.
            list.Clear();

            if (!string.IsNullOrEmpty(listAsString))
            {
                string[] codes = listAsString.Split(',');

                foreach (string code in codes)
                {
                    // "5:7" expands to 5, 6 and 7; a start above the end adds nothing.
                    if (code.Contains(":")) //range - expand
                    {
                        string[] els = code.Split(':');

                        var startCode = int.Parse(els[0], System.Globalization.CultureInfo.InvariantCulture);
                        var endCode = int.Parse(els[1], System.Globalization.CultureInfo.InvariantCulture);

                        for (int i = startCode; i <= endCode; i++)
                        {
                            list.Add(i);
                        }
                    }
                    else //single
                    {
                        list.Add(int.Parse(code, System.Globalization.CultureInfo.InvariantCulture));
                    }
                }

                // Duplicates are kept and only the order changes; for example, "7,0,5:6" becomes
                // 0, 5, 6, 7.
                list.Sort();
            }
        }

        private string ConvertListToString(List<int> list)
        {
            list.Sort();

            string result = string.Empty;

            int prevCode = 0;
            bool first = true;
            bool startRange = false;

            foreach (var code in list)
            {
                if (first)
                {
                    result = code.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    first = false;
                }
                else
                {
                    // Consecutive codes extend a run, and the run's end is written only when a gap
                    // or the end of the list is reached; for example, [0,5,6,7,9] gives "0,5:7,9".
                    if (code == prevCode + 1)
                    {
                        startRange = true;
                    }
                    else if (startRange)
                    {
                        result += (":" + prevCode.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        result += ("," + code.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        startRange = false;
                    }
                    else
                    {
                        result += ("," + code.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }

                prevCode = code;
            }

            // Closes a run that reaches the last code; an empty list gives an empty string.
            if (startRange) result += (":" + prevCode.ToString(System.Globalization.CultureInfo.InvariantCulture));

            return result;
        }

        public override string ToString()
        {
            return Url;
        }
    }
}
