namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Undefined is -1, so the zero value is Sinusoid, not Undefined.
   /// </summary>
   public enum InputStimulus
   {
      Undefined = -1,
      Sinusoid,
      Speech,
      Composite,
      UserDefined,
      Noise = 4,
      Steady = 5
   }
}
