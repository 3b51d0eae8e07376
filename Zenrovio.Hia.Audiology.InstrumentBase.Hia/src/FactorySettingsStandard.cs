/*
 * Turns gains down after a factory reset. The restore step changes nothing. Afterwards every
 * memory is shifted so that the first memory's average soft-input gain lands at 15, except on two
 * catalogs that are not wireless, and on instruments that allow target algorithms.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class FactorySettingsStandard : IFactorySettings
    {
        public void RestoreFactorySettings(IAudiologyInstrument ai)
        {
        }

        public void SetGainsAfterRestoringFactorySettings(IAudiologyInstrument ai)
        {
            Catalog catalog = ai.Definition.Catalog;        
            if (catalog != Catalog.WT8_NoWireless && catalog != Catalog.MT8_NoWireless)
            {
                SetStandardAidToTurnedDownGain(ai);
            }
        }
        
        private void SetStandardAidToTurnedDownGain(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AllowTargetAlgorithms))
                return;
            
            var curve = ai.Model.GetAcousticGain(0, ModelConsumerType.SufficiencyOutputMap, ai.Model.SoftInputLevel);

            // Example: if the average of the curve is 25, then gainToRemove is -10 and all
            // memories drop 10. If the average is 10, the offset is +5 and gain rises.
            double avgGain = curve.Values.Average();
            double gainToRemove = 15d - avgGain;

            // One offset, measured on memory 0, is applied to every memory. The cast throws if ai
            // is not an HIAInstrument.
            for (int memNum = 0; memNum < ai.Memories.Count; ++memNum)
                ((HIAInstrument)ai).SetdBGainInMemory(memNum, gainToRemove);
        }
    }
}
