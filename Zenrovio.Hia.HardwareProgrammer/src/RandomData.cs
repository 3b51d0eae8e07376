using System;
using System.Threading;

namespace Zenrovio.Hia.HardwareProgrammer
{
    public class RandomData : Random
    {
        /// <summary>
        /// The field is per instance, so each RandomData keeps its own generator.
        /// </summary>
        private Random r;

        public RandomData() : base()
        {
            r = new Random(this.GenerateSeed());
        }

        public RandomData(int Seed) : base(Seed)
        {
            r = new Random(Seed);
        }

        /// <summary>
        /// Only NextBytes is forwarded to the instance's own generator; Next and NextDouble use the
        /// base Random instance.
        /// </summary>
        public override void NextBytes(byte[] buffer)
        {
            r.NextBytes(buffer);
        }

        private int GenerateSeed()
        {
            long Ticks1, Ticks2;
            Ticks1 = DateTime.Now.Ticks;
            Thread.Sleep(1);
            Ticks2 = DateTime.Now.Ticks;

            // XOR of two readings about 1 ms apart keeps mainly their low differing bits, e.g.
            // 1000 ^ 11000 = 10000 before the cast to int.
            return (int)(Ticks1 ^ Ticks2);
        }
    }
}
