/*
 * Builds the tooltip list for wind-noise gain adaptation on this model. It produces the translated
 * adaptation title, then one entry with the value 5 between two copies of the translated emphasis
 * text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments
{
    public class Topaz8NXWindNoiseGainReductionAdjustment : HIAWindNoiseGainReductionAdjustment
    {
        protected override void LoadGainAdaptationToolTips()
        {
            List<string> temp = new List<string>();

            temp.Add(AudiologyTranslator.GetString(AudiologyStringKeys.SLTGainReductionAdaptation)); //get Tip property

            // The "{0}" argument passes through unchanged, so emphasis text E produces "E {0} E";
            // the following format then gives "E 5 E".
            string dataFormat = string.Format(CultureInfo.CurrentCulture, @"{0} {1} {2}",
                AudiologyTranslator.GetString(AudiologyStringKeys.SLTEmphasized),
                "{0}",
                AudiologyTranslator.GetString(AudiologyStringKeys.SLTEmphasized)
                );

            temp.Add(String.Format(CultureInfo.CurrentCulture, dataFormat, "5"));
            
            m_ToolTipList = temp.ToArray();
        }
    }
}
