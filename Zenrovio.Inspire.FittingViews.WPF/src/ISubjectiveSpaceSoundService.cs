/*
 * Plays, pauses and stops audio files by ID, sets the sound level, converts between integer volume
 * and double level, and reports volume through a settable callback.
 */
using System;
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface ISubjectiveSpaceSoundService
    {
        double GetLevelFromVolume( int volume );
        int GetVolumeFromLevel( double level );
        void SetSoundLevel( double level );
        void Play( string audioFileID );
        void Pause();
        void Stop();

        ObservableCollection<IMediaPlayerAudioFileDisplayItem> AllAudioFiles { get; }
        Action<int> VolumeChangedCallback { get; set; }
    }
}
