/*
 * Picks the taper name for the special remote control feature, adding a CROS-transmitter suffix
 * for a Cros device whose definition lacks CrosFunctionality support.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// An adjustment controlling enable of the "special" remote control feature.
    /// </summary>
    public class TeslaRemoteControlSpecialFeatureAdjustment : OpalRemoteControlSpecialFeatureAdjustment
    {
        private const string CrosTransmitterSuffix = "_ForCrosTransmitter";

        protected override string AdjustmentNameForTaper
        {
            get
            {
                string taper = base.AdjustmentNameForTaper;
                bool supportsCrosFunctionality = ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosFunctionality);
                // The direct cast requires the parent to be an AudiologyInstrumentBase; any other
                // instrument type throws InvalidCastException here.
                bool isCrosDevice = ((AudiologyInstrumentBase)ParentInstrument).CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros;
                // A Cros device whose definition does support CrosFunctionality keeps the base
                // taper name.
                if (!supportsCrosFunctionality && isCrosDevice)
                {
                    taper += CrosTransmitterSuffix;
                }
                return taper;
            }
        }
    }
}
