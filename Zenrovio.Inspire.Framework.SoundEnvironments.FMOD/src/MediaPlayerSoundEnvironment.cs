/*
 * Media player environment that holds one current playable. The playable is either an FMOD event
 * from the audio-player group or a sound created from a file, and the class exposes play, pause,
 * seek, volume, time strings and waveform data for it. Initialize takes events from a locale group
 * first when one exists, then fills the rest from the base group, so localized events win.
 * m_isPlaying and m_isPaused track the requested state and are reset whenever the media changes.
 * Most members dereference m_playable and need SetCurrentMedia with a non-empty name first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FMODWrapper;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.WaveForm;

namespace Zenrovio.Inspire.Framework.SoundEnvironments.FMOD
{
    internal class MediaPlayerSoundEnvironment : FMODCommonBase, IMediaPlayerSoundEnvironment
    {
        private FMODEventGroup m_eventGroup;
        private FMODEventGroup m_eventGroupIntl;
        /// <summary>
        /// Current media, or null before SetCurrentMedia or after it is called with an empty name.
        /// IFMODPlayable covers both dictionary events and file sounds.
        /// </summary>
        private IFMODPlayable m_playable;
        private bool m_isPlaying;
        private bool m_isPaused;
        private string m_eventGroupName = "InspireDesigner/AudioPlayerFiles";
        /// <summary>
        /// Stays empty unless a non-"en" locale is given, for example "de" gives
        /// "InspireDesigner/AudioPlayerFiles_de".
        /// </summary>
        private string m_eventGroupNameIntl = "";
        private string m_name = string.Empty;
        private string m_locale = string.Empty;

        public MediaPlayerSoundEnvironment()
        {
            m_locale = string.Empty;
            Initialize();
        }

        public MediaPlayerSoundEnvironment(string locale)
        {
            // "en" keeps the base group only. Any other value builds the suffixed group name,
            // which Initialize uses only if the event system reports that it exists.
            if (locale != "en")
            {
                m_locale = locale;
                m_eventGroupNameIntl = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", m_eventGroupName, locale);
            }
            Initialize();
        }

        public void Initialize()
        {
            m_eventDictionary = new Dictionary<string, FMODEvent>();
            m_eventGroup = SoundEnvironmentManagerBase.Instance.FMODEventSystem.GetEventGroup(m_eventGroupName);
            // Localized events are added first so that they own their names in the dictionary.
            if (m_eventGroupNameIntl != string.Empty && SoundEnvironmentManagerBase.Instance.FMODEventSystem.EventGroupExists(m_eventGroupNameIntl))
            {
                m_eventGroupIntl = SoundEnvironmentManagerBase.Instance.FMODEventSystem.GetEventGroup(m_eventGroupNameIntl);
                for (int i = 0; i < m_eventGroupIntl.NumEvents; i++)
                {
                    var evt = m_eventGroupIntl.GetEvent(i);
                    evt.Set3DAttributes(0, 0, 0);
                    m_eventDictionary.Add(evt.Name, evt);
                }
            }
            for (int i = 0; i < m_eventGroup.NumEvents; i++)
            {
                var evt = m_eventGroup.GetEvent(i);
                // A base event whose name is already taken by a localized event is disposed and
                // left out. Keys are exact, case-sensitive event names.
                if (m_eventDictionary.ContainsKey(evt.Name))
                {
                    evt.Dispose();
                    continue;
                }

                evt.Set3DAttributes(0, 0, 0);
                m_eventDictionary.Add(evt.Name, evt);
            }

            SoundEnvironmentManagerBase.Instance.FMODEventSystem.Set3DListenerPosition(0, 0, 0);
            m_eventGroup.LoadEventData();
        }

        /// <summary>
        /// Disposes every dictionary event and drops all references. After this, members that touch
        /// the dictionary or m_playable throw NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            foreach (FMODEvent evt in m_eventDictionary.Values)
            {
                evt.Dispose();
            }
            m_eventDictionary.Clear();
            m_eventDictionary = null;
            m_eventGroupIntl = null;
            m_eventGroup = null;
            m_playable = null;
            m_isPaused = false;
            m_isPlaying = false;
        }

        #region IMediaPlayerSoundEnvironment Members

        public string Locale
        {
            get { return m_locale; }
        }

        /// <summary>
        /// Gets or sets whether the currently loaded sound file is currently playing.
        /// </summary>
        public bool IsPlaying
        {
            get { return m_isPlaying; }
            // Throws NullReferenceException if no media is loaded. True stops indicators and then
            // resumes a paused playable or starts a stopped one. False stops the playable if it is
            // playing. Both branches clear m_isPaused.
            set
            {
                SoundEnvironmentManagerBase.Instance.FMODEventSystem.Set3DListenerPosition(0, 0, 0);
                m_playable.Set3DAttributes(0, 0, 0);
                if (value)
                {
                    StopIndicators();
                    // After SetCurrentMedia loads an FMOD event it is started and paused at once,
                    // so the first play reaches this branch and unpauses it.
                    if (m_playable.Paused)
                    {
                        BasicLogManager.GetLogger(GetType()).Info("Detected play/pause event.  Passing on to FMODWrapper...");
                        m_playable.Paused = false;
                    }
                    else
                    {
                        m_playable.Start();
                    }
                    m_isPlaying = true;
                    m_isPaused = false;
                }
                else
                {
                    if (m_playable.IsPlaying)
                    {
                        m_playable.Stop();
                    }
                    m_isPlaying = false;
                    m_isPaused = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the currently loaded sound file is paused.
        /// </summary>
        public bool IsPaused
        {
            get { return m_isPaused; }
            set
            {
                // Pausing force-stops indicators. m_isPlaying is left unchanged, so
                // IsPlayingOrPaused stays true while paused.
                if (value)
                {
                    StopIndicators();
                }
                m_playable.Paused = value;
                m_isPaused = value;
            }
        }

        public bool IsPlayingOrPaused
        {
            get { return m_isPlaying || m_isPaused; }
        }

        /// <summary>
        /// The null check avoids touching an indicators environment that the manager does not hold.
        /// </summary>
        private void StopIndicators()
        {
            if (!SoundEnvironmentManagerBase.Instance.IsIndicatorsSoundEnvironmentNull)
            {
                SoundEnvironmentManagerBase.Instance.IndicatorsSoundEnvironment.ForceStop();
            }
        }

        /// <summary>
        /// Sets the current sound file for playback/pausing/stopping.
        /// </summary>
        /// <param name="name">The path to the sound file if it is a sound file, or the FMOD event name if it is an event.</param>
        /// <param name="isFMODEvent">Whether or not the name references an FMOD event.</param>
        public void SetCurrentMedia(string name, bool isFMODEvent)
        {
            // An empty name unloads the current media and clears the playing and paused flags.
            if (name == string.Empty)
            {
                if (m_playable != null)
                {
                    m_playable.Stop();
                }
                m_playable = null;
                m_isPlaying = false;
                m_isPaused = false;
                return;
            }
            if (isFMODEvent)
            {
                // A path such as "C:\Media\Intro.mp3" becomes "Intro". Without a backslash,
                // LastIndexOf returns -1 and Substring(0) keeps the whole name. Replace removes
                // every occurrence of each extension, not only a trailing one.
                int index = name.LastIndexOf("\\");
                name = name.Substring(index + 1);
                name = name.Replace(".mp3", "");
                name = name.Replace(".wmv", "");
                name = name.Replace(".wav", "");

                if (m_playable != null)
                {
                    m_playable.Stop();
                }
                // Throws KeyNotFoundException if the stripped name is not an event in the
                // dictionary. In that case the old playable has already been stopped but is still
                // held.
                m_playable = m_eventDictionary[name];
                m_playable.Start();
                // Started then paused straight away, so a later IsPlaying = true takes the Paused
                // branch and resumes instead of calling Start.
                m_playable.Paused = true;
            }
            else
            {
                if (m_playable != null)
                {
                    m_playable.Stop();
                }
                // A file sound is created but not started. IsPlaying = true calls Start on it.
                m_playable = SoundEnvironmentManagerBase.Instance.FMODEventSystem.CreateSoundFromFile(name);
            }
            m_playable.Set3DAttributes(0, 0, 0);
            SoundEnvironmentManagerBase.Instance.FMODEventSystem.Set3DListenerPosition(0, 0, 0);
            // Both kinds of media begin with neither flag set, even though an FMOD event is paused
            // inside FMOD.
            m_isPlaying = false;
            m_isPaused = false;
        }

        public bool EventOrSoundLoaded
        {
            get { return m_playable != null; }
        }

        public string CurrentPositionString
        {
            get
            {
                if (EventOrSoundLoaded)
                {
                    // Position is divided by 1000 before formatting, so for example 125999 becomes
                    // 125 seconds and then "02:05".
                    return CreateTimeString(m_playable.Position / 1000);
                }
                return CreateTimeString(0);
            }
        }

        /// <summary>
        /// Gets or sets the current position of playback of the currently loaded audio file.
        /// </summary>
        public double CurrentPosition
        {
            get
            {
                if (!EventOrSoundLoaded)
                    return 0;
                return m_playable.Position;
            }
            set
            {
                // The cast drops any fraction, for example 1500.9 becomes 1500.
                int newPosition = (int)value;

                // this code is designed to prevent crash due to
                // the last few milliseconds between slider max and media length
                if (newPosition >= m_playable.Duration)
                {
                    // With Duration 60000, a requested 60000 or more clamps to 59999.
                    m_playable.Position = m_playable.Duration - 1;
                    return;
                }

                m_playable.Position = newPosition;
            }
        }

        /// <summary>
        /// Gets the duration of the currently loaded audio file.
        /// </summary>
        public double Duration
        {
            get
            {
                if (!EventOrSoundLoaded)
                    return 0;
                return m_playable.Duration;
            }
        }

        public string DurationString
        {
            get
            {
                if (EventOrSoundLoaded)
                {
                    return CreateTimeString(m_playable.Duration / 1000);
                }
                return CreateTimeString(0);
            }
        }

        /// <summary>
        /// Gets or sets the volume on the currently loaded audio file.
        /// </summary>
        public int Volume
        {
            get
            {
                if (!EventOrSoundLoaded)
                    return 0;
                // Scales the 0–1 volume to a percentage and truncates it, so 0.755 gives 75.
                return (int)(m_playable.Volume * 100);
            }
            set
            {
                // 80 becomes 0.8. Throws NullReferenceException if nothing is loaded, unlike the
                // getter.
                m_playable.Volume = value / 100f;
            }
        }

        /// <summary>
        /// Splits seconds into hours, minutes and seconds, padding minutes and seconds to two
        /// digits. Hours appear only when nonzero and are not padded. For example 3725 gives
        /// "1:02:05" and 65 gives "01:05".
        /// </summary>
        private string CreateTimeString(int seconds)
        {
            String timeText = String.Empty;

            Int32 hours = seconds / 3600;
            seconds -= (hours * 3600);

            Int32 mins = seconds / 60;
            seconds -= (mins * 60);

            if (seconds < 10)
            {
                timeText = String.Format(CultureInfo.InvariantCulture, ":0{0}", seconds.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                timeText = String.Format(CultureInfo.InvariantCulture, ":{0}", seconds.ToString(CultureInfo.InvariantCulture));
            }
            if (mins < 10)
            {
                timeText = String.Format(CultureInfo.InvariantCulture, "0{0}{1}", mins.ToString(CultureInfo.InvariantCulture), timeText);
            }
            else
            {
                timeText = String.Format(CultureInfo.InvariantCulture, "{0}{1}", mins.ToString(CultureInfo.InvariantCulture), timeText);
            }
            if (hours > 0)
            {
                timeText = String.Format(CultureInfo.InvariantCulture, "{0}:{1}", hours.ToString(CultureInfo.InvariantCulture), timeText);
            }
            return timeText;
        }

        /// <summary>
        /// Gets the waveform data of the specified file.
        /// </summary>
        /// <param name="filename">The full file path of the file used for the waveform data.</param>
        /// <returns><see cref="WFMData" /></returns>
        public WFMData GetWaveformDataForFile(string filename)
        {
            if (!File.Exists(filename))
            {
                // A missing file returns an empty WFMData instead of throwing.
                return new WFMData();
            }

            return SoundEnvironmentManagerBase.Instance.FMODEventSystem.CreateSoundFromFile(filename).GetWaveformData(string.Empty);
        }

        /// <summary>
        /// Gets the waveform data of the currently loaded audio file.
        /// </summary>
        /// <returns><see cref="WFMData" /></returns>
        public WFMData GetCurrentWaveform()
        {
            // Requires loaded media. The executing path is passed to the playable's waveform
            // lookup.
            return m_playable.GetWaveformData(PathHelpers.GetExecutingPath());
        }

        public WFMData GetCurrentWaveform(string locale)
        {
            return m_playable.GetWaveformData(PathHelpers.GetExecutingPath(), locale);
        }

        #endregion

        #region IMediaPlayerSoundEnvironment Members


        public event EventHandler ForceStopped;

        /// <summary>
        /// Acts only when playing or paused. It calls the base Stop, which unmutes and stops every
        /// event in the dictionary, and then raises ForceStopped.
        /// </summary>
        public void ForceStop()
        {
            if (IsPlayingOrPaused)
            {
                Stop();
                if (ForceStopped != null)
                    ForceStopped(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
