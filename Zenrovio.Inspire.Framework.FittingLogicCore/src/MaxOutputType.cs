namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// An enumerated list of Max Output types available to the fitting.
    /// </summary>
    public enum MaxOutputType
    {
        /// <summary>
        /// No max output type specified. 
        /// </summary>
        None,

        /// <summary>
        /// [High Frequency Max Output is], well...Frequencies that are high in hertz scale and either have much to do with clicks and pops, or just clarity and definition of speech. This is Analog Max Output on an L3* - Note this is NOT Max Full Telephone on Tex.
        /// </summary>
        HighFrequency,

        /// <summary>
        /// The [low frequency max output is], well...Frequencies that are low in hertz scale and have much to do with simulating vibrations in the feel of speech "loss of skull vibration". This is Digital Max Output on an L3*
        /// </summary>
        LowFrequency
    }
}
