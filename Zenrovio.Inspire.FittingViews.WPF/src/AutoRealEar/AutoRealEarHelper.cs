using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.Text;
using System.Threading;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    internal static class AutoRealEarHelper
    {
        #region Internal Methods

        /// <summary>
        /// Combines message from inspire glabal string and exception message
        /// </summary>
        /// <param name="inspireMessage">String from Global string</param>
        /// <param name="toolMessage">String from exception message</param>
        internal static string CombineInspireAndToolMessage(string inspireMessage, string toolMessage)
        {
            // A null inspireMessage gives an empty builder, so the result then starts with ": " or
            // ".".
            StringBuilder builder = new StringBuilder(inspireMessage);
            // For example, "Measurement failed" with "timeout" gives "Measurement failed:
            // timeout", and with a null or empty tool message it gives "Measurement failed.".
            if (!string.IsNullOrEmpty(toolMessage))
            {
                builder.Append(": ");
                builder.Append(toolMessage);
            }
            else
            {
                builder.Append(".");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Adds ManagedThreadId to message just for debugging.
        /// </summary>
        /// <param name="message">Message</param>
        internal static void LogMessage(string message)
        {
            // The invariant culture keeps the format the same on every system. The thread id shows
            // which thread logged the entry.
            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture,
                    "AutoREM ({0}): {1}",
                    Thread.CurrentThread.ManagedThreadId,
                    message));
        }

        #endregion
    }
}
