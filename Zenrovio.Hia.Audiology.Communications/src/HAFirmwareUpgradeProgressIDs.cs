/*
 * Names the steps a hearing aid firmware upgrade can report as int enum members numbered from 0 to
 * 63, with no gaps or repeats. The numbers fall into three runs by the code that names them: 0 to
 * 18, 19 to 26 and 27 to 63.
 */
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
        /// <summary>
        /// DownloadingFirmware and its Part2 and Part3 members take 4, 5 and 6, one value per part.
        /// </summary>
        DownloadingFirmware = 4,
        DownloadingFirmwarePart2 = 5,
        DownloadingFirmwarePart3 = 6,
        RestoringBinaryData = 7,
        RestoringParameters = 8,
        PerformingPostProcessing = 9,
        TestingReadDeviceAfter = 10,
        FinalReboot = 11,
        UpgradeComplete = 12,
        /// <summary>
        /// Reboot1, Reboot2 and Reboot3 are 13, 15 and 16, with After2ndReadEEPROM at 14 between
        /// the first two.
        /// </summary>
        Reboot1 = 13,
        After2ndReadEEPROM = 14,
        Reboot2 = 15,
        Reboot3 = 16,
        After3rdReadEEPROM = 17,
        After4thReadEEPROM = 18,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        CompressingUpgradeData = 19,
        HAMemoriesSetupForModelUpgrade = 20,
        PersistingUpgradeData = 21,
        PreparingUpgradeData = 22,
        ProcessCompleted = 23,
        TransferingUpgradeData = 24,
        VerifyingUpgradeData = 25,
        /// <summary>
        /// WritingUninterruptablePortionOfUpgradeData, at 26, closes the second run, and the next
        /// run begins at 27.
        /// </summary>
        WritingUninterruptablePortionOfUpgradeData = 26,
        // Named by the field firmware update (Zenrovio.Hia.Audiology.HAFFU).
        NotStarted = 27,
        RecommendedStep1 = 28,
        RecommendedStep2 = 29,
        RecommendedStep3 = 30,
        RecommendedStep4 = 31,
        /// <summary>
        /// RecommendedStep4a and 4b, and 5a to 5e, get their own numbers after their base step, so
        /// RecommendedStep5 is 34 and RecommendedStep5e is 39.
        /// </summary>
        RecommendedStep4a = 32,
        RecommendedStep4b = 33,
        RecommendedStep5 = 34,
        RecommendedStep5a = 35,
        RecommendedStep5b = 36,
        RecommendedStep5c = 37,
        RecommendedStep5d = 38,
        RecommendedStep5e = 39,
        RecommendedStep6 = 40,
        RecommendedStep7 = 41,
        RecommendedStep8 = 42,
        RecommendedStep9 = 43,
        RecommendedStepA = 44,
        FU_PROGRESS_INITIALIZE_FIRMWARE_PUINFO_FILES = 45,
        FU_PROGRESS_INITIALIZE_FAST_MODE = 46,
        FU_PROGRESS_BACKUP_SAVING = 47,
        FU_PROGRESS_BACKUP_PINATA = 48,
        FU_PROGRESS_BACKUP_PHILOX = 49,
        FU_PROGRESS_CONSTRUCT_FIRMWARE_DELTA_IMAGES = 50,
        FU_PROGRESS_FIRMWARE_SEED_FLASH_ERASE = 51,
        FU_PROGRESS_FIRMWARE_SEED_FLASH_PROGRAM = 52,
        FU_PROGRESS_BCM_EEPROM_FLASH_PROGRAM = 53,
        FU_WRITE_DELTA_FIRMWARE_IMAGE_TO_RAM = 54,
        FU_PROGRESS_POST_UPGRADE_RESET = 55,
        FU_PROGRESS_POST_WRITE_DELETE_TINNITUS_FROM_PROGRAMS = 56,
        FU_PROGRESS_INITIALIZE_PREPROCESSOR = 57,
        FU_PROGRESS_EXECUTE_POST_PROCESSOR = 58,
        FU_PROGRESS_UPDATE_CM3BootImageBlocks = 59,
        FU_PROGRESS_FIRMWARE1_FLASH_ERASE = 60,
        FU_PROGRESS_UPDATE_USER_PACKAGES = 61,
        FU_PROGRESS_BCM_BOOT_READ_BACKUP_IMAGE = 62,
        /// <summary>
        /// FU_PROGRESS_VERIFY_UNLOCKED_DEVICES holds 63, the highest value, so the type has 64
        /// named members.
        /// </summary>
        FU_PROGRESS_VERIFY_UNLOCKED_DEVICES = 63
    }
}
