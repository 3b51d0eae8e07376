/*
 * Fixed field layouts for a version-16 engineering identity buffer; the identity base class reads
 * ReleaseVersion and DevelopmentVersion through these to pick a concrete type, rereading a value
 * below 16 through a narrower field.
 */
using Zenrovio.Framework.IO;

namespace Zenrovio.Hia.Engineering.Instrument {
    public static class MdaDefinitionsEngineeringIdentityV16 {

        public static readonly BitMaskFieldDefinition ManufacturerId = new BitMaskFieldDefinition("ManufacturerId", (uint)0, (byte)7, 16U);

        public static readonly BitMaskFieldDefinition ShellCode = new BitMaskFieldDefinition("ShellCode", (uint)2, (byte)7, 8U);

        /// <summary>
        /// Bytes 3 and 4 hold the two versions as full 8-bit values here.
        /// </summary>
        public static readonly BitMaskFieldDefinition DevelopmentVersion = new BitMaskFieldDefinition("DevelopmentVersion", (uint)3, (byte)7, 8U);

        public static readonly BitMaskFieldDefinition ReleaseVersion = new BitMaskFieldDefinition("ReleaseVersion", (uint)4, (byte)7, 8U);

        public static readonly BitMaskFieldDefinition EngineeringInstrumentId = new BitMaskFieldDefinition("EngineeringInstrumentId", (uint)5, (byte)7, 16U);

        public static readonly BitMaskFieldDefinition HardwareConfiguration = new BitMaskFieldDefinition("HardwareConfiguration", (uint)7, (byte)7, 16U);

        /// <summary>
        /// Each start byte plus the previous bit length over 8 gives the next start, for example
        /// byte 9 plus 32 bits gives PartB at byte 13.
        /// </summary>
        public static readonly BitMaskFieldDefinition HybridIdPartA = new BitMaskFieldDefinition("HybridIdPartA", (uint)9, (byte)7, 32U);

        public static readonly BitMaskFieldDefinition HybridIdPartB = new BitMaskFieldDefinition("HybridIdPartB", (uint)13, (byte)7, 32U);

        public static readonly BitMaskFieldDefinition HybridIdPartC = new BitMaskFieldDefinition("HybridIdPartC", (uint)17, (byte)7, 16U);
    }
}
