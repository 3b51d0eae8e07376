using System;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.OfficeSystem
{
    /// <summary>
    /// Event args for the AudiogramChangedEventArgs event
    /// </summary>
    public class AudiogramChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The field is readonly, so the change type is fixed at construction.
        /// </summary>
        public readonly ActionChangedType Type;

        public AudiogramChangedEventArgs(ActionChangedType type)
        {
            Type = type;
        }
    }
}
