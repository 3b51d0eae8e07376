namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Selects how values between frequency points are filled; NoInterpolation leaves them unfilled.
   /// </summary>
   public enum InterpolationType
   {
      UseLinearInterpolation,
      UseLog10Interpolation,
      NoInterpolation,
      // Members of another version of the program that the Tesla100 instrument base (031) names; no file gives their numbers.
      CompleteHearingLoss = 3,
      // Other-version names that 063 uses; no file gives their meaning or values.
      Spline = 4,
   }
}
