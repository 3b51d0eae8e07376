/*
 * Shared event controls for sound environments that keep their FMOD events in a dictionary keyed
 * by event name. Each method either looks up one event by name or walks every stored event, and
 * forwards start, pause, mute, volume or stop to it. A subclass must assign m_eventDictionary
 * before any of these methods runs, or they throw NullReferenceException.
 */
using System.Collections.Generic;
using FMODWrapper;

namespace Zenrovio.Inspire.Framework.SoundEnvironments.FMOD
{
    internal abstract class FMODCommonBase
    {
        /// <summary>
        /// Filled by the subclasses. Keys are whatever names each subclass stores: exact event
        /// names in most subclasses, lowercased names in the indicators environment.
        /// </summary>
        protected Dictionary<string, FMODEvent> m_eventDictionary;

        #region ISoundEnvironment Members

        /// <summary>
        /// Only this method ignores an unknown name. A playing event is paused or resumed. A
        /// stopped event is started only when isActive is true, so false on a stopped event changes
        /// nothing.
        /// </summary>
        public void SetIsActive(string eventName, bool isActive)
        {
            try
            {
                var evt = m_eventDictionary[eventName];
                if (evt.IsPlaying)
                {
                    evt.Paused = !isActive;
                }
                else
                {
                    if (isActive)
                    {
                        evt.Start();
                    }
                }
            }
            catch (KeyNotFoundException)
            {
            }
        }

        /// <summary>
        /// Only events playing right now are muted. An event started afterwards keeps whatever Mute
        /// value it already had.
        /// </summary>
        public void MuteAll()
        {
            foreach (var evt in m_eventDictionary.Values)
            {
                if (evt.IsPlaying)
                {
                    evt.Mute = true;
                }
            }
        }

        public void UnMuteAll()
        {
            foreach (var evt in m_eventDictionary.Values)
            {
                if (evt.IsPlaying)
                {
                    evt.Mute = false;
                }
            }
        }

        public void SetVolume(string eventName, float volume)
        {
            m_eventDictionary[eventName].Volume = volume;
        }

        public float GetVolume(string eventName)
        {
            return m_eventDictionary[eventName].Volume;
        }

        /// <summary>
        /// Starts the event only when it is not already playing. An unknown name throws
        /// KeyNotFoundException, unlike SetIsActive.
        /// </summary>
        public void SetSoundPlaying(string eventName, bool play)
        {
            var evt = m_eventDictionary[eventName];
            if (!evt.IsPlaying)
            {
                evt.Start();
            }
        }

        public void SetVolume(string eventName, int percentage)
        {
            // Percentage scale to FMOD's 0–1 scale, for example 50 becomes 0.5.
            m_eventDictionary[eventName].Volume = percentage / 100f;
        }

        public void Stop()
        {
            foreach (var evt in m_eventDictionary.Values)
            {
                // Mute is cleared before stopping, so an event muted by MuteAll is audible when it
                // is started again.
                evt.Mute = false;
                evt.Stop();
            }
        }

        #endregion
    }
}
