namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    /// <summary>
    /// A series of double values indexed by <see cref="Broadband24"/> channels.
    /// </summary>
    public sealed class Broadband24StimulusDouble
    {
        /// <summary>
        /// Values are stored by the integer value of each channel.
        /// </summary>
        internal readonly double[] Data;

        /// <summary>
        /// Default constructor: all channels == 0.0.
        /// </summary>
        public Broadband24StimulusDouble()
        {
            Data = new double[Enumerator<Broadband24>.Length];
        }

        /// <summary>
        /// Returns the value associated with the supplied channel.
        /// </summary>
        public double this[int index]
        {
            get { return Data[index]; }
            set { Data[index] = value; }
        }
    }
}
