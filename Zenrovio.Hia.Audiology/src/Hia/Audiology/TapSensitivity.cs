/*
 * Default is 1 here; default(TapSensitivity) is Less, at 0.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum TapSensitivity
   {
      Less,
      Default,
      More
   }
}
