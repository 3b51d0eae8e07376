/*
 * Holds fixed limits and names for the accelerated engine: channel and memory counts, expansion
 * and compression ratio bounds, a taper table size, and the pieces of OpenCL kernel file names
 * with their build options.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Tesla.Accelerated
{
   public static partial class TeslaConstants
   {
      private const Int32 _channelCount = 24;
      public const Int32 MaxMemories    = 6;

      /// <summary>
      /// Expansion ratios lie at or below 1 and compression ratios at or above 1, so the two ranges
      /// meet at 1.0.
      /// </summary>
      public const Single MinExpansionRatio    = 0.00775f;
      public const Single MaxExpansionRatio    = 1.0f;
      public const Single MinCompressionRatio  = 1.0f;
      public const Single MaxCompressionRatio  = 10.0f;

      public const Int32 VolumeControlTaperSize = 42;

      /// <summary>
      /// Verbatim string, so the trailing backslash is a literal path separator.
      /// </summary>
      private const String PathFragment = @"Tatra.Accelerated\";
      private const String AcousticModelKernels = "AcousticModelKernels";
      private const String ElectricalFirmwareModelKernels = "ElectricalFirmwareModelKernels";
      private const String TextExtension = ".cl";
      private const String BinaryExtension = ".bin";
      /// <summary>
      /// These OpenCL build flags allow fused multiply-add and relaxed floating-point rules,
      /// trading exact IEEE results for speed.
      /// </summary>
      public const String CompilerOptions = "-cl-mad-enable -cl-unsafe-math-optimizations -cl-no-signed-zeros";
   }
}
