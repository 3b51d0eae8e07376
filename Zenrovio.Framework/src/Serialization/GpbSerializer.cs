namespace Zenrovio.Framework.Serialization
{
    /// <summary>
    /// Turns an <see cref="IGpbSerializable"/> object into the bytes of its fields and reads such
    /// bytes back into an object, over <see cref="CodedOutputStream"/> and <see cref="CodedInputStream"/>.
    /// </summary>
    public static class GpbSerializer
    {
        /// <summary>
        /// Returns the object's fields as written by its Serialize method, ComputeSize bytes long.
        /// </summary>
        public static byte[] Serialize(IGpbSerializable value)
        {
            byte[] buffer = new byte[value.ComputeSize()];
            value.Serialize(CodedOutputStream.CreateInstance(buffer));
            return buffer;
        }

        /// <summary>
        /// Reads the fields in the data into the given object, then lets it finish its deserialization.
        /// </summary>
        public static void Deserialize(byte[] data, IGpbSerializable value)
        {
            value.BeginDeserialize(CodedInputStream.CreateInstance(data));
            value.EndDeserialize();
        }
    }
}
