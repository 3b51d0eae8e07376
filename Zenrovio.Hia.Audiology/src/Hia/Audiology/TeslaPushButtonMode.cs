using System;

namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Explicit values 0 to 10; each comment gives the short and long press actions.
   /// </summary>
   public enum TeslaPushButtonMode
   {
      MemoryShort = 0, //Short = Memory; Long = Nothing
      VolumeControlShort = 1, //Short = VC; Long = Nothing
      Disabled = 2, // Short = nothing; Long = nothing, nothing updates
      VCShortTinnitusLong = 3, //6773, 6774: Short = VC; Long = Tinnitus
      MemoryShortTinnitusLong = 4, //6775, 6776: Short = Memory; Long = Tinnitus
      VCShortMuteLong = 5, //7682: Short = VC, Long = Mute
      MemoryShortMuteLong = 6, //7683: Short = Memory, Long = Mute
      MuteLong = 7, //7684: Short = Nothing, Long = Mute
      TinnitusLong = 8, //7685: Short = Nothing, Long = Tinnitus
      BalanceControlShort = 9, //10272: Short = BC, Long = Nothing
      BalanceControlShortMuteLong = 10 //10273: Short = BC, Long = Mute

   }
}
