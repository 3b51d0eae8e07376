namespace InspireStringEnums
{
    /// <summary>
    /// Keys of the installer strings (string set "InspireInstaller").
    /// The member name is the key looked up in the translation data, so a renamed member
    /// finds a different string.
    /// </summary>
    public enum InspireInstallerStringKeys
    {
        DescribeIssue,
        EmailGenerateDescripText,
        InstallDiagnosticInformation,
        InstallHeading,
        InstallRequirementsAdminDetailText,
        InstallRequirementsAdminHeaderText,
        InstallRequirementsOSDetailText,
        InstallRequirementsOSDetailTextASMissingProhear,
        InstallRequirementsOSDetailTextBritevoMissingProhear,
        InstallRequirementsOSHeaderText,
        InstallRequirementsPriorVersionDetailText,
        InstallRequirementsPriorVersionHeaderText,
        InstallRequirementsWindowsDetailText,
        InstallRequirementsWindowsHeaderText,
        InvalidOSInstallWarning,
        LogSaveCaption,
        LogSaveFailedMessage,
        LogSaveSuccessMessage,
        ManuallySendEmailDesctipText,
        Pelvitix,
        PelvitixTitleBar,
        PrefaceDescribeStep,
        ProblemInspireSetup,
        ProblemOccurSendInformation,
        ProgressPageNUpdatedText,
        RecordInUse,
        SaveToDesktopKey,
        SendSetupLogFilesKey,
        Setup,
        SyleVoTitleBar,
        Sylevo,
        TaskPageNItemInstall,
        TaskPageNItemSetup,
        TaskPageNItemWelcome,
        Zenrovio,
        ZenrovioTitleBar,
    }
}
