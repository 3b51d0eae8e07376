// Stand-in for FMODWrapper's IFMODPlayable (the wrapper over the FMOD sound engine), which no registry serves: what an event and a sound from a file share.
using Zenrovio.Inspire.Framework.WaveForm;

namespace FMODWrapper
{
    public interface IFMODPlayable
    {
        bool IsPlaying { get; }
        bool Paused { get; set; }
        float Volume { get; set; }
        /// <summary>Playback position in milliseconds.</summary>
        int Position { get; set; }
        /// <summary>Length in milliseconds.</summary>
        int Duration { get; }
        void Start();
        void Stop();
        void Set3DAttributes(float x, float y, float z);
        WFMData GetWaveformData(string path);
        WFMData GetWaveformData(string path, string locale);
    }
}
