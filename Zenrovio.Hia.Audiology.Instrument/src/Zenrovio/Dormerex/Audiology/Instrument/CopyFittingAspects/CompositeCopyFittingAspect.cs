/*
 * Treats a group of copy-fitting aspects as one. Snapshot and restore calls go to each component
 * in the order the constructor received them, and the excluded-parameter lists of all components
 * are merged into one list.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects
{
    public class CompositeCopyFittingAspect : CopyFittingMementoAspect
    {
        private List<CopyFittingMementoAspect> components = new List<CopyFittingMementoAspect>();

        public CompositeCopyFittingAspect(params CopyFittingMementoAspect[] components)
        {
            // The array is copied into a new list, which replaces the field initializer's list, so
            // later changes to the caller's array have no effect. With no arguments, every call
            // does nothing and GetExcludedParameters returns an empty list.
            this.components = new List<CopyFittingMementoAspect>(components);
        }

        public override void TakePreCopySnapshot(IAudiologyInstrument sourceInstrument)
        {
            foreach (CopyFittingMementoAspect component in components)
            {
                component.TakePreCopySnapshot(sourceInstrument);
            }
        }

        public override void RestoreSnapshotData()
        {
            foreach (CopyFittingMementoAspect component in components)
            {
                component.RestoreSnapshotData();
            }
        }

        public override List<ParamIdentifier> GetExcludedParameters()
        {
            var excluded = new List<ParamIdentifier>();
            foreach (CopyFittingMementoAspect component in components)
            {
                excluded.AddRange(component.GetExcludedParameters());
            }
            // Distinct drops a parameter that several components exclude. It compares them with
            // ParamIdentifier's own equality.
            return excluded.Distinct().ToList();
        }
    }
}
