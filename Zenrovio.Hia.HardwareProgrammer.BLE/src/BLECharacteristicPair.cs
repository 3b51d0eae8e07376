namespace Zenrovio.Hia.HardwareProgrammer.BLEProgrammer
{
    /// <summary>
    /// Represents the firsdt (LastUUID) and second (NextUUID) characteristic
    /// that a message will be written to while being sent out via BLE
    /// </summary>
    public class BLECharacteristicPair
    {
        /// <summary>
        /// The UUID of the characteristic that the next message will be written to.
        /// </summary>
        public readonly byte[] NextUUID;

        /// <summary>
        /// The UUID of the previous characteristic message was written to.
        /// </summary>
        public readonly byte[] LastUUID;

        /// <summary>
        /// Describes pair of characteristics
        /// </summary>
        /// <param name="next">The UUID of the next characteristic</param>
        /// <param name="last">The UUID of the last characteristic</param>
        public BLECharacteristicPair(byte[] next, byte[] last)
        {
            // The arrays are stored by reference, so changes the caller makes to them afterwards
            // show through NextUUID and LastUUID.
            NextUUID = next;
            LastUUID = last;
        }
    }
}
