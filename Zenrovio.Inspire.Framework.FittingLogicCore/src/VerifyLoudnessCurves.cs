/*
 * Holds three manual acoustic-output curves for one memory, computed once in the constructor at
 * input levels 50 and 90 and at the model's headroom input level, then exposed as read-only
 * fields.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class VerifyLoudnessCurves : IModelCurves
    {
        public readonly Curve FiftyCurve;
        public readonly Curve NinetyCurve;
        public readonly Curve MaxCurve;

        public VerifyLoudnessCurves( IAudiologyInstrument ai, int memoryIndex )
        {
            FiftyCurve  = ai.Model.GetAcousticOutput( memoryIndex, ModelConsumerType.Manual, 50 );
            NinetyCurve = ai.Model.GetAcousticOutput( memoryIndex, ModelConsumerType.Manual, 90 );
            MaxCurve    = ai.Model.GetAcousticOutput( memoryIndex, ModelConsumerType.Manual, (double)ai.Model.HeadRoomInputLevel );
        }
    }
}
