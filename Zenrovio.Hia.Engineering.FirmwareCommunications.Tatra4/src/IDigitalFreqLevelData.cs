namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
    /// <summary>
    /// Structure in sweep block 2 for digital sweeps
    /// </summary>
    public interface IDigitalFreqLevelData
    {
        /// <summary>
        /// Values of one sweep step as read from the second sweep block.
        /// </summary>
        int Alpha { get; }
        int State1 { get; }
        int Amplitude { get; }
        byte RewindFlag { get; }
    }
}
