namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Adult is zero, so the default is Adult.
   /// </summary>
   public enum PediatricGroup
   {
      Adult,
      Group1,
      Group2,
      Group3,
      None = 4,
      NoPediatric = 5,
      Infant = 6,
      ThreeToFive = 7,
      SchoolAged = 8,
      // A fallback value that 191's fitting data area names; no file gives its number.
      Neither = 9,
      // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
      Age_0_to_6 = 10,
      Age_12_to_18 = 11,
      Age_7_to_11 = 12,
      ExpandedAdult = 13,
      FiveToTwelve = 14,
      Geriatric = 15,
      LessThanFive = 16,
      NewBorn = 17,
      Pediatric = 18,
      Teen = 19,
      TwelvePlus = 20,
      // A pediatric group of another version of the program that the communications layer (018) names; no file gives its number.
      RTBC = 21,
      // Members of another version of the program that the Tesla100 instrument base (031) names; no file gives their numbers.
      Both = 22,
      // Named by the fitting reports (086) of another version of the program; no file gives their numbers.
      StandardPediatric = 23,
      ToddlerPediatric = 24,
      // Other-version names that 063 uses; no file gives their meaning or values.
      Child = 25,
   }
}
