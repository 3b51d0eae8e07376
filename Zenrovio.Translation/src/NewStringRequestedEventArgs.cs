using System;

namespace Zenrovio.Translation
{
    /// <summary>
    /// The text that a GetString call returned.
    /// </summary>
    public class NewStringRequestedEventArgs : EventArgs
    {
        public NewStringRequestedEventArgs(string stringText)
        {
            StringText = stringText;
        }

        public string StringText { get; }
    }
}
