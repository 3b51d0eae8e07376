using System;
using System.Collections.Generic;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// This class represents the HIA specific wind noise edge gain reduction adjustment that drives parameters. 
    /// </summary>
    public class HIAWindNoiseEDAGainReductionAdjustment : HIAWindNoiseGainReductionAdjustment
    {
        #region protected methods
        /// <summary>
        /// Loads the tool tips for gain reduction dependent on processor type.
        /// </summary>        
        protected override void LoadGainAdaptationToolTips()
        {
            List<string> toolTipList = new List<string>();
            toolTipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.ToolTip_WindNoiseOff));
            // The middle argument "{0}" leaves a slot for the reduction value in each later format
            // call.
            string toolTipFormat = string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}",
                AudiologyTranslator.GetString(AudiologyStringKeys.ToolTip_WindNoiseEDABase),
                "{0}",
                AudiologyTranslator.GetString(AudiologyStringKeys.ToolTip_WindNoiseEDAEnd));

            // Products with gradual wind noise handling get 2 added to every listed reduction
            // value.
            int graduatedOffset = 0;
            if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WindNoiseGradual))
            {
                graduatedOffset = 2;
            }

            // for each gain adaption setting, multiply its index by 7.5, round the value down,
            // then add the offset for the Graduated AGC
            for (int i = 1; i < Taper.Count; ++i)
            {
                // Position i shows floor(7.5 * i) plus the offset; i = 3 gives 22 without and 24
                // with gradual support. Position 0 is the Off tip.
                toolTipList.Add(string.Format(CultureInfo.CurrentCulture, toolTipFormat, Math.Truncate(7.5*i) + graduatedOffset));
            }
            m_ToolTipList = toolTipList.ToArray();
        }
        #endregion
    }
}
