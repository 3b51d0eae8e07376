namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Unknown is zero, so a fresh value means no experience level chosen.
   /// </summary>
   public enum InitialFitExperienceLevel
   {
      Unknown,
      Novice,
      Experienced,
      HighGain,
      Off = 4,
      // A fallback value that Zenrovio.Hia.Audiology.Instrument's fitting data area names.
      Default = 5,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Advanced = 6,
        FirstFewYears = 7,
        OneYearPlus = 8,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Exceptional = 9,
        Most = 10,
        Move = 11,
        None = 12,
        Transition = 13
    }
}
