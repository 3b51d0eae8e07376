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
      // A fallback value that Zenrovio.Hia.Audiology.Instrument's fitting data area names.
      Neither = 9,
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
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
      // A pediatric group that the communications layer (Zenrovio.Hia.Audiology.Communications) names.
      RTBC = 21,
      // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
      Both = 22,
      // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
      StandardPediatric = 23,
      ToddlerPediatric = 24,
      // Names that Zenrovio.Inspire.Main uses.
      Child = 25,
   }
}
