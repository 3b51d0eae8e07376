/*
 * Data source: user-supplied 0 is default, program-supplied 1, by declaration order.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Nal_DataDefinition
   {
      UserSuppliedData,
      ProgramSuppliedData,
   }
}
