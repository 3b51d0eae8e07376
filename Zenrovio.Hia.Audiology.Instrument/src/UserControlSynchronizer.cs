using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
  /// <summary>
  /// Contains static methods that can be used to resolve/change User Control settings on an IAudiologyInstrument.
  /// </summary>
  public static class UserControlSynchronizer
  {
    /// <summary>
    /// Removes behaviors that are specific to DRVC from this aid instrument.
    /// Call this method if one device's volume control is surfaced as something other than DRVC.
    /// </summary>
    /// <param name="aidThatFunctionsLikeDRVC"> The aid that is using behavior specific to DRVC. The only device passed into this method should be one that previously had a true E2EConstants.DRVC property value and now needs to change to false.</param>
    public static void DiscontinueDRVCLikeBehavior(IAudiologyInstrument aidThatFunctionsLikeDRVC)
    {
      (aidThatFunctionsLikeDRVC.FittingMDA as IFittingMdaV2).FunctionsLikeDigitalRotaryVC = false;

      // Each setting is reverted only when its adjustment implements IFunctionLikeDRUC; an
      // adjustment without it is left unchanged. The numbers passed to StopFunctioningLikeDRUC are
      // fixed per setting and do not depend on the aid's current values.
      if (aidThatFunctionsLikeDRVC.Adjustments["DigitalVCRange"] is IFunctionLikeDRUC)
      {
        var fn = aidThatFunctionsLikeDRVC.Adjustments["DigitalVCRange"] as IFunctionLikeDRUC;
        fn.StopFunctioningLikeDRUC(2);
      }
      if (aidThatFunctionsLikeDRVC.Adjustments["VolumeControlStepSize"] is IFunctionLikeDRUC)
      {
        var fn = aidThatFunctionsLikeDRVC.Adjustments["VolumeControlStepSize"] as IFunctionLikeDRUC;
        fn.StopFunctioningLikeDRUC(1);
      }
      if (aidThatFunctionsLikeDRVC.Adjustments["ReserveGain"] is IFunctionLikeDRUC)
      {
        var fn = aidThatFunctionsLikeDRVC.Adjustments["ReserveGain"] as IFunctionLikeDRUC;
        fn.StopFunctioningLikeDRUC(2);
      }
      if (aidThatFunctionsLikeDRVC.Adjustments["VolumeControlAttenuationLimit"] is IFunctionLikeDRUC)
      {
        var fn = aidThatFunctionsLikeDRVC.Adjustments["VolumeControlAttenuationLimit"] as IFunctionLikeDRUC;
        fn.StopFunctioningLikeDRUC(1);
      }
      
      // The gestures are reset before the increase and decrease VC indicator adjustments are
      // re-added and RecalcGlobal runs, so the global indicator state is rebuilt from the restored
      // configuration.
      aidThatFunctionsLikeDRVC.UserControlManager.SetUserControlGesturesToFunctionLikeDRVC(false);
      aidThatFunctionsLikeDRVC.ReAddIncreasePlusDecreaseVCIndicatorAdjustments();
      aidThatFunctionsLikeDRVC.SetDigitalVC2GToneIndex(true);
      aidThatFunctionsLikeDRVC.IndicatorMgr.RecalcGlobal();
      // The indicator style is reverted last and receives its own current Position, so it stops
      // functioning like DRUC while keeping the value it has now.
      if (aidThatFunctionsLikeDRVC.Adjustments["VolumeControlIndicatorStyle"] is IFunctionLikeDRUC)
      {
        var fn = aidThatFunctionsLikeDRVC.Adjustments["VolumeControlIndicatorStyle"] as IFunctionLikeDRUC;
        fn.StopFunctioningLikeDRUC(aidThatFunctionsLikeDRVC.Adjustments["VolumeControlIndicatorStyle"].Position);
      }
      
    }

    /// <summary>
    /// Removes behavior specific to Digital Rotary Tinnitus from this aid.
    /// Call this method if one device's tinnitus is no longer being surfaced in the same way as it is for Digital Rotary Tinnitus.
    /// </summary>
    /// <param name="aidFunctioningLikeDigitalRotaryTinnitus"> The aid that was using behavior specific to Digital Rotary Tinnitus. The only device passed into this method should be one that previously had a true E2EConstants.FunctionsLikeDigitalRotaryTinnitus property value and now needs to change to false.</param>
    public static void DiscontinueDigitalRotaryTinnitusLikeBehavior(IAudiologyInstrument aidFunctioningLikeDigitalRotaryTinnitus)
    {
      // An aid whose FittingMDA is not IFittingMdaV6 has no tinnitus flag to clear, so the method
      // returns without touching any adjustment.
      IFittingMdaV6 fittingMDA = aidFunctioningLikeDigitalRotaryTinnitus.FittingMDA as IFittingMdaV6;
      if (fittingMDA == null)
      {
        return;
      }

      fittingMDA.FunctionsLikeDigitalRotaryTinnitus = false;

      // Each tinnitus adjustment is reverted only if present and implementing IFunctionLikeDRUC. A
      // missing or non-matching adjustment is skipped, because the as-cast yields null.
      IFunctionLikeDRUC tinnitusAdjustmentFunction = aidFunctioningLikeDigitalRotaryTinnitus.Adjustments["TinnitusLevelControlStepSize"] as IFunctionLikeDRUC;
      if (tinnitusAdjustmentFunction != null)
      {
        tinnitusAdjustmentFunction.StopFunctioningLikeDRUC(0);
      }

      tinnitusAdjustmentFunction = aidFunctioningLikeDigitalRotaryTinnitus.Adjustments["TinnitusLevelControlReserveOutput"] as IFunctionLikeDRUC;
      if (tinnitusAdjustmentFunction != null)
      {
        tinnitusAdjustmentFunction.StopFunctioningLikeDRUC(3);
      }

      tinnitusAdjustmentFunction = aidFunctioningLikeDigitalRotaryTinnitus.Adjustments["TinnitusLevelControlAttenuationLimit"] as IFunctionLikeDRUC;
      if (tinnitusAdjustmentFunction != null)
      {
        tinnitusAdjustmentFunction.StopFunctioningLikeDRUC(2);
      }
    }

    #region Digital Rotary Volume Control Synchronizer

    /// <summary>
    /// Gives the aid without a digital rotary control the tinnitus flag, and copies the Position of
    /// each tinnitus setting from the rotary side. Returns without changes if its FittingMDA is not
    /// IFittingMdaV6.
    /// </summary>
    public static void SynchronizeTinnitusIfOnlyOneSideHasDigitalRotary(IAudiologyInstrument aidWithDigitalRotary, IAudiologyInstrument aidWithoutDigitalRotary)
    {
      IFittingMdaV6 fittingMDA = aidWithoutDigitalRotary.FittingMDA as IFittingMdaV6;
      if (fittingMDA == null)
      {
        return;
      }
      fittingMDA.FunctionsLikeDigitalRotaryTinnitus = true;

      IFunctionLikeDRUC tinnitusAdjustmentFunction = aidWithoutDigitalRotary.Adjustments["TinnitusLevelControlStepSize"] as IFunctionLikeDRUC;
      if (tinnitusAdjustmentFunction != null)
      {
        // The source Position is read from aidWithDigitalRotary only after the target is known to
        // implement IFunctionLikeDRUC, so the lookup on the rotary side happens only for settings
        // that will be copied.
        tinnitusAdjustmentFunction.StartFunctioningLikeDRUC(aidWithDigitalRotary.Adjustments["TinnitusLevelControlStepSize"].Position);
      }

      tinnitusAdjustmentFunction = aidWithoutDigitalRotary.Adjustments["TinnitusLevelControlReserveOutput"] as IFunctionLikeDRUC;
      if (tinnitusAdjustmentFunction != null)
      {
        tinnitusAdjustmentFunction.StartFunctioningLikeDRUC(aidWithDigitalRotary.Adjustments["TinnitusLevelControlReserveOutput"].Position);
      }

      tinnitusAdjustmentFunction = aidWithoutDigitalRotary.Adjustments["TinnitusLevelControlAttenuationLimit"] as IFunctionLikeDRUC;
      if (tinnitusAdjustmentFunction != null)
      {
        tinnitusAdjustmentFunction.StartFunctioningLikeDRUC(aidWithDigitalRotary.Adjustments["TinnitusLevelControlAttenuationLimit"].Position);
      }

    }

    /// <summary>
    /// <para>Call this method when E2E with DRVC only has one side with DRVC, and we need to change the settings on the other side to match.
    /// Two assumptions are made in this method:</para>
    /// <para>-- aidWithDRVC is a digital rotary device. It either came into e2e with DRVC, or was capable of VC/TIN tone/args before DRVC became e2e relevant.</para>
    /// <para>-- aidWithoutDRVC is not a digital rotary device. That value on E2EConstants.FunctionsLikeDigitalRotaryVC is likely false.</para>
    /// <para>This method will throw exceptions if these assumptions are not correct.</para>
    /// </summary>
    /// <param name="aidWithDRVC">The aid with digital rotary volume control settings (the 'tone' indicator args, for example).</param>
    /// <param name="aidWithoutDRVC">The aid without digital rotary volume control settings.</param>
    public static void SynchronizeVCIfOnlyOneSideHasDRVC(IAudiologyInstrument aidWithDRVC, IAudiologyInstrument aidWithoutDRVC)
    {
      // Give aidWithoutDRVC the DRVC flag before resolving anything else.
      (aidWithoutDRVC.FittingMDA as IFittingMdaV2).FunctionsLikeDigitalRotaryVC = true;

      // If the device does not support playing tones from the VC, make sure it does not have a VC Increase/Decrease beep
      // tone and args.
      if (!aidWithoutDRVC.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorSet_VolumeControl_ToneOnly))
      {
        // Each entry is removed from Adjustments and from IndicatorToneAdjustments together, so
        // the two collections stay in step. The ContainsKey check lets this run safely on an aid
        // that lacks some keys or has already been stripped.
        if (aidWithoutDRVC.Adjustments.ContainsKey("VCIncreaseBeepTonesFrequency"))
        {
          aidWithoutDRVC.Adjustments.Remove("VCIncreaseBeepTonesFrequency");
          aidWithoutDRVC.IndicatorToneAdjustments.Remove("VCIncreaseBeepTonesFrequency");
        }
        if (aidWithoutDRVC.Adjustments.ContainsKey("VCDecreaseBeepTonesFrequency"))
        {
          aidWithoutDRVC.Adjustments.Remove("VCDecreaseBeepTonesFrequency");
          aidWithoutDRVC.IndicatorToneAdjustments.Remove("VCDecreaseBeepTonesFrequency");
        }

        if (aidWithoutDRVC.Adjustments.ContainsKey("VCIncreaseBeepTonesLevel"))
        {
          aidWithoutDRVC.Adjustments.Remove("VCIncreaseBeepTonesLevel");
          aidWithoutDRVC.IndicatorToneAdjustments.Remove("VCIncreaseBeepTonesLevel");
        }
        if (aidWithoutDRVC.Adjustments.ContainsKey("VCDecreaseBeepTonesLevel"))
        {
          aidWithoutDRVC.Adjustments.Remove("VCDecreaseBeepTonesLevel");
          aidWithoutDRVC.IndicatorToneAdjustments.Remove("VCDecreaseBeepTonesLevel");
        }

        if (aidWithoutDRVC.Adjustments.ContainsKey("VCIncreaseBeepTonesEnabled"))
        {
          aidWithoutDRVC.Adjustments.Remove("VCIncreaseBeepTonesEnabled");
          aidWithoutDRVC.IndicatorToneAdjustments.Remove("VCIncreaseBeepTonesEnabled");
          // Only the Enabled entries also drop the matching indicator from IndicatorMgr, so the
          // VCIncrease and VCDecrease indicators disappear along with their tone arguments.
          aidWithoutDRVC.IndicatorMgr.Indicators.Remove(IndicatorID.VCIncrease);

        }
        if (aidWithoutDRVC.Adjustments.ContainsKey("VCDecreaseBeepTonesEnabled"))
        {
          aidWithoutDRVC.Adjustments.Remove("VCDecreaseBeepTonesEnabled");
          aidWithoutDRVC.IndicatorToneAdjustments.Remove("VCDecreaseBeepTonesEnabled");
          aidWithoutDRVC.IndicatorMgr.Indicators.Remove(IndicatorID.VCDecrease);

        }
      }

      // This runs after the removals above, so RecalcGlobal works from the reduced indicator set.
      aidWithoutDRVC.SetDigitalVC2GToneIndex(false);
      aidWithoutDRVC.IndicatorMgr.RecalcGlobal();

      // Test whether the device has a digital rotary VC.
      if (aidWithDRVC.UserControlManager.DeviceHasDigitalRotaryVolumeControl)
      {
        // The rotary side's enabled state is mirrored into both aids. The other side gets it as
        // the linked flag, and GestureRotateE2E on the rotary side is set to 1 when enabled and 0
        // when disabled.
        var volumeControlEnabled = aidWithDRVC.UserControlManager.IsDigitalRotaryVolumeControlEnabled ? 1 : 0;
        aidWithoutDRVC.UserControlManager.SidesLinkedForE2EVolumeControl = aidWithDRVC.UserControlManager.IsDigitalRotaryVolumeControlEnabled;
        aidWithDRVC.Adjustments["GestureRotateE2E"].Position = volumeControlEnabled;
      }

      // Each VC setting on the side without DRVC takes the current Position of the same setting on
      // the DRVC side. The DRVC side must therefore hold every key that the other side treats as
      // IFunctionLikeDRUC.
      if (aidWithoutDRVC.Adjustments["DigitalVCRange"] is IFunctionLikeDRUC)
      {
        var fn = aidWithoutDRVC.Adjustments["DigitalVCRange"] as IFunctionLikeDRUC;
        fn.StartFunctioningLikeDRUC(aidWithDRVC.Adjustments["DigitalVCRange"].Position);
      }
      if (aidWithoutDRVC.Adjustments["VolumeControlStepSize"] is IFunctionLikeDRUC)
      {
        var fn = aidWithoutDRVC.Adjustments["VolumeControlStepSize"] as IFunctionLikeDRUC;
        fn.StartFunctioningLikeDRUC(aidWithDRVC.Adjustments["VolumeControlStepSize"].Position);
      }
      if (aidWithoutDRVC.Adjustments["ReserveGain"] is IFunctionLikeDRUC)
      {
        var fn = aidWithoutDRVC.Adjustments["ReserveGain"] as IFunctionLikeDRUC;
        fn.StartFunctioningLikeDRUC(aidWithDRVC.Adjustments["ReserveGain"].Position);
      }
      if (aidWithoutDRVC.Adjustments["VolumeControlAttenuationLimit"] is IFunctionLikeDRUC)
      {
        var fn = aidWithoutDRVC.Adjustments["VolumeControlAttenuationLimit"] as IFunctionLikeDRUC;
        fn.StartFunctioningLikeDRUC(aidWithDRVC.Adjustments["VolumeControlAttenuationLimit"].Position);
      }

      // This runs after the range, step, reserve and limit values have been copied, and before the
      // indicator style is handled.
      ResolveVolumeControlEnabledStates(aidWithDRVC, aidWithoutDRVC);

      if (aidWithoutDRVC.Adjustments["VolumeControlIndicatorStyle"] is IFunctionLikeDRUC)
      {
        // The Value is captured before StartFunctioningLikeDRUC changes it, so the old style can
        // be compared with the new one.
        double positionPriorToLikeDRVCForAidWithoutDRVC = aidWithoutDRVC.Adjustments["VolumeControlIndicatorStyle"].Value;
        var fn = aidWithoutDRVC.Adjustments["VolumeControlIndicatorStyle"] as IFunctionLikeDRUC;
        fn.StartFunctioningLikeDRUC(aidWithDRVC.Adjustments["VolumeControlIndicatorStyle"].Position);
        // The VC indicator enables and frequencies are copied only when the style moves from 2
        // before to 1 after. Every other transition leaves the indicators as they are.
        if (aidWithoutDRVC.Adjustments["VolumeControlIndicatorStyle"].Value == 1d && positionPriorToLikeDRVCForAidWithoutDRVC == 2d)
        {
          E2ESynchronizer.CopyVCIndicatorsEnableAndFrequencyToDevice(aidWithDRVC, aidWithoutDRVC);
        }
      }
      
    }

    /// <summary>
    /// Determines if an E2E-capable aid should have its active User Controls items opposed based upon whether it has a volume control.
    /// </summary>
    public static void ResolveVolumeControlEnabledStates(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
    {
      // Nothing is done when both aids have a volume control or both lack one. The later code only
      // handles a mixed pair.
      if (aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)
        && aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl))
      {
        return;
      }

      if(!aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)
        && !aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl))
      {
        return;
      }

      // If either aid has a CROS/BiCROS device type other than None, the pair is left unchanged.
      if(aidOne.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly
        || aidTwo.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly)
      {
        return;
      }

      // After the earlier returns, exactly one aid supports VolumeControl, so this condition is
      // always true at this point.
      if(aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)
        || aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl))
      {
        // If any aid is a VC device, we need to define it as the aidWithVC.
        // Later, we'll use that to determine whether the other side should
        // get the VC control functions.
        IAudiologyInstrument aidWithVC;
        IAudiologyInstrument aidWithoutVC;
        if (aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl))
        {
          aidWithVC = aidOne;
          aidWithoutVC = aidTwo;
        }
        else
        {
          aidWithVC = aidTwo;
          aidWithoutVC = aidOne;
        }

        // If GestureRotate is set to a volume control function, the other side will function as a DRVC.
        bool aidWithoutVCGetsToBeDRVC = ((UserControlFunction)aidWithVC.Adjustments["GestureRotate"].Position).IsVolumeControl();
        aidWithoutVC.UserControlManager.SetUserControlGesturesToFunctionLikeDRVC(aidWithoutVCGetsToBeDRVC);
      }
    }
    #endregion

    #region Digital Rotary Tinnitus Synchronizer

    public static void ResolveTinnitusIndicatorsForE2E(IAudiologyInstrument ai1, IAudiologyInstrument ai2)
    {
      // Tinnitus indicators are removed from both aids only when neither could enable a tinnitus
      // level control. If either aid could, both keep their indicators.
      if (!ai1.UserControlManager.CouldTinnitusLevelControlBeEnabled
        && !ai2.UserControlManager.CouldTinnitusLevelControlBeEnabled)
      {
        RemoveTinnitusIndicators(ai1);
        RemoveTinnitusIndicators(ai2);
      }
    }

    private static bool SupportsPushButton(IAudiologyInstrument ai)
    {
      return ai.Definition.SupportsCircuitFeature(CircuitFeatures.PushButton);
    }

    private static void RemoveTinnitusIndicators(IAudiologyInstrument ai)
    {
      if (ai.Adjustments.ContainsKey("TinnitusHomeIndicatorTonesFrequency"))
      {
        ai.Adjustments.Remove("TinnitusHomeIndicatorTonesFrequency");
        ai.IndicatorToneAdjustments.Remove("TinnitusHomeIndicatorTonesFrequency");
      }
      if (ai.Adjustments.ContainsKey("TinnitusMaxIndicatorTonesFrequency"))
      {
        ai.Adjustments.Remove("TinnitusMaxIndicatorTonesFrequency");
        ai.IndicatorToneAdjustments.Remove("TinnitusMaxIndicatorTonesFrequency");
      }
      if (ai.Adjustments.ContainsKey("TinnitusMinIndicatorTonesFrequency"))
      {
        ai.Adjustments.Remove("TinnitusMinIndicatorTonesFrequency");
        ai.IndicatorToneAdjustments.Remove("TinnitusMinIndicatorTonesFrequency");
      }
      if (ai.Adjustments.ContainsKey("TinnitusStepIndicatorTonesFrequency"))
      {
        ai.Adjustments.Remove("TinnitusStepIndicatorTonesFrequency");
        ai.IndicatorToneAdjustments.Remove("TinnitusStepIndicatorTonesFrequency");
      }

      if (ai.Adjustments.ContainsKey("TinnitusHomeIndicatorTonesLevel"))
      {
        ai.Adjustments.Remove("TinnitusHomeIndicatorTonesLevel");
        ai.IndicatorToneAdjustments.Remove("TinnitusHomeIndicatorTonesLevel");
      }
      if (ai.Adjustments.ContainsKey("TinnitusMaxIndicatorTonesLevel"))
      {
        ai.Adjustments.Remove("TinnitusMaxIndicatorTonesLevel");
        ai.IndicatorToneAdjustments.Remove("TinnitusMaxIndicatorTonesLevel");
      }
      if (ai.Adjustments.ContainsKey("TinnitusMinIndicatorTonesLevel"))
      {
        ai.Adjustments.Remove("TinnitusMinIndicatorTonesLevel");
        ai.IndicatorToneAdjustments.Remove("TinnitusMinIndicatorTonesLevel");
      }
      if (ai.Adjustments.ContainsKey("TinnitusStepIndicatorTonesLevel"))
      {
        ai.Adjustments.Remove("TinnitusStepIndicatorTonesLevel");
        ai.IndicatorToneAdjustments.Remove("TinnitusStepIndicatorTonesLevel");
      }

      if (ai.Adjustments.ContainsKey("TinnitusHomeIndicatorTonesEnabled"))
      {
        ai.Adjustments.Remove("TinnitusHomeIndicatorTonesEnabled");
        ai.IndicatorToneAdjustments.Remove("TinnitusHomeIndicatorTonesEnabled");
        // The Enabled entries also remove the indicator from both IndicatorMgr.Indicators and the
        // GlobalTones list, so no global tone refers to a removed tinnitus indicator.
        ai.IndicatorMgr.Indicators.Remove(IndicatorID.TinnitusHome);
        ai.IndicatorMgr.GlobalTones.IndicatorList.Remove(IndicatorID.TinnitusHome);

      }
      if (ai.Adjustments.ContainsKey("TinnitusMaxIndicatorTonesEnabled"))
      {
        ai.Adjustments.Remove("TinnitusMaxIndicatorTonesEnabled");
        ai.IndicatorToneAdjustments.Remove("TinnitusMaxIndicatorTonesEnabled");
        ai.IndicatorMgr.Indicators.Remove(IndicatorID.TinnitusMax);
        ai.IndicatorMgr.GlobalTones.IndicatorList.Remove(IndicatorID.TinnitusMax);

      }
      if (ai.Adjustments.ContainsKey("TinnitusMinIndicatorTonesEnabled"))
      {
        ai.Adjustments.Remove("TinnitusMinIndicatorTonesEnabled");
        ai.IndicatorToneAdjustments.Remove("TinnitusMinIndicatorTonesEnabled");
        ai.IndicatorMgr.Indicators.Remove(IndicatorID.TinnitusMin);
        ai.IndicatorMgr.GlobalTones.IndicatorList.Remove(IndicatorID.TinnitusMin);

      }
      if (ai.Adjustments.ContainsKey("TinnitusStepIndicatorTonesEnabled"))
      {
        ai.Adjustments.Remove("TinnitusStepIndicatorTonesEnabled");
        ai.IndicatorToneAdjustments.Remove("TinnitusStepIndicatorTonesEnabled");
        ai.IndicatorMgr.Indicators.Remove(IndicatorID.TinnitusStep);
        ai.IndicatorMgr.GlobalTones.IndicatorList.Remove(IndicatorID.TinnitusStep);
      }
    }

    #endregion
  }
}
