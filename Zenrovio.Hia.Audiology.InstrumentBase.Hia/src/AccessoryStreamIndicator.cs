/*
 * Defines an accessory-stream indicator that has no alert adjustment and a fixed sound key. It is
 * always available, and when positions are to be set it switches itself on before dependent
 * indicators are synced.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class AccessoryStreamIndicator : HIAIndicator
    {
        public AccessoryStreamIndicator(IAdjustment enable, IAdjustment level, IAdjustment frequency)
            : base(IndicatorID.AccessoryStreamerStart, enable, level, frequency, null)
        { }

        public override string WaveFileKey => "StartXstrm_Warble_v2";

        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            SetIndicatorAvailability(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        private void SetIndicatorAvailability(bool setEnabledPositionAlso)
        {
            SetIsIndicatorAvailableProperty(true);

            // The cast throws if Enable is not a position adjustment; position 1 means on.
            if (setEnabledPositionAlso)
                ((IPositionAdjustment)this.Enable).Position = 1;
        }
    }
}
