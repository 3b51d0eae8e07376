namespace Zenrovio.Hia.Audiology.TargetGeneration.Wrappers
{
    /// <summary>
    /// The inputs of one NAL-NL1 library run, gathered from the target inputs: the target kind,
    /// the aid (style, tubing, vent, channels), the NAL settings, the thresholds (as curves on
    /// the NAL frequencies and as the library's integer arrays, 999 for a missing threshold), the
    /// RECD, and the input level and gain of the run.
    /// </summary>
    internal struct NalDataStructure
    {
        public TargetType TargetType;
        public int RECDType;
        public int Tubing;
        public int Vent;
        public int ChannelCount;
        public int WBCT;
        public int Mic;
        public int Direction;
        public int BandWidth;
        public int RecdCouplerTargetType;
        public NalStyle NalStyle;
        public int Limiting;
        public InputStimulus InputStimulus;
        public Curve NAL_AudioGram;
        public Curve BoneThresholds;
        public int[] Air_thresholds;
        public int[] Bone_thresholds;
        public Curve RECD;
        public int InputLevel;
        public double[] Pure_Tone_Gain;
    }
}
