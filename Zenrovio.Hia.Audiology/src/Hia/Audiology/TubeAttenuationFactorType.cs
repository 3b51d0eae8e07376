/*
 * Tube attenuation factor kinds numbered 0 to 4, RIC first by default.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum TubeAttenuationFactorType
   {
      RIC,
      CustomOmni,
      CustomDirectional,
      M13,
      M312
   }
}
