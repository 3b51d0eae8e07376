/*
 * Tinnitus indicator for the maximum level. It is available only when the tinnitus user-control
 * feature exists and its level controller, if present, reports more than 0 dB of reserve output.
 * The shared rules in UpdateTinnitusIndicator still apply.
 */
using log4net;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;

using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
   public class TinnitusMaxIndicator : TinnitusIndicatorBase
   {
      public TinnitusMaxIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) :
         base (IndicatorID.TinnitusMax, enable, level, freq, alert) {}

      public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         CalculateIndicatorTinnitusMax(setEnabledPositionAlso, pediatricGroup);
         SyncDependentIndicators(setEnabledPositionAlso);
      }

      #region private class methods
      //
      private void CalculateIndicatorTinnitusMax(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
      {
         bool levelControlReserveIsAvailable = true;
         ITinnitusUserControlFeature iTnFeature = m_parentInstrument.GetFeature<ITinnitusUserControlFeature>();
         // A feature without a level controller leaves the reserve flag true, while a missing
         // feature sets it false. Example: a reserve of 0 dB or -2 dB gives false, and 3 dB gives
         // true.
         if (iTnFeature != null)
         {
            ITinnitusLevelController lc = iTnFeature.GetLevelController();
            if (lc != null)
            {
               if (lc.LevelControlReserveOutputIndB <= 0)
               {
                  levelControlReserveIsAvailable = false;
               }
            }
         }
         else
         {
            levelControlReserveIsAvailable = false;
         }
         UpdateTinnitusIndicator(setEnabledPositionAlso, pediatricGroup, levelControlReserveIsAvailable);
      }
      //
      #endregion
   }
}
