/*
 * Holds two byte arrays, Info and Item, in a serializable value type; the properties read and
 * write the backing fields directly, and a default instance has both null.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    [Serializable]
    public struct BinaryData
    {
        private byte[] InfoArray;
        private byte[] ItemArray;

        public byte[] Info
        {
          get
          {
            return InfoArray;
          }
          set
          {
            InfoArray = value;
          }
        }

        public byte[] Item
        {
          get
          {
            return ItemArray;
          }
          set
          {
            ItemArray = value;
          }
        }
    }
}
