namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// The program's runner of the DSL [i/o] (version 4) prescription: it gathers the thresholds,
    /// the RECD and the transform settings of a fitting, and gives the prescribed insert-coupler
    /// and ear-canal SPL at the input level. The DSL [i/o] 4 computation belongs to that library;
    /// GetOutput leaves every output point missing (Constants.NO_DATA).
    /// </summary>
    internal class DslioAPI
    {
        private Curve m_thresholds;
        private Curve m_recd;
        private TargetInputs m_targetInputs;

        /// <summary>
        /// 0: the library's own RECD; 1: a measured (REM style) RECD.
        /// </summary>
        public int HearingAidTransformType { get; set; }

        /// <summary>
        /// 0: the default output; 1: a REAG measurement.
        /// </summary>
        public int TransformType { get; set; }

        /// <summary>
        /// The input level (dB SPL) used when UseConstantInputLevel is set.
        /// </summary>
        public short ConstantInputLevel { get; set; }

        public bool UseConstantInputLevel { get; set; }

        /// <summary>
        /// The thresholds (dB HL) of the fitting.
        /// </summary>
        public void CopyAudiologyThresholdsToDSLIORecordSet(Curve thresholds)
        {
            m_thresholds = thresholds.CloneCurve();
        }

        /// <summary>
        /// The RECD of the fitting (with HearingAidTransformType 1).
        /// </summary>
        public void CopyRECDToDSLIORecordSet(Curve recd)
        {
            m_recd = recd == null ? null : recd.CloneCurve();
        }

        /// <summary>
        /// The remaining settings of the fitting (client, aid, levels).
        /// </summary>
        public void SetTargetInputs(TargetInputs targetInputs)
        {
            m_targetInputs = targetInputs;
        }

        /// <summary>
        /// The prescribed insert-coupler SPL and ear-canal SPL, into the curves' own frequencies.
        /// The DSL [i/o] 4 library is not present, so every point is set missing.
        /// </summary>
        public void GetOutput(ref Curve insertSPL, ref Curve earSPL)
        {
            insertSPL.SetAllTo(Constants.NO_DATA);
            earSPL.SetAllTo(Constants.NO_DATA);
        }
    }
}
