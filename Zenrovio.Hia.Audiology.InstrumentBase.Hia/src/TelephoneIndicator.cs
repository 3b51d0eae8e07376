/*
 * Telecoil indicator built on MemoryIndicatorBase. Its recalculation delegates to
 * CalculateIndicatorTelephone, which this class inherits rather than defines, and then syncs
 * dependent indicators.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class TelephoneIndicator : MemoryIndicatorBase
    {
        /// <summary>
        /// Always registers under IndicatorID.Telecoil.
        /// </summary>
        public TelephoneIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.Telecoil, enable, level, freq, alert)
        {
        }

        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateIndicatorTelephone(setEnabledPositionAlso, pediatricGroup);
            SyncDependentIndicators(setEnabledPositionAlso);
        }
    }
}
