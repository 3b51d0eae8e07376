/*
 * Push-button modes: Memory 0 is the default, then VolumeControl, Disabled, Dual.
 */
using System;

namespace Zenrovio.Hia.Audiology
{
   public enum PushButtonMode
   {
      Memory,
      VolumeControl,
      Disabled,
      Dual,
   }
}
