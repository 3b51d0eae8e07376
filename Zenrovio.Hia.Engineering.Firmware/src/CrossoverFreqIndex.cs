/*
 * Numbers the crossover frequencies in ascending order from 0 to 17, so a member's integer value
 * can serve directly as an index. The names step by 500 Hz from 250 Hz to 7750 Hz, then 8000 Hz.
 */
namespace Zenrovio.Hia.Engineering.Firmware
{
   /// <summary>
   /// Enumeration of all the available crossover frequencies.
   /// </summary>
   public enum CrossoverFreqIndex: int
   {
      CrossoverAt250HZ      =  0,
      CrossoverAt750HZ      =  1,
      CrossoverAt1250HZ     =  2,
      CrossoverAt1750HZ     =  3,
      CrossoverAt2250HZ     =  4,
      CrossoverAt2750HZ     =  5,
      CrossoverAt3250HZ     =  6,
      CrossoverAt3750HZ     =  7,
      CrossoverAt4250HZ     =  8,
      CrossoverAt4750HZ     =  9,
      CrossoverAt5250HZ     =  10,
      CrossoverAt5750HZ     =  11,
      CrossoverAt6250HZ     =  12,
      CrossoverAt6750HZ     =  13,
      CrossoverAt7250HZ     =  14,
      CrossoverAt7750HZ     =  15,
      CrossoverAt8000HZ     =  16,

      /// <summary>
      /// Value 17 follows the last named frequency and carries no Hz value of its own.
      /// </summary>
      CrossoverAtMaxFreq    =  17
   }
}
