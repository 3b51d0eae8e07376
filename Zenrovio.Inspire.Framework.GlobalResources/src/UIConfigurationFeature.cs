namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// This enum lists any feature that can be hidden if the UIConfiguration.xml file contains a corresponding
    /// enumFeature node with a RealTimeCapture="false" attribute.
    /// </summary>
    public enum UIConfigurationFeature
    {
        /// <summary>
        /// The enum's summary names a RealTimeCapture="false" attribute as the way to hide a
        /// feature. Members take implicit values from zero by position. Inserting one above an
        /// existing member changes that member's number.
        /// </summary>
        CablesAndConnectors,
        AboutDSLv5,
        SurfLinkMobileFirmwareUpdater,
        ProductFiltering,
        ProductSelectionStyle,
        ProductSelectionTier,
        HearingAidTest,
        AcousticOptions,
        AlwaysShowAudiometerInLeftNav,
        OnlineOrdering,
        EarmoldOrder,
        ServiceRequest,
        ShowExperienceManagerAsAdvancedFeature,
        InspireSetupAccountNumber,
        InspireSetupBillingNumber,
        UseBCAudiogramPointsByDefault,
        PediatricAutoPath,
        T2OnDemandWorksheet,
        InspireHelp,
        ZenrovioOnline,
        InspireEmailSupport,
        AudiologyEmailSupport,
        InspireLogFilesEmail,
        Printing,
        SimulateCros,
        RemoteCloudProgramming,
        RenewalCode,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        BoneConducationGainRatio = 27,
        ReceiverChange = 28,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        AdvancedProductServices = 29,
        // Named by the patient database office system (Zenrovio.Inspire.OfficeSystem.PatientBase).
        SpeechMap = 31,
        // Names that Zenrovio.Inspire.Main uses.
        CheckForUpdates = 32,
        DisableInspireLogFilesZipGenerator = 33,
        ExperienceOnly = 35,
        ProductSelectionEnabled = 40,
        ShowBrarilioCustomerCare = 46,
        ShowTaldaVanCustomerCare = 51,
        ShowZenrovioCustomerCare = 52,
        SimpleUI = 54,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        EnforceDiagnosticsOnlySalesDemoRestrictions = 58
    }
}
