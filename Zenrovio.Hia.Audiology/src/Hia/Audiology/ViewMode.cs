namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Gain is pinned to 0.
   /// </summary>
   public enum ViewMode
   {
      Gain = 0,
      OutPut,
      // Members that the HIA instrument base (041) names.
      Lab = 2,
      RealEar = 3,
      // Members that the Tatra100 instrument base (162) names.
      Peak = 4,
      RMS = 5,
      // Named by the fitting reports (086).
      TunedAidsSettings = 6,
      UntunedAidsSettings = 7,
      EREG = 8,
        // Named by the fitting logic (033).
        DB_HL = 9,
        End_of_Canal = 10,
        // The real-ear response view (033's SwitchToRealEarResponse), which 063's mediator shows as output.
        LossOverOutput = OutPut,
        OutputSpectrum = 12,
        Coupler = 13,
        // The other view of 033's default-view choice, which 063's mediator shows as gain.
        GainOverOutput = Gain,
        // Named by the fitting views (123).
        Aided = 15,
        Binaural = 16,
        ChangeInGain = 17,
        Dispensed = 18,
        InputOutput = 19,
        OFF = 20,
        Simulated = 21,
        SspGain = 22,
        Usable = 23,
        // Names that 063 uses.
        GainFullOnLinear = 24,
        // 063's names for the two views.
        GainMode = Gain,
        OutputMode = OutPut,
    }
}
