namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Group (channel) indexes of firmware parameters. A parameter that is not per channel is read
    /// and written at index 0, as the engineering instrument's channel-less GetParamValue does; the
    /// per-ear groups of the acoustic limits start at index 1.
    /// </summary>
    public static class GroupIndex
    {
        public const int None = 0;
        public const int Ear1 = 1;
    }
}
