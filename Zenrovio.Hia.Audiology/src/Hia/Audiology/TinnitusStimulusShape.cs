/*
 * Stimulus shapes: None is 0 and the default, then three shapes.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum TinnitusStimulusShape
   {
      None,
      AudiogramShaped,
      Flat,
      Custom
   }
}
