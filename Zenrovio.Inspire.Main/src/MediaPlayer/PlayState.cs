/*
 * Media player states: unloaded, stopped, playing, paused or recording.
 */
namespace Zenrovio.Inspire.Main.MediaPlayer
{
    public enum PlayState
    {
        Unloaded,
        Stopped,
        Playing,
        Paused,
        Recording
    }
}
