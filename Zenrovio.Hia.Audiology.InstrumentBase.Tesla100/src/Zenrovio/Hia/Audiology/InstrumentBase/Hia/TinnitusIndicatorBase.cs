/*
 * Base for tinnitus indicators. It builds the pure-tone sound key through IndicatorHelper. It sets
 * availability and the enable position from the tinnitus controls, T2, side linking for E2E
 * tinnitus control, a position condition supplied by the subclass, and the pediatric group. In
 * both enabling branches, availability follows whether any memory is set to tinnitus.
 */
using log4net;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
   public abstract class TinnitusIndicatorBase : HIAIndicator
   {
      protected TinnitusIndicatorBase(IndicatorID id, IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) :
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
      protected void UpdateTinnitusIndicator(bool setEnabledPositionAlso, PediatricGroup pediatricGroup, bool enableTinnitusVCBasedOnPosition)
      {
         ITinnitusFeature iTinnitus = m_parentInstrument.GetFeature<ITinnitusFeature>();
         // A missing tinnitus feature counts as no memory set to tinnitus, which leaves the
         // indicator unavailable in every branch.
         bool isAnyMemorySetToTinnitus = iTinnitus?.IsAnyMemorySetToTinnitus ?? false;
         // This branch is checked before E2E side linking, but both branches set identical
         // results, so either control path makes the indicator available when a tinnitus memory
         // exists.
         if ((IsTinnitusUserControlSet() || T2Enabled()) &&
            (enableTinnitusVCBasedOnPosition))
         {
            SetIsIndicatorAvailableProperty(isAnyMemorySetToTinnitus);
            // For the non-pediatric group the enable position mirrors availability: 1 when a
            // tinnitus memory exists and 0 otherwise. Pediatric groups always get 0.
            if (pediatricGroup == PediatricGroup.None)
            {
               if (setEnabledPositionAlso)
               {
                  ((IPositionAdjustment)Enable).Position = isAnyMemorySetToTinnitus ? 1 : 0;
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
         else if (m_parentInstrument.UserControlManager.SidesLinkedForE2ETinnitusControl &&
                  (enableTinnitusVCBasedOnPosition))
         {
            SetIsIndicatorAvailableProperty(isAnyMemorySetToTinnitus);
            if (pediatricGroup == PediatricGroup.None)
            {
               if (setEnabledPositionAlso)
               {
                  ((IPositionAdjustment)Enable).Position = isAnyMemorySetToTinnitus ? 1 : 0;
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
            // Reached when the subclass's condition is false or no control path applies; the
            // indicator becomes unavailable and, if requested, is disabled.
            SetIsIndicatorAvailableProperty(false);
            if (setEnabledPositionAlso)
            {
               ((IPositionAdjustment)Enable).Position = 0;
            }
         }
      }

      #endregion
      //
      #region protected class methods
      protected bool IsTinnitusUserControlSet()
      {
         bool isLeftEarSet = false;
         ITinnitusE2EFeature iE2EFeature = m_parentInstrument.GetFeature<ITinnitusE2EFeature>();
         // The E2E stimulus level control counts only when both the E2E feature and its controller
         // exist; otherwise only the instrument's level controls that trigger indicators are
         // consulted.
         if (iE2EFeature != null)
            isLeftEarSet = iE2EFeature.GetE2EController() != null && iE2EFeature.GetE2EController().IsE2EStimulusLevelControlOn;

         return isLeftEarSet || m_parentInstrument.UserControlManager.IsAnyTinnitusLevelControlEnabledThatTriggersIndicators;
      }
      #endregion
   }
}
