namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    /// <summary>
    /// Enum representing which part of the serialized object we're going to
    /// deserialize.
    /// </summary>
    public enum DeserializationType
    {
        /// <summary>
        /// The numeric order is meaningful and is compared with &gt;= and &lt;= in NoahSerializer.
        /// </summary>
        Token,
        Info,
        Item,
        Debug
    }

}
