namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Selects how values between frequency points are filled; NoInterpolation leaves them unfilled.
   /// </summary>
   public enum InterpolationType
   {
      UseLinearInterpolation,
      UseLog10Interpolation,
      NoInterpolation
   }
}
