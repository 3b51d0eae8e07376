namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// The DSL v5 output method of the targets.
   /// </summary>
   public enum Output_Methods
   {
   }
}
