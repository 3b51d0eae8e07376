using Zenrovio.Hia.Audiology.Definition;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    /// <summary>
    /// Enable switch for the accessory stream indicator that the Pig families add, built like the
    /// accessory volume indicators: it links to its frequency and level adjustments by name.
    /// </summary>
    public class FaradayAccessoryStreamIndicatorEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        public FaradayAccessoryStreamIndicatorEnabledAdjustment()
        {
            m_name = "AccessoryStreamIndicatorEnabled";

            m_frequencyAdjustmentName = "AccessoryStreamIndicatorFrequency";
            m_levelAdjustmentName = "AccessoryStreamIndicatorLevel";

            m_memoryTypeID = MemoryTypeID.GLOBAL_AV_STREAM;
            m_enabledFirmwareParameter = ParamIdentifier.NOTIFICATION_ENABLED;
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(this.Name);
        }

        // Like the other accessory indicators, offered on a hearing aid alone or a BiCROS receiver.
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { return new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.Bicros }; }
        }
    }
}
