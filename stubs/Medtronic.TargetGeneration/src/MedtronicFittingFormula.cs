// Stand-in for the Medtronic target-generation SDK, which no registry serves: the Medtronic fitting formula is the vendor's and is not here, so every target comes back as missing values (-32767).
namespace Medtronic.TargetGeneration
{
    /// <summary>
    /// The Medtronic fitting formula: targets by speech input level and audiometric frequency.
    /// Without the formula every target value is missing (-32767).
    /// </summary>
    public class MedtronicFittingFormula
    {
        private const double NoData = -32767;

        /// <summary>
        /// The audiometric frequencies (Hz) of the thresholds and targets.
        /// </summary>
        public readonly int[] AUDIOMETRIC_FREQUENCIES = { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        /// <summary>
        /// The targets for the input's speech levels ([level, frequency]), all missing.
        /// </summary>
        public MedtronicTargetOutputDataStructure GenerateTarget(MedtronicTargetInputDataStructure input)
        {
            int levels = input.SpeechInputLevels_dB_SPL == null ? 0 : input.SpeechInputLevels_dB_SPL.Length;
            var target = new double[levels, AUDIOMETRIC_FREQUENCIES.Length];
            for (int level = 0; level < levels; level++)
            {
                for (int frequency = 0; frequency < AUDIOMETRIC_FREQUENCIES.Length; frequency++)
                {
                    target[level, frequency] = NoData;
                }
            }
            return new MedtronicTargetOutputDataStructure { Target = target };
        }
    }

    /// <summary>
    /// The formula's inputs, by AUDIOMETRIC_FREQUENCIES index.
    /// </summary>
    public class MedtronicTargetInputDataStructure
    {
        public ResponseType[] AirReponseType;
        public ResponseType[] BoneReponseType;
        public ResponseType[] OppositeSideAirReponseType;
        public ResponseType[] OppositeSideBoneReponseType;
        public int[] AirThresholds_dB_HL;
        public int[] BoneThresholds_dB_HL;
        public int[] OppositeSideAirThresholds_dB_HL;
        public int[] OppositeSideBoneThresholds_dB_HL;
        public EnvironmentType EnvironmentType;
        public double[] SpeechInputLevels_dB_SPL;
    }

    /// <summary>
    /// The formula's targets, [speech level index, frequency index].
    /// </summary>
    public class MedtronicTargetOutputDataStructure
    {
        public double[,] Target;
    }

    /// <summary>
    /// Whether a threshold point is a response, no response, or has no data.
    /// </summary>
    public enum ResponseType
    {
        Response,
        NoResponse,
        NoData
    }

    /// <summary>
    /// The listening environment the targets are for.
    /// </summary>
    public enum EnvironmentType
    {
        Normal,
        Music,
        Tinnitus
    }
}
