using System;
using System.Collections.Generic;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Model curves of one memory at the model's soft, average and loud input levels and its
    /// headroom level. The offset-free set, built only when automatic acclimatization curves are
    /// wanted, is calculated with the model's acclimatization offsets switched off for the call.
    /// </summary>
    public abstract class ModelResponseCurves : MainstayModelCurves, IModelCurves
    {
        protected ModelResponseCurves( IAudiologyInstrument ai, int memoryIndex, AudiologyModelCalculationType calculationType )
            : base( ai )
        {
            Model model = ai.Model;
            int[] inputLevels = { model.SoftInputLevel, model.AverageInputLevel, model.LoudInputLevel, model.HeadRoomInputLevel };

            CurveCalculations = new ModelCalculation( model, calculationType, ModelConsumerType.Manual, memoryIndex, inputLevels ).Calculate();

            if( NeedsAutoAccCurves() )
            {
                Func<float[]> offsets = model.GetAutoAccOffsets;
                model.GetAutoAccOffsets = null;
                try
                {
                    CurveCalculations_IgnoreAutoAccOffsets = new ModelCalculation( model, calculationType, ModelConsumerType.Manual, memoryIndex, inputLevels ).Calculate();
                }
                finally
                {
                    model.GetAutoAccOffsets = offsets;
                }
            }
        }
    }

    /// <summary>
    /// Acoustic output curves of one memory.
    /// </summary>
    public class ModelOutputCurves : ModelResponseCurves
    {
        public ModelOutputCurves( IAudiologyInstrument ai, int memoryIndex )
            : base( ai, memoryIndex, AudiologyModelCalculationType.AcousticOutput )
        {
        }
    }

    /// <summary>
    /// Acoustic gain curves of one memory.
    /// </summary>
    public class ModelGainCurves : ModelResponseCurves
    {
        public ModelGainCurves( IAudiologyInstrument ai, int memoryIndex )
            : base( ai, memoryIndex, AudiologyModelCalculationType.AcousticGain )
        {
        }
    }
}
