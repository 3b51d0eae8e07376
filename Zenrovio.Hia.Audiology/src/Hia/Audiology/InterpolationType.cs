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
      // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
      CompleteHearingLoss = 3,
      // Names that Zenrovio.Inspire.Main uses.
      Spline = 4,
   }
}
