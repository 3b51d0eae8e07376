/*
 * Immutable carrier for one side's receiver change, set once in the constructor through readonly
 * fields: the instrument's product name, the current and target matrix, the session instrument,
 * and the destination receiver type and acoustic option.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters
{
    public class ReceiverChangeData
    {
        public readonly string InstrumentProductName;
        public readonly Matrix CurrentMatrix;
        public readonly Matrix UpdateMatrix;
        public readonly IAudiologyInstrument SessionInstrument;
        public readonly RICReceiverTypeEnum DestRicReceiverType;
        /// <summary>
        /// The constructor lets this default to null, but ReceiverGainChangeRetainSettingsProxy
        /// reads its Vent, AcousticPlumbingItem, EarpieceType and EarbudType directly, so data
        /// handed to that proxy must have it set.
        /// </summary>
        public readonly IAcousticOption DestAcousticOption;

        public ReceiverChangeData(
            string instrumentProductName,
            Matrix currentMatrix,
            Matrix updateMatrix,
            IAudiologyInstrument sessionInstrument,
            RICReceiverTypeEnum destRicReceiverType, 
            IAcousticOption destAcousticOption = null)
        {
            InstrumentProductName = instrumentProductName;
            CurrentMatrix = currentMatrix;
            UpdateMatrix = updateMatrix;
            SessionInstrument = sessionInstrument;       
            DestRicReceiverType = destRicReceiverType;
            DestAcousticOption = destAcousticOption;
        }
    }
}
