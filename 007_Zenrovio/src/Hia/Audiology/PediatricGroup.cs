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
      Neither = 9
   }
}
