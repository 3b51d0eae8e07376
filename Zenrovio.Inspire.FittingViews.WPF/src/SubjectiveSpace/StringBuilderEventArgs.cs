#region
using System;
using System.Text;
#endregion

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    /// <summary>
    /// Carries the text received from a remote; the builder is handed on as is, not copied.
    /// </summary>
    public class StringBuilderEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StringBuilderEventArgs"/> class.
        /// </summary>
        /// <param name="sb">The sb.</param>
        public StringBuilderEventArgs(StringBuilder sb)
        {
            this.StringBuilder = sb;
        }

        public StringBuilder StringBuilder
        {
            get;

            private set;
        }
    }
}
