namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Unknown is zero; the remaining members run from closed to open.
   /// </summary>
   public enum ModelingVent
   {
      Unknown,
      Occluded,
      Small,
      Medium,
      Large,
      Open,
      Coupler,
      Vented,
      None = 8,
      FullyOccluded = 9,
      SuperTight = 10,
      Tight = 11,
      Leaky = 12
   }
}
