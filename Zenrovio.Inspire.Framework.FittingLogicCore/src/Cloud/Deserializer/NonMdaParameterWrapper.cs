using System;

using Zenrovio.Hia.Engineering.Firmware.Memory;

#nullable enable

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud.Deserializer
{
    // This is a deserialization DTO for the serialization format that is supposed to go away in the Next Generation code base so
    // it doesn't follow normal naming conventions for a class and continues to make assumption that we don't need to be flexible/resiliant.

    public class NonMdaParameterWrapper
    {
        // The name of the firmware parameter.
        public string? Name { get; set; }

        // The value of the firmware parameter expressed as a string.
        public string? Value { get; set; }

        // The Memory Type ID of the firmware parameter.
        public MemoryTypeID MemoryTypeId { get; set; }

        // The serialized type of the value of the firmware parameter.
        public string? Type { get; set; }

        // Is the parameter acoustic? Mostly this is an unneeded concern taken care of by how firmware parameters are defined from a firmware definition.
        public bool IsAcoustic { get; set; }
    }
}
