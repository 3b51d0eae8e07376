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
      // A fallback value that 191's fitting data area names.
      Default = 5,
        // Named by the fitting logic (033).
        Advanced = 6,
        FirstFewYears = 7,
        OneYearPlus = 8,
        // Named by the fitting views (123).
        Exceptional = 9,
        Most = 10,
        Move = 11,
        None = 12,
        Transition = 13
    }
}
