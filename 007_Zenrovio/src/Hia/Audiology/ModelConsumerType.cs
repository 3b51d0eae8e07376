using System;

namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Flags enum: combine with bitwise OR; Normal is 0, meaning no flag set.
   /// </summary>
   [Flags]
   public enum ModelConsumerType
   {
      Normal = 0x0,
      DisplaySmoothing = 0x1,
      ModelModification = 0x2,
      Display = 0x4,
      FullOnGain = 0x8,
      Other = 0x10,
   }
}
