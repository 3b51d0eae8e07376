/*
 * Balance indicator for the minimum balance position. It is available only while the
 * BalanceControl adjustment exists and its position is not 0, and the shared rules in
 * UpdateBalanceIndicator still apply.
 */
using log4net;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
   public class BalanceMinIndicator : BalanceIndicatorBase
   {
      public BalanceMinIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) :
         base (IndicatorID.BalanceMin, enable, level, freq, alert) {}

      public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         CalculateIndicatorBalanceMin(setEnabledPositionAlso, pediatricGroup);
         SyncDependentIndicators(setEnabledPositionAlso);
      }

      #region private class methods
      //
      private void CalculateIndicatorBalanceMin(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         bool linkBalance = false;
         IInstrumentAdjustment balanceControl = m_parentInstrument.Adjustments["BalanceControl"];
         if (balanceControl != null)
         {
            // A position of 0 or a missing BalanceControl gives false and makes the indicator
            // unavailable; any other position, such as 1, allows it. The cast requires an
            // IPositionAdjustment.
            if (((IPositionAdjustment)balanceControl).Position != 0)
            {
               linkBalance = true;
            }
         }
         UpdateBalanceIndicator(setEnabledPositionAlso, pediatricGroup, linkBalance);
      }
      //
      #endregion
   }
}
