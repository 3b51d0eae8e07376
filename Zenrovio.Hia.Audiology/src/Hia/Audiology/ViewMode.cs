namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Gain is pinned to 0.
   /// </summary>
   public enum ViewMode
   {
      Gain = 0,
      OutPut,
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      Lab = 2,
      RealEar = 3,
      // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
      Peak = 4,
      RMS = 5,
      // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
      TunedAidsSettings = 6,
      UntunedAidsSettings = 7,
      EREG = 8,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        DB_HL = 9,
        End_of_Canal = 10,
        // The real-ear response view (Zenrovio.Inspire.Framework.FittingLogicCore's SwitchToRealEarResponse), which Zenrovio.Inspire.Main's mediator shows as output.
        LossOverOutput = OutPut,
        OutputSpectrum = 12,
        Coupler = 13,
        // The other view of Zenrovio.Inspire.Framework.FittingLogicCore's default-view choice, which Zenrovio.Inspire.Main's mediator shows as gain.
        GainOverOutput = Gain,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Aided = 15,
        Binaural = 16,
        ChangeInGain = 17,
        Dispensed = 18,
        InputOutput = 19,
        OFF = 20,
        Simulated = 21,
        SspGain = 22,
        Usable = 23,
        // Names that Zenrovio.Inspire.Main uses.
        GainFullOnLinear = 24,
        // Zenrovio.Inspire.Main's names for the two views.
        GainMode = Gain,
        OutputMode = OutPut,
    }
}
