using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Indicators
{
    public static class FaradayIndicatorHelpers
    {
        ///<summary>
        /// Adds Home Indicator to Indicator Manager collection from instrument if instrument has the associated indicator
        ///</summary>
        ///<param name="ai">Audiology instrument with the indicator</param>
        public static void AddVCHomeIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            var IID = IndicatorID.VCProgrammed;
            if (ai.Adjustments["VolumeControlBeepTonesEnabled"] != null)
            {

                ai.IndicatorMgr.Indicators.Add(IID, new FaradayVolumeControlHomeIndicator(
                        enable: ai.Adjustments["VolumeControlBeepTonesEnabled"],
                        level: ai.Adjustments["VolumeControlBeepTonesLevel"],
                        freq: ai.Adjustments["VolumeControlBeepTonesFrequency"],
                        alert: null)
                        );
            }
        }

        ///<summary>
        /// Adds Maximum Indicator to Indicator Manager collection from instrument if instrument has the associated indicator
        ///</summary>
        ///<param name="ai">Audiology instrument with the indicator</param>
        public static void AddVCMaxIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            var IID = IndicatorID.VCMax;
            if (ai.Adjustments["VCMaxBeepTonesEnabled"] != null)
            {

                ai.IndicatorMgr.Indicators.Add(IID, new FaradayVolumeControlMaxIndicator(
                        enable: ai.Adjustments["VCMaxBeepTonesEnabled"],
                        level: ai.Adjustments["VCMaxBeepTonesLevel"],
                        freq: ai.Adjustments["VCMaxBeepTonesFrequency"],
                        alert: null)
                        );
            }
        }

        ///<summary>
        /// Adds Minimum Indicator to Indicator Manager collection from instrument if instrument has the associated indicator
        ///</summary>
        ///<param name="ai">Audiology instrument with the indicator</param>
        public static void AddVCMinIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            var IID = IndicatorID.VCMin;
            if (ai.Adjustments["VCMinBeepTonesEnabled"] != null)
            {

                ai.IndicatorMgr.Indicators.Add(IID, new FaradayVolumeControlMinIndicator(
                        enable: ai.Adjustments["VCMinBeepTonesEnabled"],
                        level: ai.Adjustments["VCMinBeepTonesLevel"],
                        freq: ai.Adjustments["VCMinBeepTonesFrequency"],
                        alert: null)
                        );
            }
        }

        ///<summary>
        /// Adds Step Indicator to Indicator Manager collection from instrument if instrument has the associated indicator
        ///</summary>
        ///<param name="ai">Audiology instrument with the indicator</param>
        public static void AddVCStepIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            var IID = IndicatorID.VCIntermediate;
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.VolumeControlStepEnabled))
            {
                if (ai.Adjustments["VCIntermediateBeepTonesEnabled"] != null)
                {

                    ai.IndicatorMgr.Indicators.Add(IID, new FaradayVolumeControlStepIndicator(
                            enable: ai.Adjustments["VCIntermediateBeepTonesEnabled"],
                            level: ai.Adjustments["VCIntermediateBeepTonesLevel"],
                            freq: ai.Adjustments["VCIntermediateBeepTonesFrequency"],
                            alert: null)
                            );
                }
            }
        }

        ///<summary>
        /// Adds Mute Indicator to Indicator Manager collection from instrument if instrument has the associated indicator
        ///</summary>
        ///<param name="ai">Audiology instrument with the indicator</param>
        public static void AddMuteIndicatorToIndicatorManager(IAudiologyInstrument ai)
        {
            var IID = IndicatorID.Standby;
            if (ai.Adjustments["StandbyBeepTonesEnabled"] != null)
            {

                ai.IndicatorMgr.Indicators.Add(IID, new FaradayMuteIndicator(
                        enable: ai.Adjustments["StandbyBeepTonesEnabled"],
                        level: ai.Adjustments["StandbyBeepTonesLevel"],
                        frequency: ai.Adjustments["StandbyBeepTonesFrequency"],
                        alert: null)
                        );
            }
        }
    }
}
