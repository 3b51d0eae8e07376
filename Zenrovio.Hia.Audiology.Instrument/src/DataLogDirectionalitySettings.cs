using System;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Contains calculations for the percentage of Omni mode bathing and percentage of Directional 
    /// mode bathing.
    /// </summary>
    public class DataLogDirectionalitySettings
    {
        public DataLogDirectionalitySettings(double omniPercentage, double dirPercentage, IAudiologyInstrument instrument, int memoryIndex)
        {
            // Fractions are scaled to whole percents; 0.254 gives 25.
            int omniPercentageTimesOneHundred = Convert.ToInt32(omniPercentage * 100);
            int dirPercentageTimesOneHundred = Convert.ToInt32(dirPercentage * 100);

            // Omni and Directional are set here, and the code that follows is skipped.
            if (omniPercentageTimesOneHundred == 0 && dirPercentageTimesOneHundred == 0)
            {
                Omni = 0;
                Directional = 0;
                return;
            }
            // directional is supported, is circuit support, it is not fixed.
            bool showDirectionality = instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Directional) && instrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directional) && !instrument.IsFixedDirectional;
            // directionality is not supported
            if (!showDirectionality)
            {
                Omni = 100;
                Directional = 0;
                return;
            }
            // option base on the position. 
            switch (instrument.GetMemory(memoryIndex).Adjustments["Directionality"].Position)
            {
                // if adaptive or omni we have to check the model fixed directionality. 
                case (int)Directionality.Adaptive:
                // Livio families report all omni for adaptive and omni modes.
                case (int)Directionality.Omni:
                    //Lucitobase's adaptive is actually be considered as omni only since there is no Directional mdoe for such device.
                    //so here omni is removed to make the result correct because though removing it doesn't affect the total percentage.
                    //it may be confusing to see two omini levels.
                    //And here adaptive has to be handled on the device for arrow and live direction disabling.
                    if (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.LivioFamilyGroup ||
                        instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.LivioAIFamilyGroup)
                    {
                        Omni = 100;
                        Directional = 0;
                        break;
                    }

                    Omni = omniPercentageTimesOneHundred;
                    Directional = dirPercentageTimesOneHundred;
                    break;
                // if directional assign 100% directional. 
                case (int)Directionality.Directional:
                    Omni = 0;
                    Directional = 100;
                    break;

                // if decity assign the percentages. 
                case (int)Directionality.Decity:
                    Omni = omniPercentageTimesOneHundred;
                    Directional = dirPercentageTimesOneHundred;
                    break;

                // throws an exception if it does not meet the ones from above. 
                default:
                    // Any other position throws.
                    throw new ArgumentException("Unsupported 'Directionality' adjustment position: " + instrument.GetMemory(memoryIndex).Adjustments["Directionality"].Position);
            }
        }

        /// <summary>
        /// Percentage of omni mode during bathing time.
        /// </summary>
        public virtual int Omni { get; protected set; }

        /// <summary>
        /// Percentage of directional mode during bathing time.
        /// </summary>
        public virtual int Directional { get; protected set; }
    }
}
