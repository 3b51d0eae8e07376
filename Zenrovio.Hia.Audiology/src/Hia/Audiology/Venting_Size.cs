namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// The DSL v5 vent size of the fitting (the library's own venting correction). Values follow declaration order starting at zero.
   /// </summary>
   public enum Venting_Size
   {
      None
   }
}
