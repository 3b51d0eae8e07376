/*
 * Spectrum types numbered from 0: Bryne 0, CoxAndMoore 1, Child 2.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum InputStimuliSpectrumType
   {
      Bryne = 0,
      CoxAndMoore,
      Child,
   }
}
