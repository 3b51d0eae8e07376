using System;

using Zenrovio.Inspire.Framework.WaveForm;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    /// <summary>
    /// Single media playback with position, volume and waveform access. Volume runs from 0 to 100,
    /// while the scene players use 0 to 1.
    /// </summary>
    public interface IMediaPlayerSoundEnvironment
    {
        void Dispose();

        bool IsPlaying { get; set; }

        bool IsPaused { get; set; }

        bool IsPlayingOrPaused { get; }

        /// <summary>
        /// Load the event/sound into the sound Engine
        /// </summary>
        /// <param name="name"></param>
        /// <param name="isFMODEvent"></param>
        void SetCurrentMedia(string name, bool isFMODEvent);

        /// <summary>
        /// Returns true if an Event or Sound has been loaded
        /// </summary>
        bool EventOrSoundLoaded { get; }

        /// <summary>
        /// Current Position of the event/sound in seconds
        /// </summary>
        string CurrentPositionString { get; }

        /// <summary>
        /// Current Position of the event/sound in seconds
        /// </summary>
        double CurrentPosition { get; set; }

        /// <summary>
        /// The duration of the event/sound in seconds
        /// </summary>
        double Duration { get; }

        /// <summary>
        /// The duration of the event/sound in seconds
        /// </summary>
        string DurationString { get; }

        /// <summary>
        /// The volume of the event/sound 0 - 100
        /// </summary>
        int Volume { get; set; }

        /// <summary>
        /// Get the waveform data for a file.
        /// </summary>
        /// <param name="filename">The file to read.</param>
        /// <returns>Waveform data.</returns>
        WFMData GetWaveformDataForFile(String filename);

        /// <summary>
        /// Returns the waveform of the loaded media for the given locale.
        /// </summary>
        WFMData GetCurrentWaveform(String locale);

        WFMData GetCurrentWaveform();

        string Locale { get; }

        void ForceStop();

        event EventHandler ForceStopped;

    }
}
