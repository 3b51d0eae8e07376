/*
 * Serializable pair of byte arrays: compressed item XML and info XML.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    [Serializable()]
    public struct BinaryData
    {
        public byte[] Item;

        public byte[] Info;
    }
}
