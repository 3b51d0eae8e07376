namespace Zenrovio.Hia.Audiology
{
    public static partial class Corrections
    {
        /// <summary>
        /// The RECD type an acoustic transform procedure measures (the fitting logic's real-ear
        /// modes): the tip and mold procedures give the foam plug and earmold types, the advanced
        /// and the automatic real-ear procedures give ARE and AutoREM, a measured REM the computed
        /// type; procedures that are no RECD measurement use the average RECD.
        /// </summary>
        public static Recd_Type GetRecdType(Acoustic_Transform_Procedures procedure)
        {
            switch (procedure)
            {
                case Acoustic_Transform_Procedures.IRE:
                    return Recd_Type.IRE;
                case Acoustic_Transform_Procedures.HA1_TIP:
                    return Recd_Type.HA1_FoamPlug;
                case Acoustic_Transform_Procedures.HA2_TIP:
                    return Recd_Type.HA2_FoamPlug;
                case Acoustic_Transform_Procedures.HA1_MOLD:
                    return Recd_Type.HA1_EarMold;
                case Acoustic_Transform_Procedures.HA2_MOLD:
                    return Recd_Type.HA2_EarMold;
                case Acoustic_Transform_Procedures.ARE:
                case Acoustic_Transform_Procedures.AdvancedREM:
                    return Recd_Type.ARE;
                case Acoustic_Transform_Procedures.AutoREM:
                case Acoustic_Transform_Procedures.AutoRealEarMeasurement:
                    return Recd_Type.AutoREM;
                case Acoustic_Transform_Procedures.MeasuredREM:
                    return Recd_Type.Computed;
                default:
                    return Recd_Type.Average;
            }
        }

        /// <summary>
        /// The real-ear mode of an acoustic transform procedure: the mode of the RECD type it
        /// measures.
        /// </summary>
        public static RealEarMode GetRealEarMode(this Acoustic_Transform_Procedures procedure)
        {
            return GetRealEarMode(GetRecdType(procedure));
        }

        /// <summary>
        /// The real-ear mode of an REUG type: the average REUG is the average mode, the automatic
        /// real-ear REUG the AutoREM mode, and every measured or custom REUG the custom mode.
        /// </summary>
        public static RealEarMode GetRealEarMode(Reug_Type reugType)
        {
            switch (reugType)
            {
                case Reug_Type.Average:
                    return RealEarMode.Average;
                case Reug_Type.AutoREM:
                    return RealEarMode.AutoREM;
                default:
                    return RealEarMode.Custom;
            }
        }
    }
}
