/*
 * Balance indicator for step changes. Like the home indicator it passes true as the position
 * condition, so only balance control, T2 and the pediatric group decide its state before
 * dependents are synced.
 */
using log4net;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
   public class BalanceStepIndicator : BalanceIndicatorBase
   {
      public BalanceStepIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) :
         base (IndicatorID.BalanceStep, enable, level, freq, alert) {}

      public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         CalculateIndicatorBalanceStep(setEnabledPositionAlso, pediatricGroup);
         // Dependents are synced only after this indicator's own state is set, using the same
         // setEnabledPositionAlso flag.
         SyncDependentIndicators(setEnabledPositionAlso);
      }

      #region private class methods
      //
      private void CalculateIndicatorBalanceStep(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         UpdateBalanceIndicator(setEnabledPositionAlso, pediatricGroup, true);
      }
      //
      #endregion
   }
}
