namespace Zenrovio.Framework.IO
{
    /// <summary>
    /// This structure is provided as a convenience for defining fields in a BitMaskField so that they cannot be
    /// modified. This would be statically defined in a class, and only be modifiable by copy.
    /// </summary>
    public partial struct BitMaskFieldDefinition
    {
        /// <summary>
        /// Immutable field description meant to be declared statically and copied into
        /// BitMaskField.
        /// </summary>
        public readonly string Name;
        public readonly int StartByte;
        /// <summary>
        /// Bit index within the start byte where 7 is the leftmost bit; BitMaskField turns it into
        /// 7 - index.
        /// </summary>
        public readonly int MostSignificantBitIndex;
        public readonly int BitLength;

        public BitMaskFieldDefinition(string name, int startByte, int mostSignificantBitIndex, int bitLength)
            : this()
        {
            this.Name = name;
            this.StartByte = startByte;
            this.MostSignificantBitIndex = mostSignificantBitIndex;
            this.BitLength = bitLength;
        }
    }
}
