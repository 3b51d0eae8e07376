namespace Zenrovio.Framework.Serialization
{
    /// <summary>
    /// Generic list of events that are of interest in the utilization of 
    /// a serialization library.
    /// </summary>
    public interface IGpbSerializable
    {
        /// <summary>
        /// Compute the number of bytes that would be needed to encode this message.
        /// </summary>
        /// <returns>Int32</returns>
        int ComputeSize();

        /// <summary>
        /// This method is used to serialize the content to a specified Stream. 
        /// This method is used to maintain object hierarchies during serialization, where
        /// this object might "own" a set of other GPB based objects, where it requires
        /// no knowledge of the GPB serialization for the objects that are owned.
        /// </summary>
        /// <param name="stream">The stream on which to serialize</param>
        void Serialize(CodedOutputStream stream);

        /// <summary>
        /// This method is a user-defined methodology for deserialization of a tagged message within
        /// the stream.
        /// </summary>
        /// <param name="fieldNumber">The field number as defined by the ProtoBuf specification.</param>
        /// <param name="stream">A Coded Input Stream that has been initialized for reading</param>
        void DeserializeField(int fieldNumber, CodedInputStream stream);

        /// <summary>
        /// This method is a user-defined method that is called before a serialization stream
        /// is processed. Objects use this event to initialize their state before serialization.
        /// </summary>
        /// <param name="stream">A Coded Input Stream that has been initialized for reading</param>
        void BeginDeserialize(CodedInputStream stream);

        /// <summary>
        /// This method is a user-defined method that is called after all the members of the object
        /// have been deserialized from a stream.  This method is used to allow the object to do any 
        /// fix-up or post-deserialization processing.
        /// </summary>
        void EndDeserialize();
    }
}
