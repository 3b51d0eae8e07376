using System;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Communications
{
    public partial class RealEarMeasurementException
    {
        /// <summary>
        /// Names the ear whose measurement failed, as the other measurement exceptions do.
        /// </summary>
        public RealEarMeasurementException( Side side, string message, Exception inner )
            : base( side, message, inner )
        {
        }
    }
}
