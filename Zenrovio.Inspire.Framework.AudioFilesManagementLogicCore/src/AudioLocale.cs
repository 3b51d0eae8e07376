/*
 * Holds one audio locale as three strings (an ID, an HLS locale and a media player locale) and
 * implements IAudioLocale, so the manager can pass it to
 * SoundEnvironmentManagerBase.SetDefaultAudioLocale.
 */
using System;
using Zenrovio.Inspire.Framework.SoundEnvironments.FMOD;

namespace Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore
{
    public class AudioLocale : IAudioLocale
    {
        #region Ctor
        public AudioLocale(string id, string hlsLocale, string mediaPlayerLocale)
        {
            ID = id;
            HLSLocale = hlsLocale;
            MediaPlayerLocale = mediaPlayerLocale;
        }
        #endregion

        #region "Properties"

        public String ID
        {
            get;set;
        }

        public String HLSLocale
        {
            get;set;
        }

        public String MediaPlayerLocale
        {
            get;set;
        }

        #endregion
    }
}
