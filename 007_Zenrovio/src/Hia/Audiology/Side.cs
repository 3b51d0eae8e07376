namespace Zenrovio.Hia.Audiology
{
   [System.Reflection.Obfuscation(Exclude = true)]
   public enum Side
   {
      Undefined = 0,
      None,
      Right,
      Left,
      Binaural,
      // One ear only, as the directional feature animation (224) shows it; set by no part yet.
      LeftOnly = 5,
      RightOnly = 6,
   }
}
