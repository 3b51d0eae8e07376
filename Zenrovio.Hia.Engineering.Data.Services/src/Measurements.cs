/*
 * Keys measurements by their own Key, so each key holds at most one entry.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class Measurements : Dictionary<int, Measurement>
    {
        public Measurements()
        {
        }

        public void Add(Measurement measurement)
        {
            // Adding a measurement whose key already exists throws ArgumentException from the
            // dictionary.
            base.Add(measurement.Key, measurement);
        }

        public void Add(int Key, double Value)
        {
            Measurement oMeasurement = new Measurement(Key, Value);
            this.Add(oMeasurement);
        }

        public void Remove(Measurement measurement)
        {
            // Removes whatever entry has this key, even when it is a different Measurement object.
            base.Remove(measurement.Key);
        }
    }
}
