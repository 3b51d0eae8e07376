/*
 * Holds the data for one selectable indicator sound, either a tone or a voice. Only Enabled raises
 * an event, and only when its value actually changes; Indicators sets Enabled from the free memory
 * after every selection change. Sound does not override Equals, so the sound comparisons in
 * Indicator and Indicators are by reference.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    public class Sound
    {
        /// <summary>
        /// Text and FileName start as empty strings rather than null, and tone sounds never set
        /// FileName.
        /// </summary>
        private string _text = string.Empty;
        private int _id;
        private bool _enabled = true;
        private bool _selected;
        private int _size;
        private string _fileName = string.Empty;
        private Gender _gender;
        private SoundType _soundType;
        private List<Phrase> _phrases;

        public Sound()
        {
            // Phrases is created here so callers can add to it without a null check. Only combined
            // memory-change sounds fill it.
            Phrases = new List<Phrase>();
        }

        public event EventHandler EnabledChanged;

        protected virtual void OnEnabledChanged(EventArgs e)
        {
            if (EnabledChanged != null)
            {
                EnabledChanged(this, e);
            }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public List<Phrase> Phrases
        {
            get { return _phrases; }
            set { _phrases = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnEnabledChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// A plain flag with no event, separate from Indicator.SelectedSound.
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        public SoundType SoundType
        {
            get { return _soundType; }
            set { _soundType = value; }
        }

        /// <summary>
        /// Voice sounds take this from the DATASIZEINBYTES column, and tones use 0. Indicators adds
        /// up the Size of every selected sound.
        /// </summary>
        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public Gender Gender
        {
            get { return _gender; }
            set { _gender = value; }
        }
    }
}
