namespace Zenrovio.Hia.Audiology
{
   [System.Reflection.Obfuscation(Exclude = true)]
   public enum Synonyms
   {
      OtherSounds = 0,
      OtherSoundsNavBarToolTip,
      OtherSoundsPieChartTooltip,
      Normal,
      Speech,
      MechanicalSounds,
      FeaturesSceneAnalyzerName,
      FeaturesMarketingImageKey,
      RealEarName,
      RealEarHoverText,
      FeedbackCancellerName,
      FeedbackCancellerHoverText,
      DirectionalSystemName,
      EnvironmentalAdaptation,
      FeedbackCancellerLongName,
      DirectionalSystemWithRolloffName,
      CapacitiveSwitchName,
      IndicatorVolumeControlName,
      NoiseSystemNameBase,
      StandByIndicator,
      MemoryChangeIndicator,
      EnableMediumDurationPushAndHoldLabel,
      VoiceIQLabel,
      VoiceIQLabelWithColon,
      StandByMuteToolTip,
      StreamBoostLabel,
      MonauralNoiseReductionLabel,
      BinauralNoiseReductionLabel,
      WarbleTone,
      Adaptation = 29,
      LongTerm = 30,
      ShortTerm = 31,
      SingleMicrophoneNoiseReduction = 32,
      ModelDimensionTFVTVSynonymClear = 33,
      ModelDimensionTFVTVSynonymNatural = 34
   }
}
