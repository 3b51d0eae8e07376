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
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      FLEXNotChanged = 14,
      FLEXWhenInstrumentDowngraded = 15,
      FLEXWhenInstrumentUpgraded = 16,
      // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
      ForcedTinnitusChangeOnBringInFit = 17,
      // Names that Zenrovio.Inspire.Main uses.
      AdjustmentTypeSetToXProConvDefault = 18,
      // The instruments' "no forced change" result: None.
      NoChangeRequired = None,
   }
}
