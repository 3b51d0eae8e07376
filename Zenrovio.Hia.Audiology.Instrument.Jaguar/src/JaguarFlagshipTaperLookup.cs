namespace Zenrovio.Hia.Audiology.Instrument.Jaguar
{
  using global::Zenrovio.Hia.Audiology.Instrument.Hydra;

  /// <summary>
  /// Jaguar Flagship Taper Lookup
  /// Contains taper values for Jaguar Family Adjustment
  /// </summary>
  public class JaguarFlagshipTaperLookup : HydraFlagshipTaperLookup
  {
    /// <summary>
    /// Retrieves the taper for the requested instrument adjustment, identified by adjustment name.
    /// </summary>
    /// <param name="adjustmentName">The name of the instrument adjustment for which the taper is retrieved.</param>
    /// <returns>The taper that is applied to the requested adjustment.</returns>
    public override Taper GetAdjustmentTaper(string adjustmentName)
    {
      // Names not listed here fall back to the Hydra flagship lookup.
      switch (adjustmentName)
      {
        case "WindNoiseGainReduction_ProAkustik":
        case "WindNoiseGainReduction":
          // Five wind noise steps, 0, 0.125, 0.25, 0.374 and 0.499, against two on entry level.
          return new Taper(new[] { 0D, 0.125, 0.25, 0.374, 0.499 });
        case "DynDirSwitchingThresholds":
          // Thresholds fall 3 apart, -46, -49 and -52.
          return new Taper(new[] { -46D, -49D, -52D });
        case "DynDirTransitionStep":
          // Transition steps shrink from 10 to 5 to 2.
          return new Taper(new[] { 10D, 5D, 2D });
      }

      return base.GetAdjustmentTaper(adjustmentName);
    }
  }
}
