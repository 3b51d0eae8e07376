namespace Zenrovio.Framework.IO
{
    public partial struct BitMaskFieldDefinition
    {
        /// <summary>
        /// The same field given with unsigned byte position and length and a byte bit index.
        /// </summary>
        public BitMaskFieldDefinition(string name, uint startByte, byte mostSignificantBitIndex, uint bitLength)
            : this(name, (int)startByte, mostSignificantBitIndex, (int)bitLength)
        {
        }
    }
}
