namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// The DSL v5 verification signal level.
   /// </summary>
   public enum Signal_Level
   {
   }
}
