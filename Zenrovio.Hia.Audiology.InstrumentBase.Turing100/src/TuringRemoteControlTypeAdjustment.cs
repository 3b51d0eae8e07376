/*
 * Inherits all behaviour from the Opal remote control type adjustment and replaces only the
 * tooltip text with the Turing help string.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments
{
    /// <summary>
    /// Remote Control Type
    /// </summary>
    public class TuringRemoteControlTypeAdjustment : OpalRemoteControlTypeAdjustment
    {
        public TuringRemoteControlTypeAdjustment()
            : base()
        {
            this.m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.TURING_Remote_Control_Style_Help_Text);
        }
    }
}
