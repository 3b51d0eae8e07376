using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.SoundInSpace
{
    /// <summary>
    /// Controls all of the media that's played during sound in space
    /// </summary>
    public interface ISpaceSoundController : INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// Whether or not media is currently playing
        /// </summary>
        bool IsPlaying { get; set; }

        /// <summary>
        /// The playback level
        /// </summary>
        double Level { get; set; }

        /// <summary>
        /// The sound files available when using media in SIS
        /// </summary>
        IEnumerable<IMediaPlayerAudioFileDisplayItem> AudioFiles { get; }
        
        /// <summary>
        /// The currently selected sound file
        /// </summary>
        int SelectedAudioFileIndex { get; set; }

        /// <summary>
        /// Command to toggle playing the selected audio file
        /// </summary>
        ICommand TogglePlayPauseCommand { get; }

        /// <summary>
        /// Stops the currently playing audio
        /// </summary>
        void Stop();

        /// <summary>
        /// Command to stop the currently playing audio
        /// </summary>
        ICommand StopCommand { get; }
    }
}
