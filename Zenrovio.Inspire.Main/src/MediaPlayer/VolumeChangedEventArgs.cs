/*
 * Carries the new volume value, set once at construction, to volume-change event handlers.
 */
using System;

namespace Zenrovio.Inspire.Main.MediaPlayer
{
    public class VolumeChangedEventArgs : EventArgs
    {
        public VolumeChangedEventArgs(Int32 volume)
        {
            Volume = volume;
        }

        public Int32 Volume { get; private set; }
    }
}
