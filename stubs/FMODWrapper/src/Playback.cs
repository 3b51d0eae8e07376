// Stand-in for the FMOD sound engine's channel state (inside FMODWrapper), which no registry serves: with no sound card (the null output driver) a started sound advances on the clock at each FMODEventSystem.Update and stops at its end.
using System.Diagnostics;
using Zenrovio.Inspire.Framework.WaveForm;

namespace FMODWrapper
{
    internal sealed class Playback
    {
        private readonly string _path;
        private readonly string _locale;
        private WaveFile _wave;
        private bool _playing;
        private bool _paused;
        private double _position;
        private long _lastTicks;

        public float Volume = 1f;
        public float X, Y, Z;

        public Playback(string path, string locale)
        {
            _path = path;
            _locale = locale;
        }

        public WaveFile Wave
        {
            get { return _wave ?? (_wave = WaveFile.Read(_path)); }
        }

        public bool IsPlaying
        {
            get { return _playing; }
        }

        public bool Paused
        {
            get { return _paused; }
            set
            {
                Advance();
                _paused = value;
            }
        }

        public int Position
        {
            get { return (int)_position; }
            set
            {
                if (value < 0 || value >= Wave.DurationMs)
                {
                    throw new FMODException("Invalid position " + value + " ms for a sound of " + Wave.DurationMs + " ms.");
                }
                _position = value;
            }
        }

        public void Start()
        {
            _ = Wave;
            _position = 0;
            _paused = false;
            _playing = true;
            _lastTicks = Stopwatch.GetTimestamp();
            FMODEventSystem.Instance.Track(this);
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _position = 0;
        }

        /// <summary>
        /// Moves a playing, unpaused sound on by the time passed since the last call.
        /// </summary>
        public void Advance()
        {
            long now = Stopwatch.GetTimestamp();
            if (_playing && !_paused)
            {
                _position += (now - _lastTicks) * 1000.0 / Stopwatch.Frequency;
                if (_position >= Wave.DurationMs)
                {
                    Stop();
                }
            }
            _lastTicks = now;
        }

        /// <summary>
        /// Data of this sound when asked for its own locale (or for the default store by an empty
        /// locale when the sound has none); otherwise the default WFMData, meaning no data.
        /// </summary>
        public WFMData GetWaveformData(string locale)
        {
            if ((locale ?? string.Empty) != _locale)
            {
                return default(WFMData);
            }
            return Wave.GetWaveformData();
        }
    }
}
