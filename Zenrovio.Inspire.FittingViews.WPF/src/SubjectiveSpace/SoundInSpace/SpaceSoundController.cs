namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.SoundInSpace
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// Controller class for playing sounds in space
    /// </summary>
    internal class SpaceSoundController : NotifyPropertyChanged, ISpaceSoundController, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The sound service.
        /// </summary>
        private ISubjectiveSpaceSoundService _soundService;

        /// <summary>
        /// The toggle play pause command for play/pause button in Media Player
        /// </summary>
        private TogglePlayPauseCommand _togglePlayPauseCommand;

        /// <summary>
        /// The selected audio file index
        /// </summary>
        private int _selectedAudioFileIndex;

        /// <summary>
        /// locale of iPad
        /// </summary>
        private string _locale;

        /// <summary>
        /// sound is Playing or not
        /// </summary>
        private bool _isPlaying;

        /// <summary>
        /// The level
        /// </summary>
        private double _level;

        /// <summary>
        /// The stored volume
        /// </summary>
        private int _storedVolume;

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="level">Level for setting the Volume</param>
        /// <param name="soundService">The sound service.</param>
        /// <param name="locale">locale of iPad</param>
        public SpaceSoundController(double level, ISubjectiveSpaceSoundService soundService, string locale)
        {
            // The toggle command is created once and returned by the same property on every read.
            _togglePlayPauseCommand = new TogglePlayPauseCommand(this);
            _soundService = soundService;
            // Any sound still playing from an earlier session is stopped before the callback is
            // wired and the level is set.
            _soundService.Stop();
            // Volume changes made on the tablet come back through this callback and update Level.
            _soundService.VolumeChangedCallback = OnVolumeChanged;
            // The stimulus file is chosen by position in AllAudioFiles. If no file has the ID
            // "SoundPointStimulus", First throws and construction fails.
            _selectedAudioFileIndex = (soundService.AllAudioFiles.Select((n, i) => new { Value = n, Index = i })
                                                              .Where(n => n.Value.AudioFileID == "SoundPointStimulus")
                                                              .OrderBy(n => n.Value.AudioFileID)).First().Index;
            RaisePropertyChanged(() => this.SelectedAudioFileIndex);
            _isPlaying = false;
            _locale = locale;
            // This goes through the setter, so the level is sent to the service unless it matches
            // the default fields; a level of 0, or one that maps to volume 0, is not sent.
            this.Level = level;
        }

        /// <summary>
        /// Clears up any resources held by the controller.
        /// </summary>
        public void Dispose()
        {
            // The callback is detached first so a late volume change cannot reach a disposed
            // controller.
            _soundService.VolumeChangedCallback = null;
            _soundService.Stop();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is playing.
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }

            set
            {
                // The field is set before Play or Pause runs, and the change is raised on every
                // set, even when the value is unchanged.
                _isPlaying = value;
                if (_isPlaying)
                {
                    this.Play();
                }
                else
                {
                    this.Pause();
                }

                RaisePropertyChanged(() => IsPlaying);
            }
        }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        public double Level
        {
            get
            {
                return _level;
            }

            set
            {
                // Level changes are filtered through the service's volume steps. Two levels that
                // map to the same volume are treated as no change, so neither the service nor the
                // bindings hear about the second one.
                var storedVolume = _soundService.GetVolumeFromLevel(value);
                if ((_level == value) || (storedVolume == _storedVolume))
                {  // Don't need to send Level to iPad if Level hasn't changed, or if storedVolume hasn't changed
                    return;
                }

                // The volume is stored before the level is sent, so a volume callback triggered by
                // this send maps to the same volume and returns early.
                _storedVolume = storedVolume;
                _level = value;
                _soundService.SetSoundLevel(value);
                this.RaisePropertyChanged(() => this.Level);
            }
        }

        /// <summary>
        /// Raised when the volume on the iPad changes
        /// </summary>
        /// <param name="volume">the volume</param>
        private void OnVolumeChanged(int volume)
        {
            // Converting the volume to a level and back through the setter gives the same
            // deduplication for changes that start on the tablet.
            this.Level = _soundService.GetLevelFromVolume(volume);
        }

        /// <summary>
        /// Gets the audio files.
        /// </summary>
        public IEnumerable<IMediaPlayerAudioFileDisplayItem> AudioFiles
        {
            get
            {
                return _soundService.AllAudioFiles;
            }
        }

        /// <summary>
        /// Gets or sets the selected audio file index.
        /// </summary>
        public int SelectedAudioFileIndex
        {
            get
            {
                return _selectedAudioFileIndex;
            }

            set
            {
                // Choosing a different file always stops playback and then starts it again, even
                // if nothing was playing before.
                if (_selectedAudioFileIndex != value)
                {
                    _selectedAudioFileIndex = value;
                    this.Stop();
                    this.IsPlaying = false; // forced to false before true so that playback restarts
                    this.IsPlaying = true;
                }
            }
        }

        /// <summary>
        /// Plays the sound
        /// </summary>
        private void Play()
        {
            // An index outside the range of AudioFiles makes First throw.
            var selected = AudioFiles.Select((n, i) => new { Value = n, Index = i }).Where(n => n.Index == _selectedAudioFileIndex).First().Value;
            _soundService.Play(selected.AudioFileID);
        }

        /// <summary>
        /// Gets the command that stops the sound.
        /// </summary>
        public ICommand StopCommand
        {
            // A new StopSoundCommand is created on each read.
            get { return new StopSoundCommand(this); }
        }

        /// <summary>
        /// Toggle Play Pause Button
        /// </summary>
        public ICommand TogglePlayPauseCommand
        {
            get { return _togglePlayPauseCommand; }
        }

        /// <summary>
        /// Stop the playing
        /// </summary>
        public void Stop()
        {
            // Setting IsPlaying to false already calls Pause, so the service is paused and then
            // stopped.
            this.IsPlaying = false;
            _soundService.Stop();
        }

        /// <summary>
        /// Pauses the playing.
        /// </summary>
        private void Pause()
        {
            _soundService.Pause();
        }
    }
}
