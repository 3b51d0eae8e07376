namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// A static class to hold name strings of the wait dialogs
    /// </summary>
    public static class WaitDialogNames
    {
        /// <summary>
        /// Static string to hold the string for the RF Profile wait dialog name.
        /// </summary>
        public const string RFProfileWaitDialogName = "RFProfileWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the Remote Programmer List label.
        /// </summary>
        public const string RemoteProgrammerListWaitDialogName = "RemoteProgrammerListWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the Initiating Programming Session wait dialog name.
        /// </summary>
        public const string InitiatingProgrammingSessionWaitDialogName = "InitiatingProgrammingSessionWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the Check E2E conflicts wait dialog name.
        /// </summary>
        public const string CheckE2EConflictsWaitDialogName = "CheckE2EConflictsWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the Fitting Thread wait dialog name.
        /// </summary>
        public const string FittingWaitDialogName = "FittingWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the busy wait dialog name.
        /// </summary>
        public const string CommBusyWaitDialogName = "CommBusyWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the Create Fitting Condition wait dialog name.
        /// </summary>
        public const string CreateFittingConditionWaitDialogName = "CreateFittingConditionWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the Exit Test Mode wait dialog name.
        /// </summary>
        public const string ExitTestModeWaitDialogName = "ExitTestModeWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the HAT wait dialog name.
        /// </summary>
        public const string InHATWaitDialogName = "InHATWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the CROS wait dialog name.
        /// </summary>
        public const string CrosSyncWaitDialogName = "CrosSyncWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the CROS unpair dialog name.
        /// </summary>
        public const string CrosUnpairWaitDialogName = "CrosUnpairWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the CROS restart needed name.
        /// </summary>
        public const string CrosRestartNeededWaitDialogName = "CrosRestartNeededWaitDialogName";

        /// <summary>
        /// Static string to hold the string for the remote programming session loading dialog.
        /// </summary>
        public const string RemoteProgrammingSessionLoadingDialogName = "RemoteProgrammingSessionLoadingDialogName";

        /// <summary>
        /// Static string to hold the string for the waiting for patient to connect dialog.
        /// </summary>
        public const string RemoteProgrammingSessionWaitingForPatientDialogName = "RemoteProgrammingSessionWaitingForPatientDialogName";

        /// <summary>
        /// Static string to hold the string for the waiting for serialization to finish dialog.
        /// </summary>
        public const string RemoteProgrammingSessionWaitingForSerializationDialogName = "RemoteProgrammingSessionWaitingForSerializationDialogName";
    }
}
