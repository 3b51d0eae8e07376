namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    /// <summary>
    /// used for deserializaton, indicates what type of fragment to look for in a file
    /// </summary>
    public enum DeserializationType
    {
        Token,
        Info,
        Item,
        /// <summary>
        /// Debug captures the raw outer XML of the first element instead of objects.
        /// </summary>
        Debug,
    }

}
