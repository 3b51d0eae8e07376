using System;

namespace BLEInterfaces
{
    /// <summary>
    /// One characteristic of a connected aid, named by its UUID, with the value read from or to
    /// be written to it. A connection fills _data on a read and takes it on a write.
    /// </summary>
    public class BLECharacteristic<T>
    {
        /// <summary>
        /// The value as an object so that a connection can store the raw bytes it read.
        /// </summary>
        public object _data;

        public BLECharacteristic(BLEUUID guid)
        {
            GUID = guid;
        }

        public BLEUUID GUID { get; private set; }

        /// <summary>
        /// default(T) while nothing has been read or set.
        /// </summary>
        public T Data
        {
            get { return _data == null ? default(T) : (T)_data; }
            set { _data = value; }
        }

        public Type GetCharacteristicType()
        {
            return typeof(T);
        }
    }
}
