/*
 * Read-only pair of a SoundType and an integer id; as a struct, its default equality compares both
 * fields by value.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    public struct SoundKey
    {
        private SoundType _soundType;
        private Int32 _id;

        public SoundType SoundType { get { return _soundType; } }
        public Int32 Id { get { return _id; } }

        public SoundKey(SoundType soundType, Int32 id)
        {
            _soundType = soundType;
            _id = id;
        }
    }
}
