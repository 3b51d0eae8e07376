using Zenrovio.Hia.Engineering.Instrument.Model.Common;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    /// <summary>
    /// This class is based off of payload data and contains the constants needed for matrix construction.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Reference input for calibration at 1 kHz. It is kept as a float so that matrix
        /// construction can use it without a cast.
        /// </summary>
        public static readonly float CalibrationInputAt1KHz = 128000;
        /// <summary>
        /// Expected output at the same 1 kHz calibration point. It pairs with
        /// CalibrationInputAt1KHz, so change the two together.
        /// </summary>
        public static readonly float CalibrationOutputAt1Khz = 150;
        public static readonly PuretoneStimulus CalibrationInput;
        public static readonly float MicLevelUsedToMeasuredbV;
        /// <summary>
        /// OpenCL local work-group size for kernels over the 80-band broadband grid. 80 divides
        /// evenly into four groups of 20, so the global size needs no padding.
        /// </summary>
        public const int LocalWorkSize_80 = 20;
        /// <summary>
        /// Local work-group size for kernels over the 16 detector channels, so one group covers all
        /// 16 channels.
        /// </summary>
        public const int LocalWorkSize_16 = 16;
        /// <summary>
        /// Number of instrument memories the model allocates for. Memory indices passed to
        /// calculations are expected to stay below this.
        /// </summary>
        public const int MaxMemories = 6;
        public static readonly float[] LC_PreAmpTable;
        /// <summary>
        /// Decimation filter gain in dB. It is negative, so applying it lowers the level slightly.
        /// </summary>
        private const float DecimationFilterGaindB = -0.351f;
        /// <summary>
        /// Index into LC_PreAmpTable that selects the pre-amp gain step. It must stay below that
        /// table's length.
        /// </summary>
        private const int PreAmpGainIndex_LC_AI0 = 4;
        public static readonly float ElectricalInputGaindB;
        public const float AttRelOffsetPuretone = 0f;
        public const float AttRelOffsetBroadband = 4f;
        /// <summary>
        /// Kept unsigned because it is passed to device code as a count.
        /// </summary>
        public const uint LC_N_LFRO = 4;
        /// <summary>
        /// Expansion ratios are kept strictly inside (0, 1). A ratio of 1 would mean no expansion,
        /// and 0 would mean infinite expansion.
        /// </summary>
        public const float MinExpansionRatio = 0.00775f;
        public const float MaxExpansionRatio = 0.99611f;
        /// <summary>
        /// Compression ratios run from 1:1 (linear) to 10:1. Values outside this range should be
        /// clamped before matrix construction.
        /// </summary>
        public const float MinCompressionRatio = 1f;
        public const float MaxCompressionRatio = 10f;
        public static readonly float[] VolumeControlTapers;
        /// <summary>
        /// Length of one volume-control taper. VolumeControlTapers holds one taper of this length
        /// for each entry.
        /// </summary>
        public const int VolumeControlTaperSize = 42;

        public static readonly float[] RemoteOnlyVolumeControlTaper;

        /// <summary>
        /// Audiogram Data fitted to 31 bands starting at 250Hz.
        /// </summary>
        public static readonly float[] ResponseShaping;

        /// <summary>
        /// Audiogram Data fitted to 31 bands starting at 250Hz.
        /// </summary>
        public static readonly float[] ThresholdAtExpansion;

        /// <summary>
        /// Audiogram Data fitted to 31 bands starting at 250Hz.
        /// </summary>
        public static readonly float[] ThresholdAtCompression;

        /// <summary>
        /// Audiogram Data fitted to 31 bands starting at 250Hz.
        /// </summary>
        public static readonly float[] GainAtExpansion;

        /// <summary>
        /// Audiogram Data fitted to 31 bands starting at 250Hz.
        /// </summary>
        public static readonly float[] GainAtCompression;

        /// <summary>
        /// Derived Audiogram Data fitted to 31 bands starting at 250Hz.
        /// </summary>
        public static readonly float[] SlopeOfExpansionDefault;

        /// <summary>
        /// Derived Audiogram Data fitted to 31 bands starting at 250Hz.
        /// </summary>
        public static readonly float[] SlopeOfCompressionDefault;
        /// <summary>
        /// Per-band defaults in the same band layout as the audiogram arrays above.
        /// </summary>
        public static readonly float[] OCLThresholdDefault;
        public static readonly float[] WBChannelWeight;
        public static readonly float[] WBWeightedOCLThresholds;

        /// <summary>
        /// Sub-path to the Kernel file directory.
        /// </summary>
        private const string PathFragment = "Tatra.Accelerated\\";

        /// <summary>
        /// The partial filename for the acoustic model kernel source.
        /// </summary>
        private const string AcousticModelKernels = "AcousticModelKernels";

        /// <summary>
        /// The partial filename for the electrical firmware model kernel source.
        /// </summary>
        private const string ElectricalFirmwareModelKernels = "ElectricalFirmwareModelKernels";

        /// <summary>
        /// The text extension.
        /// </summary>
        private const string TextExtension = ".cl";

        /// <summary>
        /// The precompiled binary extension.
        /// </summary>
        private const string BinaryExtension = ".bin";

        /// <summary>
        /// The base directory+partial path for kernel files.
        /// </summary>
        private static readonly string KernelPath;

        /// <summary>
        /// The full path and file name for the acoustic model kernel source.
        /// </summary>
        public static readonly string TextAcousticModelKernelsFilename;

        /// <summary>
        /// The full path and file name for the precompiled acoustic model kernel binary.
        /// </summary>
        public static readonly string BinaryAcousticModelKernelsFilename;

        /// <summary>
        /// The full path and file name for the electrical firmware model kernel source.
        /// </summary>
        public static readonly string TextElectricalFirmwareModelKernelsFilename;

        /// <summary>
        /// The full path and file name for the precompiled electrical firmware model kernel binary.
        /// </summary>
        public static readonly string BinaryElectricalFirmwareModelKernelsFilename;
        /// <summary>
        /// These options trade IEEE strictness for speed, so device results can differ slightly
        /// from a CPU reference in the last bits.
        /// </summary>
        public const string CompilerOptions = "-cl-mad-enable -cl-unsafe-math-optimizations -cl-no-signed-zeros";
        /// <summary>
        /// Flattened matrices consumed by the kernels. Their layout must match what the kernel
        /// source expects.
        /// </summary>
        public static readonly float[] BroadbandInputMatrix;
        public static readonly float[] BroadbandOutputMatrix;
        public static readonly float[] PuretoneFLMTable;
        public static readonly float[] PuretoneOutputMatrixReal;
        public static readonly float[] PuretoneOutputMatrixImaginary;
    }
}
