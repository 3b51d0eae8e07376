namespace Zenrovio.Inspire.Framework.WaveForm
{
    /// <summary>
    /// Waveform of an audio file as stored in its .wfm file: for each point along the time axis
    /// the lowest (MinimumData) and highest (MaximumData) sample value, and the lowest and highest
    /// value over the whole file (Minimum, Maximum), which set the vertical range. The default
    /// value, with no arrays, means that no waveform is loaded.
    /// </summary>
    public struct WFMData
    {
        public int Minimum;
        public int Maximum;
        public int[] MinimumData;
        public int[] MaximumData;
    }
}
