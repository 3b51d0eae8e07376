/*
 * Tinnitus indicator for level steps. It passes a constant true condition, so only the shared
 * rules in UpdateTinnitusIndicator decide its state, after which SyncDependentIndicators runs with
 * the same setEnabledPositionAlso flag.
 */
using log4net;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
   public class TinnitusStepIndicator : TinnitusIndicatorBase
   {
      public TinnitusStepIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) :
         base (IndicatorID.TinnitusStep, enable, level, freq, alert) {}

      public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         CalculateIndicatorTinnitusStep(setEnabledPositionAlso, pediatricGroup);
         SyncDependentIndicators(setEnabledPositionAlso);
      }

      #region private class methods
      //
      private void CalculateIndicatorTinnitusStep(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         // No level reserve or control position is checked here, unlike the maximum indicator.
         bool enableTinnitusVCBasedOnPosition = true;
         UpdateTinnitusIndicator(setEnabledPositionAlso, pediatricGroup, enableTinnitusVCBasedOnPosition);
      }
      //
      #endregion
   }
}
