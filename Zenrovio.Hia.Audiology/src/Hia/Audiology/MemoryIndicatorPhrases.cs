/*
 * Spoken memory indicator phrases with explicit numbers starting at 13, not 0, so
 * default(MemoryIndicatorPhrases) names no phrase. Numbers 18 to 27 and 57 are left unassigned.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum MemoryIndicatorPhrases
   {
      /// <summary>
      /// One to Four take 13 to 16, and Telephone follows at 17.
      /// </summary>
      One = 13,
      Two = 14,
      Three = 15,
      Four = 16,
      Telephone = 17,
      /// <summary>
      /// Numbering jumps from 17 to 28 here, so a value such as 20 names nothing.
      /// </summary>
      Speech = 28,
      Noise = 29,
      Quiet = 30,
      EveryDay = 31,
      Home = 32,
      Kitchen = 33,
      Theater = 34,
      Pub = 35,
      Worship = 36,
      Work = 37,
      Train = 38,
      Gym = 39,
      Golf = 40,
      School = 41,
      Office = 42,
      Tinnitus = 43,
      Normal = 44,
      Meeting = 45,
      Crowd = 46,
      Restaurant = 47,
      Car = 48,
      Auditorium = 49,
      Music = 50,
      Television = 51,
      Outdoors = 52,
      Mute = 53,
      Streaming = 54,
      Loop = 55,
      Master = 56,
      /// <summary>
      /// 57 is skipped between Master at 56 and Mobile at 58.
      /// </summary>
      Mobile = 58,
      Automatic = 59,
      // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
      Phone_loud = 60

   }
}
