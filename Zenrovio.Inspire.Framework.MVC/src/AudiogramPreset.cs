/*
 * Holds a fixed audiogram with a translated description, a preset type key and a favorite flag,
 * all set once in the constructor and exposed read-only. Equality and hashing use only the key, so
 * hashed collections keep one preset per key, and formatting a preset as text yields its
 * description.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class AudiogramPreset
    {
        private Audiogram _audiogram;
        private string _translatedDescription;
        private AudiogramPresetType _key;
        private bool _userFavorite;

        /// <summary>
        /// Creates a new audiogram preset with the given audiogram, translated description, and key.
        /// </summary>
        public AudiogramPreset(string translatedDescription, Audiogram audiogram, AudiogramPresetType key, bool userFavorite)
        {
            _translatedDescription = translatedDescription;
            _audiogram = audiogram;
            _key = key;
            _userFavorite = userFavorite;
        }

        public Audiogram Audiogram
        {
            get { return _audiogram; }
        }
        public string TranslatedDescription
        {
            get { return _translatedDescription; }
        }
        public AudiogramPresetType Key
        {
            get { return _key; }
        }
        public bool UserFavorite
        {
            get { return _userFavorite; }
        }

        public override string ToString()
        {
            return TranslatedDescription;
        }

        /// <summary>
        /// Hashes the key alone, matching Equals, so presets with the same key share a bucket even
        /// when their audiograms or descriptions differ.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Key.GetHashCode();
        }

        /// <summary>
        /// Any AudiogramPreset with an equal key counts as equal; null and other types fall through
        /// to object equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is AudiogramPreset)
            {
                return (obj as AudiogramPreset).Key == this.Key;
            }
            else
            {
                return base.Equals(obj);
            }
        }
    }
}
