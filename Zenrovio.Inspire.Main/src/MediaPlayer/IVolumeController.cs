/*
 * Gets and sets master and application volume as ints; setters return a bool result.
 */
namespace Zenrovio.Inspire.Main.MediaPlayer
{
    public interface IVolumeController
    {
        bool IsSoundCardValid { get; }
        int GetMasterVolume();
        int GetAppVolume();
        bool SetMasterVolume(int vVolume);
        bool SetAppVolume(int vVolume);
        void ReleaseVolumeControl();
    }
}
