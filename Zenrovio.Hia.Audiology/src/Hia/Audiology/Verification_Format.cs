namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// The DSL v5 format the targets are verified in (real-ear aided response, ...). Values follow declaration order starting at zero.
   /// </summary>
   public enum Verification_Format
   {
      REAR
   }
}
