/*
 * Decides curve visibility from stored user preferences and from the fitting formula of a
 * FittingInstrument. Loud, soft and average curves are visible unless the matching target level in
 * the fitting target preferences is -1. Max output follows a general preference. Thresholds show
 * when the thresholds preference is on or when the formula is NAL-NL2 or CPNIX. The constructor
 * subscribes to the formula change and to three preference change events, each of which raises
 * VisibleChanged; Dispose detaches all four.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Main
{
   public class CurveVisibilityUserPreferencesHandler : CurveVisibilityHandler
   {
      private readonly FittingInstrument _FittingInstrument;
      /// <summary>
      /// Each handler creates its own facade instances, and the events subscribed on them in the
      /// constructor are the ones removed in Dispose.
      /// </summary>
      private FittingTargetUserPreferencesFacade m_targetPrefsFacade = new FittingTargetUserPreferencesFacade();
      private GeneralTabUserPreferencesFacade m_generalPrefsFacade = new GeneralTabUserPreferencesFacade();

      #region Constructors
      public CurveVisibilityUserPreferencesHandler(FittingInstrument fi)
      {
         _FittingInstrument = fi;

         _FittingInstrument.ModelAndTargetParameters.FittingFormulaChanged += ModelAndTargetParameters_FittingFormulaChanged;

         m_targetPrefsFacade.FittingTargetsChanged += new FittingTargetUserPreferencesFacade.FittingTargetsChangedEventHandler(targetPrefsFacade_FittingTargetsChanged);
         m_generalPrefsFacade.DisplayMaxOutputCurveChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(
             generalPrefsFacade_DisplayMaxOutputCurveChanged);
         m_generalPrefsFacade.DisplayThresholdsOnSplGraphChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(
             m_generalPrefsFacade_DisplayThresholdsOnSplGraphChanged);
      }
      #endregion


      #region Overridden Properties
      public override bool LoudVisible
      {
         get
         {
            // A target level of -1 turns the loud curve off; any other value keeps it visible.
            return m_targetPrefsFacade.TargetPrefs.TargetLevelLoud != -1;
         }
      }

      public override bool SoftVisible
      {
         get
         {
            return m_targetPrefsFacade.TargetPrefs.TargetLevelSoft != -1;
         }
      }

      public override bool AverageVisible
      {
         get
         {
            return m_targetPrefsFacade.TargetPrefs.TargetLevelMedium != -1;
         }
      }

      public override bool MaxOutputVisible
      {
         get { return m_generalPrefsFacade.DisplayMaxOutputCurve; }
      }

      /// <summary>
      /// These audiometric thresholds will only show up if either the Audiometric Threshold preference is check to be on,
      /// or the fitting formula is NAL-NL2.
      /// </summary>
      public override bool ThresholdVisible
      {
         get
         {
            // Besides NAL-NL2, which the summary names, the CPNIX formula also forces thresholds
            // on regardless of the preference.
            return m_generalPrefsFacade.DisplayThresholdsOnSplGraph || _FittingInstrument.ModelAndTargetParameters.FittingFormula == FittingFormula.NAL_NL2 || _FittingInstrument.ModelAndTargetParameters.FittingFormula == FittingFormula.CPNIX;
         }
      }

      public override bool MulticurveInputStimulusVisible
      {
         // Always true at this level; the real-time subclass narrows it further.
         get { return true; }
      }
      #endregion

      #region Event Handlers

      private void targetPrefsFacade_FittingTargetsChanged()
      {
         FireVisibleChanged();
      }

      private void generalPrefsFacade_DisplayMaxOutputCurveChanged()
      {
         FireVisibleChanged();
      }

      private void m_generalPrefsFacade_DisplayThresholdsOnSplGraphChanged()
      {
         FireVisibleChanged();
      }

      private void ModelAndTargetParameters_FittingFormulaChanged(object sender, FittingFormulaChangedEventArgs e)
      {
         FireVisibleChanged();
      }
      #endregion

      /// <summary>
      /// Removing the FittingFormulaChanged subscription stops the instrument from calling
      /// FireVisibleChanged on a disposed handler.
      /// </summary>
      public override void Dispose()
      {
         _FittingInstrument.ModelAndTargetParameters.FittingFormulaChanged -= ModelAndTargetParameters_FittingFormulaChanged;

         m_targetPrefsFacade.FittingTargetsChanged -= targetPrefsFacade_FittingTargetsChanged;
         m_generalPrefsFacade.DisplayMaxOutputCurveChanged -= generalPrefsFacade_DisplayMaxOutputCurveChanged;
         m_generalPrefsFacade.DisplayThresholdsOnSplGraphChanged -= m_generalPrefsFacade_DisplayThresholdsOnSplGraphChanged;
      }
   }
}
