namespace Zenrovio.Hia.Audiology.Instrument.BatteryHealthService
{
    /// <summary>
    /// Fixed values, and should not be renamed for things to work. It's ok to add new values, but due to the way the text is being looked up, keep the text for the old one intact and
    /// just add new identifiers.
    /// </summary>
    public enum BatteryHealthDiagnosis
    {
        /// <summary>
        /// Unknown is zero and is the default for unset values.
        /// </summary>
        Unknown = 0,
        EnoughData = 1, //Grants access to the battery diagnostics UI "Learn More" page
        NotSupported = 2, //Grants access to the battery diagnostics UI "Learn More" page
        /// <summary>
        /// Only this value keeps the "Learn More" page hidden; the numbers are fixed because text
        /// lookup depends on them.
        /// </summary>
        NotEnoughData = 3//does not grant access to the battery diagnostics UI "Learn More" page
    }
}
