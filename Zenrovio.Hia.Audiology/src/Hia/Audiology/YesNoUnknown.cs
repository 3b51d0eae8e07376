/*
 * Three-state answer; Unknown is 0, so an unset value reads Unknown.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum YesNoUnknown
   {
      Unknown,
      Yes,
      No,
   }
}
