namespace Zenrovio.Hia.Audiology
{
   [System.Reflection.Obfuscation(Exclude = true)]
   public enum InputLevel
   {
      Soft = 1,
      Average = 2,
      Loud = 3,
      HeadRoom = 4,
   }
}
