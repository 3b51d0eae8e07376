using Zenrovio.Hia.Audiology.Definition;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    /// <summary>
    /// Level for the accessory stream indicator, linked by name to the frequency adjustment that
    /// shares GLOBAL_AV_STREAM.
    /// </summary>
    public class FaradayAccessoryStreamIndicatorLevel : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        public FaradayAccessoryStreamIndicatorLevel()
        {
            m_name = "AccessoryStreamIndicatorLevel";

            m_indicatorFrequencyAdjustmentName = "AccessoryStreamIndicatorFrequency";

            m_memoryTypeID = MemoryTypeID.GLOBAL_AV_STREAM;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.INDICATOR_LEVEL;
        }

        // Like the other accessory indicators, offered on a hearing aid alone or a BiCROS receiver.
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { return new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.Bicros }; }
        }
    }
}
