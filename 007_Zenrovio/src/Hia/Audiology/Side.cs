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
      // Members of another version of the program that the reports (086) name beside Binaural; no file gives their numbers.
      Center = 7,
      Both = 8,
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        Local = 9,
        Simulator = 10
    }
}
