namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// The DSL v5 listening program the prescription is for. Values follow declaration order starting at zero.
   /// </summary>
   public enum Program_Type
   {
      QUIET
   }
}
