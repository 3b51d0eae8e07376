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
   }
}
