/*
 * Base for scene-style environments. The constructor stores the environment kind and group name
 * and takes the shared FMOD event system. Initialize then loads every event of the group into the
 * dictionary, swapping in a same-named event from a locale group when one exists. Each event sets
 * up its own position and volume, and the listener is placed by environment kind. The other
 * members move events, read their 3D coordinates, stop everything and pump the event system with
 * Update after changes. Initialize loads only once until Dispose clears its flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FMODWrapper;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Framework.SoundEnvironments.FMOD
{
    internal abstract class SoundEnvironmentBase : FMODCommonBase, ISoundEnvironmentBase
    {
        protected FMODEventSystem m_eventSystem;
        protected FMODEventGroup m_eventGroup;
        protected FMODEventGroup m_eventGroupIntl;
        /// <summary>
        /// Keeps a second Initialize call from reloading events, which would throw on duplicate
        /// dictionary keys.
        /// </summary>
        private bool m_isInitialized;
        private SoundEnvironment m_soundEnvironment = SoundEnvironment.Undefined;
        private string m_eventGroupName = string.Empty;
        protected string m_eventGroupNameIntl = string.Empty;

        public SoundEnvironmentBase(SoundEnvironment soundEnvironment, string eventGroupName)
        {
            m_soundEnvironment = soundEnvironment;
            m_eventGroupName = eventGroupName;
            m_eventSystem = SoundEnvironmentManagerBase.Instance.FMODEventSystem;
            m_eventDictionary = new Dictionary<string, FMODEvent>();
            Initialize();
        }

        public SoundEnvironmentBase(SoundEnvironment soundEnvironment, string eventGroupName, string locale)
        {
            m_soundEnvironment = soundEnvironment;
            m_eventGroupName = eventGroupName;
            m_eventSystem = SoundEnvironmentManagerBase.Instance.FMODEventSystem;
            m_eventDictionary = new Dictionary<string, FMODEvent>();
            // "en" uses only the base group. Other locales build a suffixed group name, which
            // Initialize keeps only if the group exists.
            if (locale != "en")
            {
                m_eventGroupNameIntl = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", m_eventGroupName, locale);
            }
            Initialize();
        }

        /// <summary>
        /// Adds a named event with an explicit position and volume, taking it from the locale group
        /// when that group has it. Throws ArgumentException if the name is already in the
        /// dictionary, which includes every event Initialize loaded.
        /// </summary>
        protected void Add(string eventName, float x, float y, float z, float defaultVolume)
        {
            FMODEvent evt = null;
            if (m_eventGroupIntl != null && m_eventGroupIntl.EventExists(eventName))
            {
                evt = m_eventGroupIntl.GetEvent(eventName);
            }
            else
            {
                evt = m_eventGroup.GetEvent(eventName);
            }
            evt.Volume = defaultVolume;
            evt.Set3DAttributes(x, y, z);
            m_eventDictionary.Add(eventName, evt);
            evt.DebugOutputRaw();
        }

        public void Initialize()
        {
            if (!m_isInitialized)
            {
                m_isInitialized = true;

                m_eventGroup = m_eventSystem.GetEventGroup(m_eventGroupName);

                if (m_eventGroupNameIntl != string.Empty && m_eventSystem.EventGroupExists(m_eventGroupNameIntl))
                {
                    m_eventGroupIntl = m_eventSystem.GetEventGroup(m_eventGroupNameIntl);
                }
                else
                {
                    // Clearing the name means a locale without its own group behaves exactly like
                    // "en".
                    m_eventGroupNameIntl = string.Empty;
                }
                for (int i = 0; i < m_eventGroup.NumEvents; i++)
                {
                    var evt = m_eventGroup.GetEvent(i);
                    // Only names present in the base group can be overridden. Locale-only events
                    // are not loaded here.
                    if (m_eventGroupIntl != null && m_eventGroupIntl.EventExists(evt.Name))
                    {
                        FMODEvent overrideEvent = null;
                        try
                        {
                            // If fetching the override throws, the exception is swallowed and the
                            // base event stays in use.
                            overrideEvent = m_eventGroupIntl.GetEvent(evt.Name);
                        }
                        catch (Exception)
                        {
                            overrideEvent = null;
                            if (evt == null)
                            {
                                throw;
                            }
                        }
                        finally
                        {
                            if (overrideEvent != null)
                                evt = overrideEvent;
                        }
                    }
                    // Unlike Add, these calls take no arguments, so position and volume come from
                    // the event wrapper itself.
                    evt.InitializePosition();
                    evt.InitializeVolume();
                    m_eventDictionary.Add(evt.Name, evt);
                }
                switch (m_soundEnvironment)
                {
                    case SoundEnvironment.Home:
                        Set3DListenerPosition("HomeChair");
                        break;
                    case SoundEnvironment.Outdoors:
                        Set3DListenerPosition("OutdoorPlayground");
                        break;
                    case SoundEnvironment.SpeechMapping:
                        Set3DListenerPosition("TheaterFrontMiddleCrowd");
                        break;
                    case SoundEnvironment.Restaurant:
                        Set3DListenerPosition("RestaurantBackLeftTable");
                        break;
                    case SoundEnvironment.Automobile:
                        Set3DListenerPosition("AutoDriver");
                        break;
                    default:
                        // Default listener: at the origin, no velocity, facing +Z (0,0,1) with +Y
                        // (0,1,0) as up.
                        Set3DListenerPosition(0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 1, 0);
                        break;
                }
            }
        }

        public void Set3DListenerPosition(String position)
        {
        }

        public void Set3DListenerPosition(float posX, float posY, float posZ, float velX, float velY, float velZ, float forX, float forY, float forZ, float upX, float upY, float upZ)
        {
            // Arguments are position, velocity, forward and up vectors in that order. Update
            // follows straight away so the event system processes the new listener.
            m_eventSystem.Set3DListenerPosition(posX, posY, posZ, velX, velY, velZ, forX, forY, forZ, upX, upY, upZ);
            m_eventSystem.Update();
        }

        public void Update()
        {
            m_eventSystem.Update();
        }

        public void SetEventPosition(String eventName, float X, float Y, float Z)
        {
            // An unknown name throws KeyNotFoundException. Update runs after the move, as with the
            // listener.
            m_eventDictionary[eventName].Set3DAttributes(X, Y, Z);
            m_eventSystem.Update();
        }

        /// <summary>
        /// Stops events that are playing or paused but leaves Mute as it is, unlike the base Stop.
        /// </summary>
        public void ResetScene()
        {
            foreach (var evt in m_eventDictionary.Values)
            {
                if (evt.IsPlaying || evt.Paused)
                {
                    evt.Stop();
                }
            }
        }

        public int SoundEnvironmentSpeakerSetup
        {
            get { return m_eventSystem.SoundEnvironmentSpeakerSetup; }
        }

        public SoundEnvironment SoundEnvironment
        {
            get { return m_soundEnvironment; }
        }

        /// <summary>
        /// The coordinate getters throw KeyNotFoundException for an unknown identifier.
        /// </summary>
        public float GetEventX(string identifier)
        {
            return m_eventDictionary[identifier].Get3Dx();
        }

        public float GetEventY(string identifier)
        {
            return m_eventDictionary[identifier].Get3Dy();
        }

        public float GetEventZ(string identifier)
        {
            return m_eventDictionary[identifier].Get3Dz();
        }

        public void PlaySoundFromSingleSpeaker(String eventName, SpeakerPosition speakerPosition)
        {
            FMODEvent evt;
            evt = m_eventDictionary[eventName];
            // Play
            if (!evt.IsPlaying)
            {
                evt.Start();
            }
            // The enum member's name, for example the text of a SpeakerPosition value, is passed
            // to the named-position overload.
            Set3DListenerPosition(Enum.GetName(typeof(SpeakerPosition), speakerPosition));
        }

        #region IDisposable Members

        /// <summary>
        /// Drops the event system and group, disposes and removes every event, then clears the flag
        /// that guards Initialize.
        /// </summary>
        public void Dispose()
        {
            m_eventSystem = null;
            m_eventGroup = null;
            foreach (FMODEvent evt in m_eventDictionary.Values)
            {
                evt.Dispose();
            }
            m_eventDictionary.Clear();
            m_isInitialized = false;
        }

        #endregion
    }
}
