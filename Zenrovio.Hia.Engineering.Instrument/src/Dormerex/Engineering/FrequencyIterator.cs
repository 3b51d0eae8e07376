/*
 * Holds a fixed, ascending table of 83 integer frequency values and lets callers read them by
 * position or walk them in order. The constructor fills the whole table, so both access paths see
 * the same values and nothing changes it afterwards. The indexer is read-only, and enumeration
 * goes straight over the backing array, so items come out boxed as object in index order.
 */
using System.Collections;

namespace Zenrovio.Hia.Engineering
{
	public class FrequencyIterator: IEnumerable
    {
        /// <summary>
        /// Sized and filled only in the constructor, and never reassigned or written after that.
        /// </summary>
        private int[] frequencies;
		public FrequencyIterator()
		{
            // 83 slots, indices 0 through 82: twelve irregular low values at 0 to 11, then 71
            // evenly spaced ones.
            frequencies = new int[83];
            frequencies[0] = 100;
            frequencies[1] = 125;
            frequencies[2] = 200;
            frequencies[3] = 250;
            frequencies[4] = 300;
            frequencies[5] = 400;
            frequencies[6] = 500;
            frequencies[7] = 600;
            frequencies[8] = 700;
            frequencies[9] = 750;
            frequencies[10] = 800;
            frequencies[11] = 900;
            // From index 12 on, each entry is 1000 + (index - 12) * 100; for example index 82
            // gives 1000 + 70 * 100 = 8000, the last value.
            frequencies[12] = 1000;
            frequencies[13] = 1100;
            frequencies[14] = 1200;
            frequencies[15] = 1300;
            frequencies[16] = 1400;
            frequencies[17] = 1500;
            frequencies[18] = 1600;
            frequencies[19] = 1700;
            frequencies[20] = 1800;
            frequencies[21] = 1900;
            frequencies[22] = 2000;
            frequencies[23] = 2100;
            frequencies[24] = 2200;
            frequencies[25] = 2300;
            frequencies[26] = 2400;
            frequencies[27] = 2500;
            frequencies[28] = 2600;
            frequencies[29] = 2700;
            frequencies[30] = 2800;
            frequencies[31] = 2900;
            frequencies[32] = 3000;
            frequencies[33] = 3100;
            frequencies[34] = 3200;
            frequencies[35] = 3300;
            frequencies[36] = 3400;
            frequencies[37] = 3500;
            frequencies[38] = 3600;
            frequencies[39] = 3700;
            frequencies[40] = 3800;
            frequencies[41] = 3900;
            frequencies[42] = 4000;
            frequencies[43] = 4100;
            frequencies[44] = 4200;
            frequencies[45] = 4300;
            frequencies[46] = 4400;
            frequencies[47] = 4500;
            frequencies[48] = 4600;
            frequencies[49] = 4700;
            frequencies[50] = 4800;
            frequencies[51] = 4900;
            frequencies[52] = 5000;
            frequencies[53] = 5100;
            frequencies[54] = 5200;
            frequencies[55] = 5300;
            frequencies[56] = 5400;
            frequencies[57] = 5500;
            frequencies[58] = 5600;
            frequencies[59] = 5700;
            frequencies[60] = 5800;
            frequencies[61] = 5900;
            frequencies[62] = 6000;
            frequencies[63] = 6100;
            frequencies[64] = 6200;
            frequencies[65] = 6300;
            frequencies[66] = 6400;
            frequencies[67] = 6500;
            frequencies[68] = 6600;
            frequencies[69] = 6700;
            frequencies[70] = 6800;
            frequencies[71] = 6900;
            frequencies[72] = 7000;
            frequencies[73] = 7100;
            frequencies[74] = 7200;
            frequencies[75] = 7300;
            frequencies[76] = 7400;
            frequencies[77] = 7500;
            frequencies[78] = 7600;
            frequencies[79] = 7700;
            frequencies[80] = 7800;
            frequencies[81] = 7900;
            frequencies[82] = 8000;
        }
        /// <summary>
        /// Returns the table entry directly; an index below 0 or above 82 makes the array throw
        /// IndexOutOfRangeException.
        /// </summary>
        public int this[int index]
        {
            get { return frequencies[index]; }
        }

        /// <summary>
        /// Uses the array's own non-generic enumerator, so a foreach over this object gets values
        /// 100, 125, 200 and so on up to 8000.
        /// </summary>
        public IEnumerator GetEnumerator() 
        {
			return frequencies.GetEnumerator();
		}

	}
}
