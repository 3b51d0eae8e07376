/*
 * Lists part types and finds one by ID with a front-to-back scan that returns the first match.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class DSPartTypes : List<DSPartType>
    {
        public DSPartType GetByKey(int ID)
        {
            int i;
            for (i = 0; i < this.Count; i++)
            {
                if (this[i].ID == ID)
                {
                    return this[i];
                }
            }
            // An absent ID, or an empty list, raises EngineeringException instead of returning
            // null.
            throw new EngineeringException("ID not found");
        }
    }
}
