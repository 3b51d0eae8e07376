/*
 * A serializable dictionary that maps each parameter name to a pair of double arrays.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class CloudParameterFootprint : Dictionary<string, Tuple<double[], double[]>>
    {
        public CloudParameterFootprint()
        { }

        /// <summary>
        /// Dictionary implements ISerializable, so formatter-based deserialization of this subclass
        /// needs this protected constructor to pass the stored data to the base.
        /// </summary>
        protected CloudParameterFootprint(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
