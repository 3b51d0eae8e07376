/*
 * Defines what a media player dialog binds to: volume, category and audio file selection, playback
 * position and duration with display strings, play, pause, stop and record commands, and recording
 * state including waveform and input level. Extending INotifyPropertyChanged lets bindings refresh
 * as these values change.
 */
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using Zenrovio.Inspire.Framework.WaveForm;
using System.ComponentModel;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    public interface IMediaPlayerManager : INotifyPropertyChanged
    {
        //
        // properties
        //
        int Volume { get; set; }
        Categories Categories { get; }
        Category SelectedCategory { get; set; }
        AudioFiles SelectedCategoryAudioFiles { get; }
        AudioFile SelectedAudioFile { get; set; }
        ICommand LaunchAudioFileManagementPreferencesCommand { get; }

        //
        // player properties
        //
        double CurrentPosition { get; set; }
        string CurrentPositionString { get;}
        double Duration { get; }
        string DurationString { get; }

        ICommand StopCommand { get; }
        ICommand PlayCommand { get; }
        ICommand PauseCommand { get; }
        ICommand RecordCommand { get; }

        /// <summary>
        /// IsPlayingOrPaused lets a binding test both states with one property.
        /// </summary>
        bool IsPlaying { get; }
        bool IsPaused { get; }
        bool IsPlayingOrPaused { get; }

        //
        // recording properties
        //
        bool IsRecording { get; }
        bool IsWaveformInitiallyExpanded { get; }
        WFMData Waveform { get; }
        string RecordingElapsedTime { get; }
        float InputLevel { get; }
    }
}
