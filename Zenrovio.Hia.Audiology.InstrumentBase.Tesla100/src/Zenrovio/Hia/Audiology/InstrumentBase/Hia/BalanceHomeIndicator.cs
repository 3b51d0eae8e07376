/*
 * Balance indicator for the home position. It passes true as the position condition, so only
 * balance control or T2 and the pediatric group decide its state, after which dependents are
 * synced.
 */
using log4net;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
   public class BalanceHomeIndicator : BalanceIndicatorBase
   {
      public BalanceHomeIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) :
         base (IndicatorID.BalanceHome, enable, level, freq, alert) {}

      public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         CalculateIndicatorBalanceHome(setEnabledPositionAlso, pediatricGroup);
         SyncDependentIndicators(setEnabledPositionAlso);
      }

      #region private class methods
      //
      private void CalculateIndicatorBalanceHome(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         // Passing true means no balance control position can block this indicator, unlike the max
         // and min variants.
         UpdateBalanceIndicator(setEnabledPositionAlso, pediatricGroup, true);
      }
      //
      #endregion
   }
}
