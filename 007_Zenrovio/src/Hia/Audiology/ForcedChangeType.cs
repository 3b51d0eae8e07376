namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Values are implicit from zero in declaration order, so inserting a member shifts every later
   /// value; None is last, not zero.
   /// </summary>
   public enum ForcedChangeType
   {
      FromRemoteControlEnabled,
      FromPushButtonMode,
      FromAudioStreamingManualMode,
      FromAudioStreamingAutomaticMode,
      FromAudioStreamingEnabled,
      FromMemoryChange,
      FromRemoteControlSpecialFeature,
      FromRemoteControlSpecialFeatureMediumPushAndHoldDisabled,
      FromMemoryChangeOn,
      FromMemoryChangeOff,
      FromVolumeControl,
      DisableMediumPushAndHold,
      DisableMediumPushAndHoldAndUpdateStreamingStopStartMechanism,
      None,
      // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
      FLEXNotChanged = 14,
      FLEXWhenInstrumentDowngraded = 15,
      FLEXWhenInstrumentUpgraded = 16,
      // Members of another version of the program that the Tesla100 instrument base (031) names; no file gives their numbers.
      ForcedTinnitusChangeOnBringInFit = 17,
      // Other-version names that 063 uses; no file gives their meaning or values.
      AdjustmentTypeSetToXProConvDefault = 18,
      // The instruments' "no forced change" result: None.
      NoChangeRequired = None,
   }
}
