namespace Zenrovio.Framework.Serialization
{
    /// <summary>
    /// This is a user-defined method that is used to classify the intent of the 
    /// fieldNumber attribute and then tell the coded input stream where to place it.
    /// </summary>
    /// <param name="fieldNumber">This is the taggednumber of the element in the 
    /// coded input stream.</param>
    /// <param name="stream">This is an instance of a CodedInputStream that has been 
    /// initialized with the appropriate bytes, but not yet read.</param>
    public delegate void DeserializeFieldHandler(int fieldNumber, CodedInputStream stream);
}
