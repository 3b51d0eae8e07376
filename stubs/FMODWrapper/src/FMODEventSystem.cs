// Stand-in for FMODWrapper's FMODEventSystem (the wrapper over the FMOD sound engine and the sound card), which no registry serves: it reaches no sound card, so it always runs on the null output driver with no speakers; the event project is the folder tree beside the program (group "A/B" is folder A/B).
using System;
using System.Collections.Generic;
using System.IO;

namespace FMODWrapper
{
    public class FMODEventSystem
    {
        private static FMODEventSystem _instance;
        private readonly string _projectFolder;
        private readonly Dictionary<string, FMODEventGroup> _groups = new Dictionary<string, FMODEventGroup>();
        private readonly List<Playback> _active = new List<Playback>();
        private readonly Dictionary<int, float> _hlsAmplitudes = new Dictionary<int, float>();
        private readonly float[] _listener = new float[12];

        private FMODEventSystem()
        {
            _projectFolder = AppDomain.CurrentDomain.BaseDirectory;
        }

        public static FMODEventSystem Instance
        {
            get { return _instance ?? (_instance = new FMODEventSystem()); }
        }

        /// <summary>
        /// No sound card is reached, so output always goes to the null driver.
        /// </summary>
        public bool IsUsingNullDriver
        {
            get { return true; }
        }

        /// <summary>
        /// Number of speakers of the output: none on the null driver.
        /// </summary>
        public int SoundEnvironmentSpeakerSetup
        {
            get { return 0; }
        }

        /// <summary>
        /// Whether the output has a centre speaker: the null driver has no speakers.
        /// </summary>
        public bool HasCenterSpeaker
        {
            get { return !IsUsingNullDriver && SoundEnvironmentSpeakerSetup > 0; }
        }

        private string GroupFolder(string name)
        {
            return Path.Combine(_projectFolder, name.Replace('/', Path.DirectorySeparatorChar));
        }

        public bool EventGroupExists(string name)
        {
            return !string.IsNullOrEmpty(name) && Directory.Exists(GroupFolder(name));
        }

        public FMODEventGroup GetEventGroup(string name)
        {
            FMODEventGroup group;
            if (!_groups.TryGetValue(name, out group))
            {
                if (!EventGroupExists(name))
                {
                    throw new FMODException("Event group not found: " + name);
                }
                group = new FMODEventGroup(GroupFolder(name));
                _groups[name] = group;
            }
            return group;
        }

        public IFMODPlayable CreateSoundFromFile(string path)
        {
            return new FMODSound(path);
        }

        public void Set3DListenerPosition(float posX, float posY, float posZ)
        {
            Set3DListenerPosition(posX, posY, posZ, 0, 0, 0, 0, 0, 1, 0, 1, 0);
        }

        public void Set3DListenerPosition(float posX, float posY, float posZ, float velX, float velY, float velZ, float forX, float forY, float forZ, float upX, float upY, float upZ)
        {
            new[] { posX, posY, posZ, velX, velY, velZ, forX, forY, forZ, upX, upY, upZ }.CopyTo(_listener, 0);
        }

        /// <summary>
        /// Hearing-loss filter at one band, as a loss in dB.
        /// </summary>
        public void ApplyHLSEffect(int frequency, int dbLoss)
        {
            ApplyHLSEffect(frequency, (float)Math.Pow(10, -dbLoss / 20.0));
        }

        /// <summary>
        /// Hearing-loss filter at one band, as a linear gain (1 leaves the band as it is).
        /// </summary>
        public void ApplyHLSEffect(int frequency, float amplitude)
        {
            _hlsAmplitudes[frequency] = amplitude;
        }

        public void ClearHLSEffects()
        {
            _hlsAmplitudes.Clear();
        }

        /// <summary>
        /// Moves every playing sound on by the time passed; sounds that reach their end stop.
        /// </summary>
        public void Update()
        {
            lock (_active)
            {
                foreach (var playback in _active.ToArray())
                {
                    playback.Advance();
                    if (!playback.IsPlaying)
                    {
                        _active.Remove(playback);
                    }
                }
            }
        }

        internal void Track(Playback playback)
        {
            lock (_active)
            {
                if (!_active.Contains(playback))
                {
                    _active.Add(playback);
                }
            }
        }
    }
}
