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
   }
}
