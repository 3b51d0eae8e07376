/*
 * Plain list of measurement sets with no lookup helpers of its own.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class MeasurementSets : List<MeasurementSet>
    {
        public MeasurementSets()
        {
        }
    }
}
