/*
 * Holds one audio entry read from a media map: an ID, a type, a display name, a file path and a
 * default volume kept as an unparsed string. Entries of type "PFS" get their display name through
 * the UI translator. Every other type is treated as a custom file and shows its stored name.
 * Ordering is by the resolved display name, both in the nested comparer and wherever CompareTo is
 * called directly.
 */
using System;

namespace Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore
{
    public class AudioFile
    {
        /// <summary>
        /// Adapts CompareTo for List sorting. A null x throws NullReferenceException and a null y
        /// throws ArgumentNullException.
        /// </summary>
        public class AudioFileComparer : System.Collections.Generic.Comparer<AudioFile>
        {
            #region Methods
            public override int Compare(AudioFile x, AudioFile y)
            {
                return x.CompareTo(y);
            }
            #endregion
        }

        public AudioFile(string id, string type, string display, string audioPath, string defaultVolume, bool isCopy = false)
        {
            Update(id, type, display, audioPath, defaultVolume, isCopy);
        }

        /// <summary>
        /// All setters are private, so this is the only way to change an instance after
        /// construction, and the constructor routes through it too.
        /// </summary>
        public void Update(string id, string type, string display, string audioPath, string defaultVolume, bool isCopy)
        {
            ID = id;
            Type = type;
            DisplayName = display;
            AudioFilePath = audioPath;
            DefaultVolume = defaultVolume;
            IsCopy = isCopy;
        }

        #region Private Members
        string _ID;
        string _Type;
        bool _IsCopy;
        string _DisplayName;
        string _AudioPath;
        string _DefaultVolume;
        #endregion

        #region Public Properties
        public string ID
        {
            get { return _ID; }
            private set { _ID = value; }
        }

        public string Type
        {
            get { return _Type; }
            private set { _Type = value; }
        }

        public bool IsCopy
        {
            get { return _IsCopy; }
            private set { _IsCopy = value; }
        }

        public bool IsFMODSoundBank
        {
            get { return !IsCustomAudioFile; }
        }

        /// <summary>
        /// Any type other than "PFS", including null or empty, counts as custom.
        /// </summary>
        public bool IsCustomAudioFile
        {
            get
            {
                return Type != "PFS";
            }
        }

        public string DisplayName
        {
            get
            {
                if (IsCustomAudioFile)
                {
                    return _DisplayName;
                }
                else
                {
                    // For "PFS" entries the stored name is a lookup key; when the translator
                    // returns null, the key itself is shown.
                    string localized = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(_DisplayName);

                    if (localized != null)
                    {
                        return localized;
                    }
                    return _DisplayName;
                }
            }
            private set { _DisplayName = value; }
        }

        public string AudioFilePath
        {
            get { return _AudioPath; }
            private set { _AudioPath = value; }
        }

        public string AudioFileName
        {
            // Path.GetFileName keeps only the part after the last directory separator, so
            // "C:\Sounds\bell.wav" gives "bell.wav".
            get { return System.IO.Path.GetFileName(AudioFilePath); }
        }

        public string DefaultVolume
        {
            get { return _DefaultVolume; }
            private set { _DefaultVolume = value; }
        }
        #endregion

        #region Methods
        public override string ToString()
        {
            return DisplayName;
        }

        public AudioFile Copy()
        {
            // Passes the raw stored name rather than the localized one, so the copy localizes it
            // again when read; the copy is flagged IsCopy.
            return new AudioFile(ID, Type, _DisplayName, AudioFilePath, DefaultVolume, true);
        }

        public int CompareTo(AudioFile other)
        {
            if(other == null)
            {
                throw new System.ArgumentNullException("other");
            }

            // Culture-sensitive string comparison of the resolved names, so two entries with the
            // same name compare equal even when their IDs differ.
            return this.DisplayName.CompareTo(other.DisplayName);
        }
        #endregion
    }
}
