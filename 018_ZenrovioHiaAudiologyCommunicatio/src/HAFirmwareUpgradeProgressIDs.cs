namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Steps of the hearing aid firmware upgrade
    /// </summary>
    public enum HAFirmwareUpgradeProgressIDs
    {
        /// <summary>
        /// Values are explicit. New steps take new numbers rather than shifting existing ones.
        /// </summary>
        SavingHearingAidSettings = 0,
        ProductUpdateInProgress = 1,
        InitializingDownload = 2,
        DownloadingBootloader = 3,
        DownloadingFirmware = 4,
        DownloadingFirmwarePart2 = 5,
        DownloadingFirmwarePart3 = 6,
        RestoringBinaryData = 7,
        RestoringParameters = 8,
        PerformingPostProcessing = 9,
        TestingReadDeviceAfter = 10,
        FinalReboot = 11,
        UpgradeComplete = 12,
        Reboot1 = 13,
        After2ndReadEEPROM = 14,
        Reboot2 = 15,
        Reboot3 = 16,
        After3rdReadEEPROM = 17,
        After4thReadEEPROM = 18,
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        CompressingUpgradeData = 19,
        HAMemoriesSetupForModelUpgrade = 20,
        PersistingUpgradeData = 21,
        PreparingUpgradeData = 22,
        ProcessCompleted = 23,
        TransferingUpgradeData = 24,
        VerifyingUpgradeData = 25,
        WritingUninterruptablePortionOfUpgradeData = 26
    }
}
