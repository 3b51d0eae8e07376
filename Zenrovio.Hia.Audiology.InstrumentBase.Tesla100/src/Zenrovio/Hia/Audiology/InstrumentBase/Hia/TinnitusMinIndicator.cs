/*
 * Tinnitus indicator for the minimum level. Its position condition is always true, so only the
 * shared rules in UpdateTinnitusIndicator decide availability and the enable position before
 * dependents are synced.
 */
using log4net;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
   public class TinnitusMinIndicator : TinnitusIndicatorBase
   {
      public TinnitusMinIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) :
         base (IndicatorID.TinnitusMin, enable, level, freq, alert) {}

      public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         CalculateIndicatorTinnitusMin(setEnabledPositionAlso, pediatricGroup);
         SyncDependentIndicators(setEnabledPositionAlso);
      }

      #region private class methods
      //
      private void CalculateIndicatorTinnitusMin(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         // Unlike the maximum indicator, this one checks no level reserve or control position.
         bool enableTinnitusVCBasedOnPosition = true;
         UpdateTinnitusIndicator(setEnabledPositionAlso, pediatricGroup, enableTinnitusVCBasedOnPosition);
      }
      //
      #endregion
   }
}
