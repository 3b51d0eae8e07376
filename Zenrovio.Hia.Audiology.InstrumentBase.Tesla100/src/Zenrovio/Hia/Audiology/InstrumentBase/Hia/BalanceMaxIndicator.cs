/*
 * Balance indicator for the maximum balance position. It is available only while the
 * BalanceControl adjustment exists and is not at its maximum position, and the shared rules in
 * UpdateBalanceIndicator still apply.
 */
using log4net;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
   public class BalanceMaxIndicator : BalanceIndicatorBase
   {
      public BalanceMaxIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) :
         base (IndicatorID.BalanceMax, enable, level, freq, alert) {}

      public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         CalculateIndicatorBalanceMax(setEnabledPositionAlso, pediatricGroup);
         SyncDependentIndicators(setEnabledPositionAlso);
      }

      #region private class methods
      //
      private void CalculateIndicatorBalanceMax(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         bool linkBalance = false;
         IInstrumentAdjustment balanceControl = m_parentInstrument.Adjustments["BalanceControl"];
         // A missing BalanceControl leaves linkBalance false, which makes the indicator
         // unavailable. Example: with MaxPosition 6, a position of 6 gives false and 5 gives true.
         // The casts require an IPositionAdjustment.
         if (balanceControl != null)
         {
            if (((IPositionAdjustment)balanceControl).Position != ((IPositionAdjustment)balanceControl).MaxPosition)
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
