/*
 * Tones the instrument presents for events and states, explicitly numbered 1 to 16 with no gaps.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum PresentationBeepToneAdjustment
   {
      /// <summary>
      /// With no zero member, default(PresentationBeepToneAdjustment) is 0 and matches no tone.
      /// </summary>
      Cue = 1,
      MemoryChange = 2,
      Telephone = 3,
      StandBy = 4,
      ShutDown = 5,
      SelfDiagSuccess = 6,
      SelfDiagFailAndReminder = 7,
      VC = 8,
      LowBattery = 9,
      PowerOn = 10,
      FallManagement = 11,
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      FallAlert = 12,
      HeadsetConnected = 13,
      Performed = 14,
      ProgramToneMemory4 = 15,
      UniLevel = 16
   }
}
