/*
 * Lists parts and looks one up by ID, scanning from the front and stopping at the first match.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class DSParts : List<DSPart>
    {
        public DSParts()
        {
        }

        public DSPart GetByKey(int ID)
        {
            int i;
            DSPart rDSPart = null;
            for (i = 0; i < this.Count;i++)
            {
                if (this[i].ID == ID)
                {
                    rDSPart = this[i];
                    break;
                }
            }
            // Reaching here with null means no element matched, so the lookup never returns null
            // and the caller gets EngineeringException instead.
            if (rDSPart == null)
            {
                throw new EngineeringException("ID not found");
            }

            return rDSPart;
        }
    }
}
