/*
 * Holds an info byte block and an item byte block as a serializable value type; each property
 * reads or writes its backing array reference directly, with no copying or checks.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    [Serializable]
    public struct BinaryData
    {
        /// <summary>
        /// In a default instance both arrays are null until they are assigned.
        /// </summary>
        private Byte[] InfoArray;
        private Byte[] ItemArray;

        public Byte[] Info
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

        public Byte[] Item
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
