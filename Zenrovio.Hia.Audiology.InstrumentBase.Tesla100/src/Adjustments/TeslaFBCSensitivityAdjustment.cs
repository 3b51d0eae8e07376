/*
 * Sets up the Tesla form of the inherited FBC sensitivity adjustment. The constructor replaces the
 * HfGain entry of the inherited high-sensitivity parameter map with 6, and the CROS property
 * returns a new two-element array, BiCros and ExternalDevices, on every read.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaFBCSensitivityAdjustment : HIAFBCSensitivityAdjustment, ICrosBiCrosAdjustment
    {
        public TeslaFBCSensitivityAdjustment()
        {
            HighSensitivityParamValuesMap[ParamIdentifier.HfGain] = 6;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                return new[] { CrosBiCrosDeviceType.BiCros, CrosBiCrosDeviceType.ExternalDevices };
            }
        }        
    }
}
