namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Helpers that restore the VC increase and decrease indicators and their levels.
    /// </summary>
    public static class IAudiologyInstrumentIndicatorExtensions
    {
        /// <summary>
        /// VC + and - Beep tones are set up in the params file but not in the Instrument class. As a result, Adjustments list and IndicatorManager list do not contain the references.
        /// This method ensures that the necessary references exist in both those lists.
        /// </summary>
        /// <param name="thisInstrument"></param>
        public static void ReAddIncreasePlusDecreaseVCIndicatorAdjustments(this IAudiologyInstrument thisInstrument)
        {
            // Existing keys are skipped, so repeated calls add no duplicates and never replace
            // entries already present.
            if (thisInstrument.IncreasePlusDecreaseVCIndicatorAdjustments != null)
            {
                foreach (var adj in thisInstrument.IncreasePlusDecreaseVCIndicatorAdjustments)
                {
                    if (!thisInstrument.Adjustments.ContainsKey(adj.Name))
                    {
                        thisInstrument.Adjustments.Add(adj.Name, (IInstrumentAdjustment)adj);
                    }
                }
            }

            if (thisInstrument.VcIncreaseAndDecreaseIndicators != null)
            {
                foreach (var ind in thisInstrument.VcIncreaseAndDecreaseIndicators)
                {
                    if (!thisInstrument.IndicatorMgr.Indicators.ContainsKey(ind.Key))
                    {
                        thisInstrument.IndicatorMgr.Indicators.Add(ind.Key, ind.Value);
                    }
                }
                // Global indicators are initialised after the entries are added, and the beep-tone
                // adjustments are synced from params after that.
                thisInstrument.IndicatorMgr.InitializeGlobalIndicators(thisInstrument);

                if (thisInstrument.Adjustments["VCIncreaseBeepTonesEnabled"] != null)
                {
                    ((IIndicatorRefreshFromParams)thisInstrument.Adjustments["VCIncreaseBeepTonesEnabled"]).SyncIndicatorWithParams(IndicatorID.VCIncrease);
                }

                if (thisInstrument.Adjustments["VCDecreaseBeepTonesEnabled"] != null)
                {
                    ((IIndicatorRefreshFromParams)thisInstrument.Adjustments["VCDecreaseBeepTonesEnabled"]).SyncIndicatorWithParams(IndicatorID.VCDecrease);
                }

            }

            // Change the position of the VC Increae Adjustment object in the adjustments list to that of the adjustment in the templates file.
            // The adjustments list holds a singleton object created from templates but an entirely separate adjustment is created 
            // from this templates file in PopulateIndicatorManager.  
            // This step ensures that activate will trigger an update to the indicator model.

            if (thisInstrument.IncreasePlusDecreaseVCIndicatorAdjustments != null && thisInstrument.VcIncreaseAndDecreaseIndicators != null)
            {
                foreach (var id in thisInstrument.VcIncreaseAndDecreaseIndicators.Keys)
                {
                    // Each level is reset only when both collections exist, and after the sync
                    // above.
                    thisInstrument.SetIndicatorToGlobalDefaultLevel(id);
                }
            }
        }

        /// <summary>
        /// Moves the indicator level to the taper position nearest the global default: the speech
        /// default for voice indicators, the tone default otherwise. The indicator ID must already
        /// be in Indicators, or the lookup throws.
        /// </summary>
        private static void SetIndicatorToGlobalDefaultLevel(this IAudiologyInstrument thisInstrument, IndicatorID indicatorID)
        {
            double tonesDefaultFrequency = thisInstrument.IndicatorMgr.GlobalTones.DefaultLevel;
            double speechDefaultFrequency = thisInstrument.IndicatorMgr.GlobalSpeech.DefaultLevel;
            if (thisInstrument.IndicatorMgr.Indicators[indicatorID].IsVoice)
            {
                thisInstrument.IndicatorMgr.Indicators[indicatorID].Level.Position = thisInstrument.IndicatorMgr.Indicators[indicatorID].Level.Taper.FindNearestPositionForValue(speechDefaultFrequency);
            }
            else
            {
                thisInstrument.IndicatorMgr.Indicators[indicatorID].Level.Position = thisInstrument.IndicatorMgr.Indicators[indicatorID].Level.Taper.FindNearestPositionForValue(tonesDefaultFrequency);
            }
        }
    }
}
