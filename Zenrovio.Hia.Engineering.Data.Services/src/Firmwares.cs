/*
 * Lists firmware items and returns the first whose ID matches, scanning in order.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class Firmwares : List<Firmware>
    {
        public Firmware GetByKey(int ID)
        {
            int i;
            for (i = 0; i < this.Count; i++)
            {
                if (this[i].ID == ID)
                {
                    return this[i];
                }
            }
            // A missing ID, including on an empty list, throws EngineeringException.
            throw new EngineeringException("ID not found");
        }
    }
}
