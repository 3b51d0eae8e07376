// Stand-in for FMODWrapper's FMODEvent (the wrapper over the FMOD sound engine), which no registry serves: one event of a group, its sound being the group folder's .wav file of the same name, played on the null output driver.
using System;
using System.Diagnostics;
using System.Globalization;
using Zenrovio.Inspire.Framework.WaveForm;

namespace FMODWrapper
{
    public class FMODEvent : IFMODPlayable, IDisposable
    {
        private readonly Playback _playback;
        private bool _disposed;

        internal FMODEvent(string name, string path, string locale)
        {
            Name = name;
            _playback = new Playback(path, locale);
        }

        public string Name { get; private set; }
        public bool Mute { get; set; }
        internal bool IsDisposed { get { return _disposed; } }

        public bool IsPlaying { get { return _playback.IsPlaying; } }
        public bool Paused { get { return _playback.Paused; } set { Check(); _playback.Paused = value; } }
        public float Volume { get { return _playback.Volume; } set { Check(); _playback.Volume = value; } }
        public int Position { get { return _playback.Position; } set { Check(); _playback.Position = value; } }
        public int Duration { get { return _playback.DurationMs; } }

        public void Start()
        {
            Check();
            _playback.Start();
        }

        public void Stop()
        {
            _playback.Stop();
        }

        public void Set3DAttributes(float x, float y, float z)
        {
            Check();
            _playback.X = x;
            _playback.Y = y;
            _playback.Z = z;
        }

        public float Get3Dx() { return _playback.X; }
        public float Get3Dy() { return _playback.Y; }
        public float Get3Dz() { return _playback.Z; }

        /// <summary>
        /// Back to the position the event has in the event project (the origin here).
        /// </summary>
        public void InitializePosition()
        {
            Set3DAttributes(0, 0, 0);
        }

        /// <summary>
        /// Back to the volume the event has in the event project (full volume here).
        /// </summary>
        public void InitializeVolume()
        {
            Volume = 1f;
        }

        public void DebugOutputRaw()
        {
            Debug.WriteLine(string.Format(CultureInfo.InvariantCulture, "FMODEvent {0}: volume {1}, position ({2}, {3}, {4}), playing {5}, paused {6}, mute {7}",
                Name, _playback.Volume, _playback.X, _playback.Y, _playback.Z, _playback.IsPlaying, _playback.Paused, Mute));
        }

        public WFMData GetWaveformData(string path)
        {
            return _playback.GetWaveformData();
        }

        public WFMData GetWaveformData(string path, string locale)
        {
            return _playback.GetWaveformData(locale);
        }

        /// <summary>
        /// Stops and releases the event; its group hands out a new one when it is asked again.
        /// </summary>
        public void Dispose()
        {
            _playback.Stop();
            _disposed = true;
        }

        private void Check()
        {
            if (_disposed)
            {
                throw new FMODException("Invalid handle: event " + Name + " was released.");
            }
        }
    }
}
