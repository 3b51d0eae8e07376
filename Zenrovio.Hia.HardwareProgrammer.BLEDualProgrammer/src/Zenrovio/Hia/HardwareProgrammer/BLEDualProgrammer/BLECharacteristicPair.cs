namespace Zenrovio.Hia.HardwareProgrammer.BLEDualProgrammer
{
    /// <summary>
    /// Pair of characteristic identifiers used by the SSI channel
    /// </summary>
    public class BLECharacteristicPair
    {
        /// <summary>
        /// Both identifiers are fixed at construction; the pair cannot be changed afterwards.
        /// </summary>
        public readonly ushort NextUID;

        public readonly ushort LastUID;

        public BLECharacteristicPair(ushort next, ushort last)
        {
            this.NextUID = next;
            this.LastUID = last;
        }
    }
}
