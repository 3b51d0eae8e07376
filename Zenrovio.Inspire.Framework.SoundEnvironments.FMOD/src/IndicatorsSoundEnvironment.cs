/*
 * Plays short indicator sounds from two FMOD event groups, keyed by lowercased event name.
 * Initialize first walks the V2 group tree, including child groups, and then the flat group. It
 * places every event at the origin at the configured speaker volume. Playing an indicator
 * force-stops the media player environment and any previous indicator, so at most one indicator
 * sounds at a time. PlaySoundsSequentially blocks its caller and pumps the event system until each
 * sound ends or five seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using FMODWrapper;

namespace Zenrovio.Inspire.Framework.SoundEnvironments.FMOD
{
    internal class IndicatorsSoundEnvironment : FMODCommonBase, IIndicatorsSoundEnvironment
    {
        private FMODEventGroup m_eventGroup;
        private FMODEventGroup m_eventGroupV2;
        /// <summary>
        /// Last event started by PlayFmodEvent. StopCurrent and ForceStop act on it.
        /// </summary>
        private FMODEvent m_playable;
        private string m_eventGroupName = "InspireDesigner/Indicators"; 
        private string m_v2EventGroupName = "InspireDesigner/IndicatorsV2";

        public IndicatorsSoundEnvironment()
        {
            Initialize();
        }

        public void Initialize()
        {
            m_eventDictionary = new Dictionary<string, FMODEvent>();
            m_eventGroup = SoundEnvironmentManagerBase.Instance.FMODEventSystem.GetEventGroup(m_eventGroupName);
            m_eventGroupV2 = SoundEnvironmentManagerBase.Instance.FMODEventSystem.GetEventGroup(m_v2EventGroupName);

            // The setting is a percentage that defaults to 100, so "75" gives 0.75. Invariant
            // culture means "75.5" parses the same on any system locale.
            var speakerVolume = float.Parse(ConfigurationManager.AppSettings["IndicatorSpeakerVolume"] ?? "100", CultureInfo.InvariantCulture) / 100;
            
            // V2 events enter the dictionary first. A name in the flat group that matches a V2
            // name, ignoring case, makes Dictionary.Add throw ArgumentException.
            InitializeV2Events(m_eventGroupV2, speakerVolume);
            for (var index = 0; index < m_eventGroup.NumEvents; index++)
            {
                var evt = m_eventGroup.GetEvent(index);
                evt.Set3DAttributes(0, 0, 0);
                evt.Volume = speakerVolume;
                // Keys are lowercased here and TryGetFModEvent lowercases lookups, so indicator
                // names match regardless of case.
                m_eventDictionary.Add(evt.Name.ToLowerInvariant(), evt);
            }

            SoundEnvironmentManagerBase.Instance.FMODEventSystem.Set3DListenerPosition(0, 0, 0);
            m_eventGroup.LoadEventData();
        }

        /// <summary>
        /// Depth-first: the group's own events are added before those of each child group, and
        /// child groups are visited recursively.
        /// </summary>
        private void InitializeV2Events(FMODEventGroup group, float volume)
        {
            for(int i = 0; i < group.NumEvents; ++i)
            {
                var evt = group.GetEvent(i);
                evt.Set3DAttributes(0, 0, 0);
                evt.Volume = volume;
                m_eventDictionary.Add(evt.Name.ToLowerInvariant(), evt);
            }
            for (int i = 0; i < group.NumChildGroups; ++i)
            {
                var childgroup = group.GetChildGroup(i);
                InitializeV2Events(childgroup, volume);
            }
        }

        /// <summary>
        /// The base Stop unmutes and stops every event before they are disposed. Afterwards
        /// m_eventDictionary is null, so any further call that uses it throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            Stop();
            foreach (FMODEvent evt in m_eventDictionary.Values)
            {
                evt.Dispose();
            }
            m_eventDictionary.Clear();
            m_eventDictionary = null;
            m_eventGroup = null;
            m_playable = null;
        }

        /// <summary>
        /// Keys with no matching event are skipped. For each match, the event is started, then the
        /// loop calls the event system's Update and sleeps 50 ms while the event reports playing.
        /// The next sound starts only after that.
        /// </summary>
        public void PlaySoundsSequentially(IEnumerable<string> soundkeys)
        {
            FMODEvent evt = null;
            foreach (var soundkey in soundkeys)
            {
                if (TryGetFModEvent(soundkey, out evt))
                {
                    PlayFmodEvent(evt);
                    bool done = false;
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    while (!done)
                    {
                        SoundEnvironmentManagerBase.Instance.FMODEventSystem.Update();
                        if (evt.IsPlaying)
                            Thread.Sleep(50);
                        else
                            done = true;

                        // Cap of 5000 ms per sound. A longer sound is stopped here and the loop
                        // moves on to the next key.
                        if (sw.ElapsedMilliseconds >= 5*1000)
                        {
                            evt.Stop();
                            done = true;
                        }
                    }
                    sw.Stop();
                }
            }
        }

        public void PlayIndicator(string name)
        {
            FMODEvent evt = null;
            if (TryGetFModEvent(name, out evt))
            {
                PlayFmodEvent(evt);
            }
        }

        /// <summary>
        /// Order matters: the media player and the previous indicator are stopped before m_playable
        /// is replaced, because StopCurrent only knows the previous event.
        /// </summary>
        private void PlayFmodEvent(FMODEvent ev)
        {
            if (!SoundEnvironmentManagerBase.Instance.IsMediaPlayerSoundEnvironmentNull)
            {
                SoundEnvironmentManagerBase.Instance.MediaPlayerSoundEnvironment.ForceStop();
            }
            StopCurrent();

            m_playable = ev;
            ev.Start();
            ev.Set3DAttributes(0, 0, 0);
            SoundEnvironmentManagerBase.Instance.FMODEventSystem.Set3DListenerPosition(0, 0, 0);
        }

        /// <summary>
        /// Both the check and the fetch lowercase the key to match how Initialize stored it.
        /// </summary>
        private bool TryGetFModEvent(string key, out FMODEvent ev)
        {
            ev = null;
            if (m_eventDictionary.ContainsKey(key.ToLowerInvariant()))
            {
                ev = m_eventDictionary[key.ToLowerInvariant()];
                return true;
            }
            return false;
        }

        private void StopCurrent()
        {
            if (m_playable != null && m_playable.IsPlaying)
            {
                m_playable.Stop();
            }
        }



        #region IIndicatorsSoundEnvironment Members

        public event EventHandler ForceStopped;

        /// <summary>
        /// ForceStopped is raised even when no indicator was playing.
        /// </summary>
        public void ForceStop()
        {
            StopCurrent();
            if (ForceStopped != null)
            {
                ForceStopped(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
