using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Acoustic gain curves of one memory for a given input stimulus, coupler and view mode (the fine-tuning
    /// tables' and the graph's debug read-outs). The model is switched to them without model events for the
    /// calculation and put back afterwards. The curves hold the model's frequencies; Frequencies names the
    /// ones the caller reads (null: all).
    /// </summary>
    public class Sinusoid2CCModelGainCurves : MainstayModelCurves
    {
        public Sinusoid2CCModelGainCurves(IAudiologyInstrument ai, int memoryIndex, InputStimulus inputStimulus, Coupler coupler, ViewMode viewMode, int[] frequencies)
            : base(ai)
        {
            Frequencies = frequencies;

            Model model = ai.Model;
            InputStimulus savedInputStimulus = model.InputStimulus;
            Coupler savedCoupler = model.Coupler;
            ViewMode savedViewMode = model.ViewMode;
            model.SetInputStimulusWithOutEvents(inputStimulus);
            model.SetCouplerWithOutEvents(coupler);
            model.SetViewModeWithNoEvents(viewMode);
            try
            {
                int[] inputLevels = { model.SoftInputLevel, model.AverageInputLevel, model.LoudInputLevel, model.HeadRoomInputLevel };
                CurveCalculations = new ModelCalculation(model, AudiologyModelCalculationType.AcousticGain, ModelConsumerType.Manual, memoryIndex, inputLevels).Calculate();
            }
            finally
            {
                model.SetViewModeWithNoEvents(savedViewMode);
                model.SetCouplerWithOutEvents(savedCoupler);
                model.SetInputStimulusWithOutEvents(savedInputStimulus);
            }
        }

        public int[] Frequencies { get; private set; }
    }
}
