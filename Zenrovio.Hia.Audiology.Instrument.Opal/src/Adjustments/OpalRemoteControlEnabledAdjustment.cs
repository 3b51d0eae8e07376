using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{
    /// <summary>
    /// Wireless remote control on/off of the Opal families: on while the fitting holds the RCA
    /// remote style, which the base sets when it is turned on and clears when it is turned off.
    /// </summary>
    public class OpalRemoteControlEnabledAdjustment : RemoteControlEnabledAdjustmentBase
    {
        protected override double GetNewValueFromParameters()
        {
            return ((IFittingMdaV2)((HIAInstrument)ParentInstrument).FittingMDA).WirelessRemoteStyle == WirelessRemoteStyle.RemoteControl ? 1.0 : 0.0;
        }
    }
}
