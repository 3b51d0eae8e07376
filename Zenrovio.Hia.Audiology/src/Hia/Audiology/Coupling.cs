namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// The DSL v5 coupling of the hearing aid to the ear.
   /// </summary>
   public enum Coupling
   {
   }
}
