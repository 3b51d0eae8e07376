/*
 * Exception raised when manufacturing parameters do not fit a firmware definition. It offers the
 * usual four constructors, and the parameterless one supplies a default message.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [Serializable]
    public class ManufacturingSettingsNotCompatible : AudiologyException
    {
        public ManufacturingSettingsNotCompatible()
            : base("The manufacturing parameters are not compatible with this firmware definition.")
        {
        }

        public ManufacturingSettingsNotCompatible(string message)
            : base(message)
        {
        }

        public ManufacturingSettingsNotCompatible(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Lets the [Serializable] exception be rebuilt from SerializationInfo by passing it on to
        /// AudiologyException.
        /// </summary>
        public ManufacturingSettingsNotCompatible(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
