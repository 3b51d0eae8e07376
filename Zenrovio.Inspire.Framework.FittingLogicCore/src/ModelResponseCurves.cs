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
            Calculate( ai, memoryIndex, calculationType );
        }

        /// <summary>
        /// Curves for the given input stimulus and coupler: the model is switched to them without
        /// model events for the calculation and put back afterwards.
        /// </summary>
        protected ModelResponseCurves( IAudiologyInstrument ai, int memoryIndex, AudiologyModelCalculationType calculationType, InputStimulus inputStimulus, Coupler coupler )
            : base( ai )
        {
            Model model = ai.Model;
            InputStimulus savedInputStimulus = model.InputStimulus;
            Coupler savedCoupler = model.Coupler;
            model.SetInputStimulusWithOutEvents( inputStimulus );
            model.SetCouplerWithOutEvents( coupler );
            try
            {
                Calculate( ai, memoryIndex, calculationType );
            }
            finally
            {
                model.SetCouplerWithOutEvents( savedCoupler );
                model.SetInputStimulusWithOutEvents( savedInputStimulus );
            }
        }

        private void Calculate( IAudiologyInstrument ai, int memoryIndex, AudiologyModelCalculationType calculationType )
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

        public ModelOutputCurves( IAudiologyInstrument ai, int memoryIndex, InputStimulus inputStimulus, Coupler coupler )
            : base( ai, memoryIndex, AudiologyModelCalculationType.AcousticOutput, inputStimulus, coupler )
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

        public ModelGainCurves( IAudiologyInstrument ai, int memoryIndex, InputStimulus inputStimulus, Coupler coupler )
            : base( ai, memoryIndex, AudiologyModelCalculationType.AcousticGain, inputStimulus, coupler )
        {
        }
    }
}
