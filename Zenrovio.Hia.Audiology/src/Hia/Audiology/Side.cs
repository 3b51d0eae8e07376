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
      // One ear only, as the directional feature animation (224) shows it; no part sets it.
      LeftOnly = 5,
      RightOnly = 6,
      // Members that the reports (086) name beside Binaural.
      Center = 7,
      // Another name for both ears: the same value as Binaural.
      Both = Binaural,
        // Named by the fitting logic (033).
        Local = 9,
        Simulator = 10,
        // Named by the fitting views (123).
        Contralateral = 11,
        CrosTransmitter = 12,
        Ipsilateral = 13,
        // Names that 063 uses.
        BothAidsWithInstrumentA = 14,
        InstrumentMissing = 15,
        Monaural = 16,
        UserPref = 17,
    }
}
