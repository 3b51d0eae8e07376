namespace Zenrovio.Hia.Audiology.Instrument.Jaguar
{
  using global::Zenrovio.Hia.Audiology.Instrument.Gorilla;

  /// <summary>
  /// JaguarEntryLevelTaperLookup builds the taper paths for jaguar family
  /// </summary>
  ///
  /// <remarks>
  /// This class is required because entry level wind noise gain reduction
  /// needs a two-step taper
  /// </remarks>
  public class JaguarEntryLevelTaperLookup : GorillaEntryLevelTaperLookup
  {
    /// <summary>
    /// Retrieves the taper for the requested instrument adjustment, identified by adjustment name.
    /// </summary>
    /// <param name="adjustmentName">The name of the instrument adjustment for which the taper is retrieved.</param>
    /// <returns>The taper that is applied to the requested adjustment.</returns>
    public override Taper GetAdjustmentTaper(string adjustmentName)
    {
      // Both wind noise names map to the same taper, so the ProAkustik variant and the plain
      // adjustment always step identically.
      switch (adjustmentName)
      {
        case "WindNoiseGainReduction_ProAkustik":
        case "WindNoiseGainReduction":
          // Two steps only, 0 and 0.125; every other adjustment name falls through to the Gorilla
          // entry-level lookup unchanged.
          return new Taper(new[] { 0D, 0.125 });

      }

      return base.GetAdjustmentTaper(adjustmentName);

    }
  }
}
