using Zenrovio.Hia.Engineering.Instrument.Model.Common;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Reads a model data curve (frequency in Hz to value) as the stimulus the accelerated models
    /// calculate with: 100 Hz bands from 100 Hz, 80 of them up to 8 kHz or 100 up to 10 kHz.
    /// </summary>
    public static class ModelDataExtensions
    {
        public static Broadband80Stimulus GetValues(this ModelData modelData, ModelDataComponent modelDataComponent)
        {
            return modelData.GetValueSet(modelDataComponent).ToBroadband80Stimulus();
        }

        public static Broadband80Stimulus GetValues(this EngineeringInstrument instrument, ModelDataComponent modelDataComponent)
        {
            return instrument.Model.ModelData.GetValues(modelDataComponent);
        }

        public static Broadband100Stimulus GetBroadband100Values(this ModelData modelData, ModelDataComponent modelDataComponent)
        {
            return modelData.GetValueSet(modelDataComponent).ToBroadband100Stimulus();
        }

        public static Broadband100Stimulus GetBroadband100Values(this EngineeringInstrument instrument, ModelDataComponent modelDataComponent)
        {
            return instrument.Model.ModelData.GetBroadband100Values(modelDataComponent);
        }
    }
}
