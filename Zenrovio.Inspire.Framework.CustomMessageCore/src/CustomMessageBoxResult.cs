/*
 * Publishes the result strings that message box buttons report as plain strings, so a caller can
 * compare a returned value with, for example, CustomMessageBoxResult.Yes.
 */
using System.Windows.Forms;

namespace Zenrovio.Inspire.Framework.CustomMessageCore
{
    public struct CustomMessageBoxResult
    {
        /// <summary>
        /// Format "g" yields the member name, so OK holds "OK", and each following DialogResult
        /// field holds its own name in the same way.
        /// </summary>
        public static readonly string OK = DialogResult.OK.ToString("g");
        public static readonly string Cancel = DialogResult.Cancel.ToString("g");
        public static readonly string Yes = DialogResult.Yes.ToString("g");
        public static readonly string No = DialogResult.No.ToString("g");
        public static readonly string Abort = DialogResult.Abort.ToString("g");
        public static readonly string Retry = DialogResult.Retry.ToString("g");
        public static readonly string Ignore = DialogResult.Ignore.ToString("g");
        public static readonly string Timeout = CustomMessageBoxResultEnum.Timeout.ToString("g");
        public static readonly string Continue = CustomMessageBoxResultEnum.Continue.ToString("g");

        /// <summary>
        /// A private enum that only supplies the names "Timeout" and "Continue", which DialogResult
        /// does not have.
        /// </summary>
        private enum CustomMessageBoxResultEnum
        {
            Timeout,
            Continue
        }
    }
}
