namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Indicates whether max stable gain data is valid.
    /// </summary>
    public enum MaxStableGainValidity
    {
        /// <summary>
        /// Invalid is zero, so a field that was never assigned reads as invalid max stable gain
        /// data.
        /// </summary>
        Invalid = 0,
        Valid = 1,
        Success = Valid,
        Fail = Invalid,
    }

    /// <summary>
    /// The state of a parameter value with respect to the instrument.
    /// </summary>
    public enum ParamState
    {
        /// <summary>
        /// Pending is zero, so a new state value starts as pending.
        /// </summary>
        Pending = 0,
        Committed = 1,
        Invalid = 2,
        Failed = 3,
        ReadOnly = 4,
        NotWritten = Pending,
        WriteSuccess = Committed,
        WriteError = Failed,
        OutOfBounds = Invalid,
        WriteValid = 5,
        MemoryNoExist = 6,
    }

    /// <summary>
    /// Groups of parameters.
    /// </summary>
    public enum ParameterGroupType
    {
        /// <summary>
        /// Unknown is zero, so a default value selects no real parameter group.
        /// </summary>
        Unknown = 0,
        AllParameters = 1,
        FittingParameters = 2,
        ConfigurationParameters = 3,
        CalibrationParameters = 4,
    }

    /// <summary>
    /// The kind of correction applied to REM measurements.
    /// </summary>
    public enum REMCorrectionType
    {
        None = 0,
        EarHook = 1,
        RIC50dBReceiver = 2,
        // Roxo REM: the 2cc reference less or plus the correction (Zenrovio.Hia.Engineering.Instrument.Roxo)
        DirectUsing_2cc_minus_Correction = 3,
        DirectUsing_2cc_plus_Correction = 4,
        // Named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        GainCorrection = 5,
    }

    /// <summary>
    /// The quality of a REM response measurement.
    /// </summary>
    public enum REMResponseQuality
    {
        /// <summary>
        /// The negative values mark a measurement that was not tested or that hit an exception.
        /// Zero and above grade an actual response from out of ear up to valid.
        /// </summary>
        ExceptionOccurred = -2,
        NotTested = -1,
        OutOfEar = 0,
        Obstructed = 1,
        Marginal = 2,
        Valid = 3,
    }

    /// <summary>
    /// Types of time domain filters.
    /// </summary>
    public enum TimeDomainFilterType
    {
        None = 0,
        DiffuseDirectional = 1,
        RearDirectional = 2,
        SideDirectional = 3,
        TestDirectional = 4,
        TelecoilTypeA = 5,
        TelecoilTypeB = 6,
        Invert = 7,
    }
}
