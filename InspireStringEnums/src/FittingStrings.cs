namespace InspireStringEnums
{
    /// <summary>
    /// Keys of the fitting logic's strings that are looked up by name (the fitting logic, Zenrovio.Inspire.Framework.FittingLogicCore, names them).
    /// Each value is the member's own name, which is the key looked up in the translation data.
    /// </summary>
    public static class FittingStrings
    {
        public const string RealtimeInputAndGain = nameof(RealtimeInputAndGain);
        public const string RealTime_Input = nameof(RealTime_Input);
        public const string RealTimeOutput = nameof(RealTimeOutput);
    }
}
