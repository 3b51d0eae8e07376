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
      // One ear only, as the directional feature animation (Zenrovio.Inspire.Controls.General.WPF) shows it; no assembly sets it.
      LeftOnly = 5,
      RightOnly = 6,
      // Members that the reports (Zenrovio.Hia.Fitting.Reports) name beside Binaural.
      Center = 7,
      // Another name for both ears: the same value as Binaural.
      Both = Binaural,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Local = 9,
        Simulator = 10,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Contralateral = 11,
        CrosTransmitter = 12,
        Ipsilateral = 13,
        // Names that Zenrovio.Inspire.Main uses.
        BothAidsWithInstrumentA = 14,
        InstrumentMissing = 15,
        Monaural = 16,
        UserPref = 17,
    }
}
