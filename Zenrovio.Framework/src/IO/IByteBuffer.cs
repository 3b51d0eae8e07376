namespace Zenrovio.Framework.IO
{
    /// <summary>
    /// This interface is used to support a structure that can be used to 
    /// read and write a byte based array (buffer).
    /// </summary>
    public interface IByteBuffer
    {
        /// <summary>
        /// The length of the array.
        /// </summary>
        int Length
        {
            // The valid offsets for Read and Write are 0 to Length - 1.
            get;
        }

        /// <summary>
        /// This method is used to extract bytes from a byte array/buffer
        /// and return them to the caller.
        /// </summary>
        /// <param name="startByte">The first offset in the byte array to start extracting bytes.</param>
        /// <param name="length">The length to extract.</param>
        /// <returns>an array of bytes with the region.</returns>
        byte[] Read(int startByte, int length);

        /// <summary>
        /// This method is used to write bytes to a byte array/buffer
        /// </summary>
        /// <param name="sourceData">The byte array that contains the data of interest.</param>
        /// <param name="destinationStartByte">The value in the buffer where the source data
        /// should be copied.</param>
        void Write(byte[] sourceData, int destinationStartByte);
    }
}
