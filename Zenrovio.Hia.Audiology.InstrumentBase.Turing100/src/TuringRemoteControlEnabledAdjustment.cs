/*
 * Reports the wireless remote control as enabled (1) when the fitting data's wireless remote style
 * is RemoteControl, and as disabled (0) for any other style. The tooltip uses the pairing style
 * text.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments
{
    /// <summary>
    /// Wireless Remote Control Enabled
    /// </summary>
    public class TuringRemoteControlEnabledAdjustment : RemoteControlEnabledAdjustmentBase
    {
        public TuringRemoteControlEnabledAdjustment()
            : base()
        {
            this.m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.Remote_Control_Pairing_Style);
        }

        protected override double GetNewValueFromParameters()
        {
            // The initial value is never returned, because both branches below replace it.
            double newValue = double.MaxValue;

            // The direct casts throw InvalidCastException if the parent is not an HIAInstrument or
            // its FittingMDA does not implement IFittingMdaV2.
            if (((IFittingMdaV2)((HIAInstrument)this.ParentInstrument).FittingMDA).WirelessRemoteStyle == WirelessRemoteStyle.RemoteControl)
            {
                newValue = 1;
            }
            else
            {
                newValue = 0.0;
            }

            return newValue;
        }
    }
}
