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
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      ADAPTIVE_FIT = 32,
      Adjustments = 64,
      BestFit = 128,
      Default = 256,
      GeneratedTargets = 512,
      MainInputPath = 1024,
      None = 2048,
      SufficiencyOutputMap = 4096,
      // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
      Manual = 8192,
      Sound = 16384,
      // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
      Fitting_Report = 0x8000
    }
}
