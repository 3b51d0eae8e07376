using System;
using System.Globalization;
using System.Text;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    public partial class Vecfun
    {
        /// <summary>
        /// The values separated by ", " (the same form the model stimuli give), in the invariant
        /// culture.
        /// </summary>
        public override string ToString()
        {
            return ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The values separated by ", ", each formatted by formatProvider.
        /// </summary>
        public string ToString(IFormatProvider formatProvider)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < array.Length; i++)
            {
                builder.AppendFormat(formatProvider, i == 0 ? "{0}" : ", {0}", array[i]);
            }
            return builder.ToString();
        }
    }
}
