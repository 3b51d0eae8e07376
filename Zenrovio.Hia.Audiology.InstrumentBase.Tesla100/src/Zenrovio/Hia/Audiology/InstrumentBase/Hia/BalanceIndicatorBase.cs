/*
 * Base for balance indicators. It builds the pure-tone sound key through IndicatorHelper. It sets
 * availability and the enable position from balance control on either side, T2, a position
 * condition supplied by the subclass, and the pediatric group.
 */
using log4net;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
   public abstract class BalanceIndicatorBase : HIAIndicator
   {
      protected BalanceIndicatorBase(IndicatorID id, IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) :
         base (id, enable, level, freq, alert) {}

      #region overridden fields

      public override string WaveFileKey
      {
         get
         {
            string rValue = IndicatorHelper.GetPureToneLevelStringKey(m_parentInstrument, ID, WaveFileString);
            return (SanitizeWaveKeyString(rValue));
         }
      }

      #endregion

      #region protected class methods
      //
      protected void UpdateBalanceIndicator(bool setEnabledPositionAlso, PediatricGroup pediatricGroup, bool enableBalanceBasedOnPosition)
      {
         // Available only when the subclass's condition holds and either side has balance control
         // enabled or T2 is on; when setEnabledPositionAlso is false, only availability changes.
         if ((IsBalanceControlEnabled() || T2Enabled()) &&
            (enableBalanceBasedOnPosition))
         {
            SetIsIndicatorAvailableProperty(true);
            // For an available indicator the enable position is 1 for the non-pediatric group and
            // 0 for any pediatric group, while unavailable indicators always get 0; each cast
            // requires Enable to be an IPositionAdjustment.
            if (pediatricGroup == PediatricGroup.None)
            {
               if (setEnabledPositionAlso)
               {
                  ((IPositionAdjustment)Enable).Position = 1;
               }
            }
            else // Pediatric; disable some indicators
            {
               if (setEnabledPositionAlso)
               {
                  ((IPositionAdjustment)Enable).Position = 0;
               }
            }
         }
         else
         {
            SetIsIndicatorAvailableProperty(false);
            if (setEnabledPositionAlso)
            {
               ((IPositionAdjustment)Enable).Position = 0;
            }
         }
      }

      protected bool IsBalanceControlEnabled()
      {
         // With no other-side instrument, only this side's setting counts.
         IAudiologyInstrument otherSide = m_parentInstrument.GetOtherSideInstrument();
         return (otherSide != null && otherSide.UserControlManager.IsBalanceControlEnabled) || m_parentInstrument.UserControlManager.IsBalanceControlEnabled;
      }

      #endregion
   }
}
