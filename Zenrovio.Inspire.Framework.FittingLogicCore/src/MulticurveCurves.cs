/*
 * Dictionary from memory index to one curve per editable memory, all at a single input level. The
 * level is verified first, then each memory's curve comes from the derived class.
 */
using System.Collections.Generic;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public abstract class MulticurveCurves : Dictionary<int, Curve>
    {
        protected abstract Curve GetCurveForMemory( IAudiologyInstrument ai, double multicurveLevel, int memoryIndex );

        public MulticurveCurves( FittingInstrument fi, double multicurveLevel )
        {
            CommonFittingDataFunctions.VerifyInputLevel( multicurveLevel );

            foreach( IMemory memory in fi.GetAllEditableMemories() )
            {
                // Add throws on a repeated memory index. The override runs before the derived
                // constructor body, so it must not rely on derived fields.
                base.Add( memory.MemoryIndex, GetCurveForMemory( fi.Instrument, multicurveLevel, memory.MemoryIndex ) );
            }
        }
    }
}
