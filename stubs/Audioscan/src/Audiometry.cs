// Stand-in for the Audioscan SDK's audiometry types, which no registry serves: an audiogram holds the points it is given.
using System.Collections.Generic;
using Audioscan.Common;

namespace Audioscan.Audiometry
{
    public class Audiogram
    {
        /// <summary>The audiometric frequencies an audiogram is given at.</summary>
        public static readonly IList<Frequency> FREQUENCIES = new[]
        {
            new Frequency(250), new Frequency(500), new Frequency(750), new Frequency(1000), new Frequency(1500),
            new Frequency(2000), new Frequency(3000), new Frequency(4000), new Frequency(6000), new Frequency(8000)
        };

        public Audiogram(List<IPoint> points)
        {
            this.points = points;
        }

        public List<IPoint> points { get; }
    }
}
