namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Gain is pinned to 0.
   /// </summary>
   public enum ViewMode
   {
      Gain = 0,
      OutPut,
   }
}
