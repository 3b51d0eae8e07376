// Stand-in for FMODWrapper's sound made from a file (the wrapper over the FMOD sound engine), which no registry serves: a .wav file played on the null output driver.
using Zenrovio.Inspire.Framework.WaveForm;

namespace FMODWrapper
{
    public class FMODSound : IFMODPlayable
    {
        private readonly Playback _playback;

        internal FMODSound(string path)
        {
            _playback = new Playback(path, string.Empty);
            _ = _playback.DurationMs;
        }

        public bool IsPlaying { get { return _playback.IsPlaying; } }
        public bool Paused { get { return _playback.Paused; } set { _playback.Paused = value; } }
        public float Volume { get { return _playback.Volume; } set { _playback.Volume = value; } }
        public int Position { get { return _playback.Position; } set { _playback.Position = value; } }
        public int Duration { get { return _playback.DurationMs; } }
        public void Start() { _playback.Start(); }
        public void Stop() { _playback.Stop(); }

        public void Set3DAttributes(float x, float y, float z)
        {
            _playback.X = x;
            _playback.Y = y;
            _playback.Z = z;
        }

        public WFMData GetWaveformData(string path)
        {
            return _playback.GetWaveformData();
        }

        public WFMData GetWaveformData(string path, string locale)
        {
            return _playback.GetWaveformData(locale);
        }
    }
}
