// Stand-in for the FMOD sound engine's channel state (inside FMODWrapper), which no registry serves: with no sound card (the null output driver) a started sound advances on the clock at each FMODEventSystem.Update and stops at its end; its length and samples are read from its .wav file through NAudio.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using NAudio.Wave;
using Zenrovio.Inspire.Framework.WaveForm;

namespace FMODWrapper
{
    internal sealed class Playback
    {
        private readonly string _path;
        private readonly string _locale;
        private int _durationMs = -1;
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

        public int DurationMs
        {
            get
            {
                if (_durationMs < 0)
                {
                    using (var reader = new WaveFileReader(_path))
                    {
                        _durationMs = (int)reader.TotalTime.TotalMilliseconds;
                    }
                }
                return _durationMs;
            }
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
                if (value < 0 || value >= DurationMs)
                {
                    throw new FMODException("Invalid position " + value + " ms for a sound of " + DurationMs + " ms.");
                }
                _position = value;
            }
        }

        public void Start()
        {
            _ = DurationMs;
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
                if (_position >= DurationMs)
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
            return GetWaveformData();
        }

        /// <summary>
        /// Lowest and highest sample (over all channels, on the 16-bit scale) of each 10 ms window, and over the file.
        /// </summary>
        public WFMData GetWaveformData()
        {
            var minimum = new List<int>();
            var maximum = new List<int>();
            using (var reader = new WaveFileReader(_path))
            {
                ISampleProvider samples = reader.ToSampleProvider();
                var window = new float[Math.Max(1, samples.WaveFormat.SampleRate / 100) * samples.WaveFormat.Channels];
                int read;
                while ((read = samples.Read(window, 0, window.Length)) > 0)
                {
                    int min = int.MaxValue, max = int.MinValue;
                    for (int i = 0; i < read; i++)
                    {
                        int value = (int)Math.Round(window[i] * 32768);
                        min = Math.Min(min, value);
                        max = Math.Max(max, value);
                    }
                    minimum.Add(min);
                    maximum.Add(max);
                }
            }
            return new WFMData
            {
                MinimumData = minimum.ToArray(),
                MaximumData = maximum.ToArray(),
                Minimum = minimum.Count == 0 ? 0 : minimum.Min(),
                Maximum = maximum.Count == 0 ? 0 : maximum.Max()
            };
        }
    }
}
