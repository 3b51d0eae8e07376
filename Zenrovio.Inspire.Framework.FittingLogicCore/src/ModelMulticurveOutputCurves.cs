/*
 * Multicurve output variant: for each editable memory, the base class asks this override for that
 * memory's manual acoustic output at the given level.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class ModelMulticurveOutputCurves : MulticurveCurves, IModelCurves
    {
        public ModelMulticurveOutputCurves( FittingInstrument fi, double multicurveLevel ) : base( fi, multicurveLevel )
        {
        }

        protected override Curve GetCurveForMemory( IAudiologyInstrument ai, double multicurveLevel, int memoryIndex )
        {
            // Music memories of this kind yield an empty curve rather than model output.
            if( ai.GetMemory( memoryIndex ).IsMusicMECOMemory() )
            {
                return new Curve();
            }
            return ai.Model.GetAcousticOutput( memoryIndex, ModelConsumerType.Manual, multicurveLevel );
        }
    }
}
