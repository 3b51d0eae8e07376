/*
 * Lists firmware revisions and returns the first whose ID matches, scanning in order.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class FirmwareRevisions : List<FirmwareRevision>
    {
        public FirmwareRevision GetByKey(int ID)
        {
            int i;
            for (i = 0; i < this.Count; i++)
            {
                if (this[i].ID == ID)
                {
                    return this[i];
                }
            }
            // A missing ID throws EngineeringException, so the method never returns null.
            throw new EngineeringException("ID not found");
        }
    }
}
