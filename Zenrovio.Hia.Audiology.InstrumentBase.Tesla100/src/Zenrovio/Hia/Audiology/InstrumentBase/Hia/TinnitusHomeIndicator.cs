/*
 * Tinnitus indicator for the home level. It passes true as the position condition, so availability
 * comes only from the tinnitus control or T2, linked E2E control, and whether any memory is set to
 * tinnitus.
 */
using log4net;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
   public class TinnitusHomeIndicator : TinnitusIndicatorBase
   {
      public TinnitusHomeIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) :
         base (IndicatorID.TinnitusHome, enable, level, freq, alert) {}

      public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         CalculateIndicatorTinnitusHome(setEnabledPositionAlso, pediatricGroup);
         // Dependents are synced after this indicator's own state is computed, with the same flag.
         SyncDependentIndicators(setEnabledPositionAlso);
      }

      #region private class methods
      //
      private void CalculateIndicatorTinnitusHome(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         UpdateTinnitusIndicator(setEnabledPositionAlso, pediatricGroup, true);
      }
      //
      #endregion
   }
}
