/*
 * Lists model revisions and finds the first one with a given ID.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class ModelRevisions : List<ModelRevision>
    {
        public ModelRevision GetByKey(int ID)
        {
            foreach (ModelRevision oRevision in this)
            {
                if (oRevision.ID == ID)
                {
                    return oRevision;
                }
            }
            // An ID that is not found throws EngineeringException, which the instrument-based
            // GetPartPackages lets propagate.
            throw new EngineeringException("ID not found");
        }
    }
}
